/*
 * Drives the reign selection menu. On enable it picks the default button from GameManager's
 * CurrentReign and saves the scene's shadow distance and ambient light. When
 * MenuManager.UnlockWorld is set, it also runs a timed unlock sequence behind Blocker. Update maps
 * pad and keyboard buttons to Options, the exit confirmation, achievements and clicking the
 * selected object. LateUpdate falls back to DefaultButton after nothing has been selected for a
 * short time. The world buttons report focus through SetCurrentWorld and UnselectWorld, which
 * share currentWorld with LateUpdate, and Hide puts back the render settings captured in OnEnable.
 */
using UnityEngine;
using System.Collections;

public class SelectReignWindow : UIWindow
{
    public UIButtonKeys DefaultButton;
    public UIButtonKeys[] ButtonKeys;
    public GameObject[] WorldExplosions;
    public Animator[] Locks;
    public GameObject Blocker;
    public GameObject GamerTag;
    public GameObject Achivements;
    public GameObject ExitConfirmation;
    public GameObject DefaultExitButton;
    public UIWindow Options;
    public AudioClip UnlockClip;

    /// <summary>
    /// Shadow distance read in OnEnable and written back in Hide; OnFinish replaces it with a fixed
    /// menu value while the window is shown.
    /// </summary>
    float defaultDist;
    Color defaultAmbientLight = Color.white;
    /// <summary>
    /// Seconds with no current world before LateUpdate reselects DefaultButton.
    /// </summary>
    float unselectedTime = 0.3f;
    /// <summary>
    /// Grows only while currentWorld is null and no overlay is open. It is reset to zero only when
    /// the timeout fires, so a partial count carries over to the next gap.
    /// </summary>
    float currentUnselectedTime;
    bool unlockingWorld = false;

    /// <summary>
    /// Cached on the first CloseButton call; HideConfirmationBox relies on them already being set.
    /// </summary>
    TweenAlpha alphaConfirmationBox;
    TweenPosition positionConfirmationBox;
    GameObject currentWorld;

    void Start()
    {
    }

    void OnEnable()
    {
        // CurrentReign is one-based here: for CurrentReign 2 this picks ButtonKeys[1].
        DefaultButton = ButtonKeys[GameManager.Instance.CurrentReign - 1];

        NGUITools.SetActiveSelf(Blocker, GameManager.Instance.MenuManager.UnlockWorld);
        defaultDist = QualitySettings.shadowDistance;
        defaultAmbientLight = RenderSettings.ambientLight;

        NGUITools.SetActiveSelf(Options.gameObject, false);
        
        if (GameManager.Instance.MenuManager.UnlockWorld)
        {
            // During an unlock the focus moves one button further, e.g. CurrentReign 2 selects
            // ButtonKeys[2], the world being unlocked.
            DefaultButton = ButtonKeys[GameManager.Instance.CurrentReign];
        }

        UICamera.selectedObject = DefaultButton.gameObject;
        DefaultButton.SendMessage("OnHover", true, SendMessageOptions.DontRequireReceiver);
        if(GameManager.Instance.MenuManager.UnlockWorld)
        StartCoroutine(UnlockWorldAnim());
    }


    /// <summary>
    /// Unlock sequence of about 2.9 seconds. Update and LateUpdate stay idle while UnlockWorld is
    /// true, and the disabled buttons plus Blocker keep the player out until the end.
    /// </summary>
    IEnumerator UnlockWorldAnim()
    {
        ButtonKeys[0].enabled = false;
        ButtonKeys[1].enabled = false;
        ButtonKeys[2].enabled = false;

        SetCurrentWorld(ButtonKeys[GameManager.Instance.CurrentReign].gameObject);
        // Starts the lock's "IslandRotation" state on layer 0 at its halfway point; disabling the
        // Animator 0.1 s later holds that pose.
        Locks[GameManager.Instance.CurrentReign].Play("IslandRotation", 0, 0.5f);


        yield return new WaitForSeconds(0.1f);
        Locks[GameManager.Instance.CurrentReign].enabled = false;
        yield return new WaitForSeconds(2.0f);
        WorldExplosions[GameManager.Instance.CurrentReign].SetActive(true);
        NGUITools.PlaySound(UnlockClip);
        // Clearing the flag lets Update and LateUpdate run again, though Blocker stays up for
        // another 0.8 s.
        GameManager.Instance.MenuManager.UnlockWorld = false;
      
        for (int i = 0; i < ButtonKeys.Length; i++)
        {
             // Resending OnEnable makes each button refresh itself now that the flag is cleared.
             ButtonKeys[i].gameObject.SendMessage("OnEnable", SendMessageOptions.DontRequireReceiver);
        }
        
        currentWorld.SendMessage("OnHover", true, SendMessageOptions.DontRequireReceiver);
        

        yield return new WaitForSeconds(0.8f);
        NGUITools.SetActiveSelf(Blocker,false);
        ButtonKeys[0].enabled = true;
        ButtonKeys[1].enabled = true;
        ButtonKeys[2].enabled = true;

    }


    public override void OnFinish()
    {
        // Runs the block when the window has finished showing rather than hiding.
        if (IsActive || IsHide == false)
        {
            UICamera.selectedObject = DefaultButton.gameObject;
            DefaultButton.SendMessage("OnHover", true, SendMessageOptions.DontRequireReceiver);
            RenderSettings.ambientLight = GameManager.Instance.MenuManager.MenuAmbientLight;
            // The value captured in OnEnable is only restored by Hide.
            QualitySettings.shadowDistance = 7.15f;
        }

        base.OnFinish();
    }

    public void SetCurrentWorld(GameObject world)
    {
        // Repeated calls for the same world do nothing, so hover is not re-sent.
        if (currentWorld == world)
            return;

        currentWorld = world;

        UICamera.selectedObject = currentWorld;

        currentWorld.SendMessage("OnHover", true, SendMessageOptions.DontRequireReceiver);
    }

    public void UnselectWorld(GameObject world)
    {
        // While Blocker is active the unlock sequence owns the focus, so losing hover does not
        // clear currentWorld.
        if (currentWorld == world && Blocker.gameObject.activeSelf == false)
        {
            currentWorld = null;
        }

    }

    public override void Hide()
    {
        // Clears hover on every button so none stays highlighted after the window closes.
        for (int i = 0; i < ButtonKeys.Length; i++)
        {
            ButtonKeys[i].gameObject.SendMessage("OnHover", false, SendMessageOptions.DontRequireReceiver);
        }
        
        QualitySettings.shadowDistance = defaultDist;
        RenderSettings.ambientLight = defaultAmbientLight;

        base.Hide();
    }

    void Update()
    {
        if (GameManager.Instance.MenuManager.UnlockWorld || GameManager.Instance.MenuManager.loading == true)
        {
            return;
        }
        
        // The early returns keep one press from triggering more than one action in the same frame.
        if (IsActive && !Options.gameObject.activeSelf && InputVELDANIA.GetButtonDown("Y"))
        {
            Options.Show();
            NGUITools.PlaySound(GameManager.Instance.MenuManager.ClipConfirm);
            return;
        }

        //Push back and exit
        if (IsActive && (InputVELDANIA.GetButtonDown("B") || InputVELDANIA.GetKeyDown(KeyCode.Escape)))
        {
            // B and Escape do nothing here while Options is open.
            if (!Options.gameObject.activeSelf)
            {
                

                // The same button opens the exit confirmation or, if it is already open, closes
                // it.
                if (ExitConfirmation.activeSelf == false)
                {
                    CloseButton();
                    NGUITools.PlaySound(GameManager.Instance.MenuManager.ClipConfirm);
                }
                else
                {
                    HideConfirmationBox();
                    NGUITools.PlaySound(GameManager.Instance.MenuManager.ClipConfirm);
                }

                return;
            }
        }

        if (IsActive && InputVELDANIA.GetButtonDown("X") && !Options.gameObject.activeSelf)
        {
            ShowAchievements();
            NGUITools.PlaySound(GameManager.Instance.MenuManager.ClipConfirm);
        }
        else 
        if (IsActive && (InputVELDANIA.GetButtonDown("A") || InputVELDANIA.GetKeyDown(KeyCode.Return)))
        {
            if (!Options.gameObject.activeSelf)
            {
                // A or Return forwards a click to whatever UICamera has selected; with no
                // selection nothing happens.
                if (UICamera.selectedObject != null)
                    UICamera.selectedObject.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
            }
        }
    }

    void LateUpdate()
    {
        if (GameManager.Instance.MenuManager.UnlockWorld || GameManager.Instance.MenuManager.loading == true)
        {
            return;
        }
        
        if (IsActive && currentWorld == null && Options.gameObject.activeSelf == false && ExitConfirmation.activeSelf == false)
        {
            // Example: at 60 frames per second deltaTime is about 0.0167, so the sum first exceeds
            // 0.3 on the nineteenth frame with no world selected.
            currentUnselectedTime += Time.deltaTime;
            if (currentUnselectedTime > unselectedTime)
            {
                currentUnselectedTime = 0;
                UICamera.selectedObject = DefaultButton.gameObject;
                DefaultButton.SendMessage("OnHover", true, SendMessageOptions.DontRequireReceiver);
            }
        }
    }

    public void CloseButton()
    {
        // The world buttons stay off while the confirmation box is up; ConfirmationBoxHidden turns
        // them back on.
        ButtonKeys[0].enabled = false;
        ButtonKeys[1].enabled = false;
        ButtonKeys[2].enabled = false;

        ExitConfirmation.SetActive(true);
        UICamera.selectedObject = DefaultExitButton;
        DefaultExitButton.SendMessage("OnHover", true, SendMessageOptions.DontRequireReceiver);

        // TweenAlpha is taken from the box itself and TweenPosition from one of its children.
        if (alphaConfirmationBox == null)
        {
            alphaConfirmationBox = ExitConfirmation.GetComponent<TweenAlpha>();
            positionConfirmationBox = ExitConfirmation.GetComponentInChildren<TweenPosition>();
        }

        alphaConfirmationBox.enabled = true;
        positionConfirmationBox.enabled = true;

        positionConfirmationBox.PlayForward();
        alphaConfirmationBox.PlayForward();
    }

    public void CloseGame()
    {
        Debug.Log("Exit Game");
        // Saves before quitting so progress is written out.
        GameManager.Instance.SaveGame();
        Application.Quit();
    }

    public void HideConfirmationBox()
    {
        positionConfirmationBox.PlayReverse();
        alphaConfirmationBox.PlayReverse();

        // The box is deactivated and focus returned only after the reverse position tween has had
        // its full duration to play.
        Invoke("ConfirmationBoxHidden", positionConfirmationBox.duration);
    }

    private void ConfirmationBoxHidden()
    {
        ButtonKeys[0].enabled = true;
        ButtonKeys[1].enabled = true;
        ButtonKeys[2].enabled = true;
        UICamera.selectedObject = DefaultButton.gameObject;
        DefaultButton.SendMessage("OnHover", true, SendMessageOptions.DontRequireReceiver);
        ExitConfirmation.SetActive(false);
    }

    public void ShowAchievements()
    {
        SteamManager.Instance.ShowAchievements();
    }
}
