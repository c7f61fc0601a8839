/*
 * Shows the mission list and starts each card's bar animation in turn. OnEnable, which Show also
 * calls, refreshes the card data from MissionsManager and resets the timer. Update then waits
 * MinTweenDelay before the first card and starts one card every missionsCardBarDelay seconds. At
 * or above MAXHEROLEVEL, the missions panel is replaced by the completed panel.
 */
using UnityEngine;

public class UIMissionManager : MonoBehaviour
{
    #region Public Variables
	public float MinTweenDelay = 0.5f;
	public float missionsCardBarDelay = 0.3f;
	
	public MissionCard[] missionCards;
    public GameObject Missions;
    public GameObject MissionsCompleted;
    public TweenPosition ListTween;
    public TweenPosition ListTweenMissionsCompleted;

    #endregion

	#region Private Variables
	private int currentCard;
	private float currentTime;
    private bool animate;
	#endregion

    #region Unity LifeCycle
    private void Awake()
	{
		currentTime = MinTweenDelay;
		currentCard = -1;
		UpdateMissionsInfo();
    }

    private void OnEnable()
    {
        UpdateMissionsInfo();
        currentTime = MinTweenDelay;
        currentCard = -1;
        animate = true;
    }

    private void Start()
    {
        if (GameManager.Instance.HeroLevel >= GameManager.MAXHEROLEVEL)
        {
            Missions.SetActive(false);
            MissionsCompleted.SetActive(true);
        }
    }
	#endregion	

	#region Private Methods
	private void UpdateMissionsInfo()
	{
		MissionsManager.Instance.CheckMissionStatus(false, false);
		for (int i = 0; i < missionCards.Length; i++)
		{
			// Card i takes mission i of the pack, so the pack must hold at least as many missions
			// as there are cards.
			missionCards[i].SetCardInfo(MissionsManager.Instance.missionsData.missionPack.Missions[i]);
		}
	}

    public void Hide()
    {
        ListTween.ResetToBeginning();
        ListTween.from = Vector3.zero;
        ListTween.to = new Vector3(0, 600, 0);
        ListTween.Play();
    }

    public void Show()
    {
        // Zeus is cross level, so we don't want missions active when he's speaking.
        if (GameManager.Instance.HeroLevel < GameManager.MAXHEROLEVEL)
        {
            OnEnable();
            for(int i = 0; i<missionCards.Length; ++i)
            {
                // Each card receives OnEnable as a message, so non-popup cards reset their bars
                // before the animation replays.
                missionCards[i].gameObject.SendMessage("OnEnable", SendMessageOptions.DontRequireReceiver);
            }
            ListTween.ResetToBeginning();
            // The list starts 600 units up and tweens down to the origin; Hide plays the opposite
            // move.
            ListTween.transform.position = new Vector3(0, 600, 0);
            ListTween.from = ListTween.transform.position;
            ListTween.to = Vector3.zero;
            ListTween.Play();
        }
        else
        {
            Missions.SetActive(false);
            MissionsCompleted.SetActive(true);
            ListTweenMissionsCompleted.ResetToBeginning();
            ListTweenMissionsCompleted.transform.position = new Vector3(0, 600, 0);
            ListTweenMissionsCompleted.from = ListTweenMissionsCompleted.transform.position;
            ListTweenMissionsCompleted.to = Vector3.zero;
            ListTweenMissionsCompleted.Play();
        }
    }

	private void Update()
	{
		if (animate)
		{
			currentTime -= RealTime.deltaTime;
			// currentCard -1 marks the initial wait: with the defaults, the first card starts 0.5
			// + 0.3 = 0.8 s after enabling and the next one 0.3 s later.
			if (currentCard < 0)
			{
				if (currentTime <= 0)
				{
					currentTime = missionsCardBarDelay; //Seconds between missions
					currentCard ++;
				}
			}
			else
			{
				if (currentCard < missionCards.Length && currentTime <= 0)
				{
					missionCards[currentCard].StartAnim();
					currentCard ++;
					currentTime = missionsCardBarDelay;
				}
			}
		}
	}
	#endregion
}
