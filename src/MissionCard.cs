/*
 * Shows one mission's name and an animated progress bar that fills toward the mission's
 * progress_mission fraction. SetCardInfo formats the localized description with the mission value
 * and a localized armor title. ResetCard zeroes the bar, and StartAnim lets Update fill it in
 * unscaled time once the parent window's tween has stopped. SkipAnim jumps straight to full, and
 * OnDisable stops the fill and its sound.
 */
using UnityEngine;
using System;

public class MissionCard : MonoBehaviour 
{
	#region Public Variables
	public float BarAnimSmooth = 0.8f;
	public bool IsPopUp;
	public UILabel MissionName;
	public UILabel ProgresLabel;
    public UISlider ProgressBar;
	public Color StandardColor;
	public Color CompletedColor;
	public bool AnimEnabled;
	#endregion

	#region Private Variables
	private float currentFill;

    private bool animating;
    private UITweener windowTween;
    private Mission currentMission;
    private AudioSource missionPoints;
	#endregion

	#region Unity Lifecycle
	private void Awake()
	{
        missionPoints = GetComponent<AudioSource>();
        windowTween = transform.parent.GetComponent<UITweener>();
		
		if (!IsPopUp)
		{
			ResetCard();
		}
	}	

	public string GetLocalizedArmorKey(string idArmor)
	{
		string key = string.Empty;

		HelmetTypes helmetType;
		if (EnumTryParse<HelmetTypes>(idArmor, out helmetType))
		{
			// The key uses the enum's numeric value, so a name whose value is 3 gives
			// Helmet_Title_3.
			key = "Helmet_Title_" + ((int)helmetType).ToString();
		}
		else
		{
			WeaponTypes weaponType;
			if (EnumTryParse<WeaponTypes>(idArmor, out weaponType))
			{
				key = "Weapon_Title_" + ((int)weaponType).ToString();
			}
		}
		return Localization.Get(key);
	}

	/// <summary>
	/// Replaces spaces with underscores, then matches strType against the enum names, first exactly
	/// and then ignoring case, so "iron helmet" matches a name Iron_Helmet. With no match, result
	/// is default(T) and the method returns false.
	/// </summary>
	public static bool EnumTryParse<T>(string strType, out T result)
	{
		string strTypeFixed = strType.Replace(' ', '_');
		if (Enum.IsDefined(typeof (T), strTypeFixed))
		{
			result = (T) Enum.Parse(typeof (T), strTypeFixed, true);
			return true;
		}
		else
		{
			foreach (string value in Enum.GetNames(typeof (T)))
			{
				if (value.Equals(strTypeFixed, StringComparison.OrdinalIgnoreCase))
				{
					result = (T) Enum.Parse(typeof (T), value);
					return true;
				}
			}
		}
		result = default(T);
		return false;
	}

    private void OnEnable()
	{
		if (!IsPopUp)
		{
			ResetCard();
		}
    }
	#endregion
	
	#region Public Methods
	public void SetCardInfo(Mission newMission)
	{
		currentMission = newMission;
		MissionName.text = string.Format(Localization.Get(currentMission.ID_Description), currentMission.value, GetLocalizedArmorKey(currentMission.ID_Armor));
	}
	
	public void ResetCard()
	{
		currentFill = 0;
		
		ProgressBar.foregroundWidget.color = StandardColor;
		ProgressBar.value = currentFill;
		ProgresLabel.text = (currentFill * 100).ToString("0") + "%";

		if (GameManager.Instance.FxOn)
		{
			missionPoints.volume = 1;
		}
		else
		{
			missionPoints.volume = 0;
		}
	}
	
	public void StartAnim()
	{
		animating = true;
        missionPoints.Play();
	}
    
    public void SkipAnim()
	{
		animating = false;
		currentFill = 1;
        ProgressBar.value = currentFill;
        // To make the bar go to the end.
        BarAnimSmooth = 1000;
        ProgresLabel.text = (currentFill * 100).ToString("0") + "%";
		ProgressBar.foregroundWidget.color = CompletedColor;

        if (missionPoints != null)
        {
            missionPoints.Stop();
        }
	}
	#endregion

	#region Private Methods
	private void Update()
	{
		if (animating &&
			!windowTween.enabled)
		{
			// The fill advances by BarAnimSmooth per real second, so at the default 0.8 it takes
			// 1.25 s to go from 0 to full.
			currentFill += RealTime.deltaTime * BarAnimSmooth;

            // Within 0.01 of full on a completed mission, the bar snaps to 1 and takes the
            // completed color; otherwise it stops at the mission's own progress.
            if (currentFill >= (1.0f - 0.01f) && currentMission.progress_mission >= 1)
			{
				animating = false;
				currentFill = 1;
                missionPoints.Stop();
				ProgressBar.foregroundWidget.color = CompletedColor;
			}
            else if (currentFill >= currentMission.progress_mission)
            {
                animating = false;
                missionPoints.Stop();
                currentFill = currentMission.progress_mission;
            }

            // The clamp keeps the bar from overshooting the mission's progress, even on the frame
            // in which the fill passes it.
            currentFill = Mathf.Clamp(currentFill, 0, currentMission.progress_mission);
            ProgressBar.value = currentFill;
            ProgresLabel.text = (currentFill * 100).ToString("0") + "%";
		}
	}
    
    private void OnDisable()
	{
		animating = false;

        if (missionPoints != null)
        {
            missionPoints.Stop();
        }
	}
	#endregion
}
