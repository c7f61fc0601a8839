/*
 * Represents one world's island on the reign selection screen, showing medal progress and a locked
 * or unlocked state. OnEnable counts medals, restarts the island rotation and decides whether the
 * button is usable. It bases that on the previous world's level score and on the menu's
 * UnlockWorld mode. Locked islands spin more slowly and start their lock animation after
 * lockDelay. Hover and select both lead to SetSelected, which plays the info and island tweens and
 * tells SelectReignWindow which world is current.
 */
using UnityEngine;
using System.Collections;

public class WorldButton : MonoBehaviour
{
	public SelectReignWindow SelectReign;
	public int WorldID;
	public GameObject LockedState;
	public GameObject UnlockedState;
    public GameObject SelectedState;
    public UITweener InfoTween;
    public UITweener IslandTween;

    public UILabel ProgressLabel;
    public float lockDelay;
    public Animator IslandRotation;
    public Animator lockAnimation;

	void Start () 
    {
	}

    private void OnEnable()
    {
        UpdateInfo();
        IslandRotation.Play("IslandRotation", 0, 0);

        // World 1 has no previous world to check; it is clickable only outside UnlockWorld mode.
        if (WorldID == 1)
        {
            IslandRotation.speed = 0.2f;
            if (!GameManager.Instance.MenuManager.UnlockWorld)
            {
                GetComponent<UIButton>().enabled = true;
            }
            else
            {
                GetComponent<UIButton>().enabled = false;
            }
        }
        else
        {
            // The Completed flag of level 15 in the previous world decides whether this world is
            // unlocked.
            LevelScore previousWorldTitanScore = GameManager.Instance.GetLevelScore(WorldID - 1, 15);

            // In UnlockWorld mode, a completed previous world shows this island unlocked but not
            // clickable. The exception is the world right after CurrentReign: with CurrentReign 2,
            // world 3 goes to the next branch and shows locked with the delayed lock animation.
            if ((previousWorldTitanScore.Completed && !GameManager.Instance.MenuManager.UnlockWorld) || 
               (previousWorldTitanScore.Completed && GameManager.Instance.MenuManager.UnlockWorld && (GameManager.Instance.CurrentReign + 1) != WorldID))
            {
                NGUITools.SetActiveSelf(LockedState, false);
                NGUITools.SetActiveSelf(UnlockedState, true);
                IslandRotation.speed = 0.2f;
                if (!GameManager.Instance.MenuManager.UnlockWorld)
                {
                    GetComponent<UIButton>().enabled = true;
                }
                else
                {
                    GetComponent<UIButton>().enabled = false;
                }
            }
            else if (	(GameManager.Instance.MenuManager.UnlockWorld && WorldID != GameManager.Instance.CurrentReign) || 
						!previousWorldTitanScore.Completed)
            {
                StartCoroutine(AnimDelay());

                IslandRotation.speed = 0.05f;
                NGUITools.SetActiveSelf(LockedState, true);
                NGUITools.SetActiveSelf(UnlockedState, false);
                GetComponent<UIButton>().enabled = false;
            }
        }
    }

    public void SetSelected(bool selected)
    {
        if (selected)
        {
            InfoTween.Play(true);
            IslandTween.Play(true);

            // In UnlockWorld mode the tweens still play, but the NGUI selection and the highlight
            // are not set.
            if (!GameManager.Instance.MenuManager.UnlockWorld)
            {
                UICamera.selectedObject = gameObject;
                NGUITools.SetActiveSelf(SelectedState, true);
            }
			
			SelectReign.SetCurrentWorld(gameObject);
        }
        else
        {
            InfoTween.Play(false);
            IslandTween.Play(false);
            NGUITools.SetActiveSelf(SelectedState, false);

            SelectReign.UnselectWorld(gameObject);
        }
    }

    private void OnSelect(bool hover)
    {
        // Selection is allowed on any unlocked island normally, but in UnlockWorld mode only on
        // the world after CurrentReign, e.g. world 3 when CurrentReign is 2.
        if ((UnlockedState.activeSelf && !GameManager.Instance.MenuManager.UnlockWorld) ||
            (GameManager.Instance.MenuManager.UnlockWorld && WorldID == GameManager.Instance.CurrentReign + 1))
        {
            SetSelected(hover);
        }
    }

    private void OnHover(bool hover)
    {
        if ((UnlockedState.activeSelf && !GameManager.Instance.MenuManager.UnlockWorld) ||
        (GameManager.Instance.MenuManager.UnlockWorld && WorldID == GameManager.Instance.CurrentReign + 1))
        {
            SetSelected(hover);
        }
    }

    public void UpdateInfo()
    {
        int medals = 0;
        // Levels 1 to 16 each give up to three medals: intact, all vinyls and Pegasus found.
        for (int i = 1; i < 17; i++)
        {
            LevelScore currentLevel = GameManager.Instance.GetLevelScore(WorldID, i);

            if (currentLevel.Intact)
            {
                medals++;
            }

            if (currentLevel.AllVinyls)
            {
                medals++;
            }

            if (currentLevel.PegasusFound)
            {
                medals++;
            }
        }
        ProgressLabel.text = medals.ToString("0") + " / 45";

    }

    private IEnumerator AnimDelay()
    {
        // The lock animator stays off for lockDelay seconds, then resumes.
        lockAnimation.enabled = false;
        yield return new WaitForSeconds(lockDelay);
        lockAnimation.enabled = true;
    }
}
