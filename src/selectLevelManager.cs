/*
 * Drives the level-select map of the current reign. From saved LevelScore records it sets each
 * level button and the Aretha, Hercules and Zeus buttons to locked, available, completed or
 * perfect, and plays delayed unlock and perfect animations as coroutines. It also moves the Perseo
 * marker, camera target and bottom panel to the selection. Start calls Initialize, which locks
 * everything and then runs InitializeMap; that walks the linear levels, leaves branching ones to
 * CheckWorldSpecialCases and selects levelToSelect. CheckButtonState passes results back through
 * the showUnlock, showPerfect and levelToSelect fields. Update handles taps, horizontal dragging
 * and axis navigation with a repeat delay.
 */
using UnityEngine;
using System.Collections;

public class selectLevelManager : MonoBehaviour {
	
	
	public Camera cam;
	public Transform Perseo;
	public Transform MoverAMano;
	/// <summary>
	/// 1-based level numbers whose unlock also opens the matching character button; only used
	/// outside reign 3, where fixed levels are used instead.
	/// </summary>
	public int ArethaLevel;
	public int HerculesLevel;
	public int ZeusLevel;
	/// <summary>
	/// Level buttons in level order: element i is level i + 1, so level numbers become indexes with
	/// level - 1.
	/// </summary>
	public pulsador_mundo[] lista_botones;
	public pulsador_mundo ArethaButton;
	public pulsador_mundo HerculesButton;
	public pulsador_mundo ZeusButton;
	
	public CameraSelectLevel CameraController;
	
	public int world=1;
	
	/// <summary>
	/// Multiplier for the horizontal drag; see Update for the scale.
	/// </summary>
	public float ScrollAManoSpeed = 1f;
	
	//Returns true if player is touching screen and changing level
	public bool MoviendoMano{
		get{
			return moviendo_a_mano;
		}
	}
	
	/// <summary>
	/// Set when a drag scrolls MoverAMano and cleared when a tap selects a level; releasing the
	/// finger does not clear it.
	/// </summary>
	private bool moviendo_a_mano=true;
	/// <summary>
	/// 1-based level last chosen by SetLevelSelected; SetCurrentLevelPerfect indexes the
	/// progression table with it.
	/// </summary>
	[HideInInspector]
	public int level_selected=1;
	
	
	/// <summary>
	/// Together with moviendo_a_mano, lets a held touch or mouse button scroll the map; set
	/// whenever no touch or button is held.
	/// </summary>
	private bool habiendo_levantado_el_dedo=true;
	
	MainMenuManager mainMenuManager;
	
	// Use this for initialization
	void Start () {
		// Needs a scene object named MainMenuManager with that component; registering here lets
		// the menu reach this manager.
		mainMenuManager = GameObject.Find("MainMenuManager").GetComponent<MainMenuManager>();
		mainMenuManager.selectLM = this;
		
		Initialize();
		AchievementManager.UpdateAchievementsState();
	}

    public void Initialize() {
        // Resets every level button and the Aretha and Hercules buttons to locked; InitializeMap
        // and the unlock coroutines then raise buttons only from this state.
        for (int i = 0; i < lista_botones.Length; i++)
        {
            lista_botones[i].AnimState(pulsador_mundo.pulsador_state.not_available);
        }

        ArethaButton.AnimState(pulsador_mundo.pulsador_state.not_available);
        HerculesButton.AnimState(pulsador_mundo.pulsador_state.not_available);

        // Zeus opens the map in reigns other than 3; in reign 3 Hercules does, in InitializeMap.
        if (GameManager.Instance.CurrentReign != 3)
        {
            ZeusButton.AnimState(pulsador_mundo.pulsador_state.available);
        }

        InitializeMap();
        // Called after InitializeMap, whose SetLevelSelected or SetDialogSelected has already set
        // the camera target.
        CameraController.ForceCameraTarget();
    }
	
	/// <summary>
	/// Recomputes button states from progress without locking them first, so UnlockAll and
	/// SetCurrentLevelPerfect can rerun it on a map already shown; only buttons still locked get
	/// the available animation.
	/// </summary>
	public void InitializeMap()
	{
		// The character whose first dialog opens the reign: Hercules in reign 3, Zeus elsewhere.
		if(GameManager.Instance.CurrentReign == 3)
		{
			if(HerculesButton.actual_state == pulsador_mundo.pulsador_state.not_available)
			 	HerculesButton.AnimState(pulsador_mundo.pulsador_state.available);
		} 
		else
		{
			if(ZeusButton.actual_state == pulsador_mundo.pulsador_state.not_available)
				ZeusButton.AnimState(pulsador_mundo.pulsador_state.available);	
		}
		
		// Reset for each pass: CheckButtonState overwrites levelToSelect for each already-unlocked
		// level it visits, and sets showPerfect once a perfect animation is queued.
		levelToSelect = 1;
		showPerfect = false;
		
		for (int i = 0; i < lista_botones.Length; i++)
		{
			// GetLevelScore takes a 1-based level, so button i reads level i + 1.
			LevelScore info = GameManager.Instance.GetLevelScore(GameManager.Instance.CurrentReign, i+1);
			
			if(lista_botones[i].actual_state == pulsador_mundo.pulsador_state.available)
				lista_botones[i].AnimState(pulsador_mundo.pulsador_state.available);
			
			if(i == 0)
			{
				//check has to play or not dialog
				Dialog dialog;
				if(GameManager.Instance.CurrentReign == 3)
					dialog = HerculesButton.GetComponent<DialogManager>().GetDialog(0);
				else
					dialog = ZeusButton.GetComponent<DialogManager>().GetDialog(0);
				
				// Until the opening character's first dialog line has been seen, level 1 stays
				// locked, that dialog is selected, and the method returns before special cases,
				// character captions and level selection run.
				if(!GameManager.Instance.DialogLinesProgression[dialog.Line.LineID])
				{
					Debug.Log("ENTRA LINEA");
					lista_botones[i].AnimState(pulsador_mundo.pulsador_state.not_available);	
					
					SetDialogSelected(dialog);
					
					return;
				}
				
				
				
				CheckButtonState(i, info);
				
				// CheckButtonState sets showUnlock only the first time a level's unlock is
				// reached; the unlock animation is then started and the flag cleared.
				if(showUnlock)
				{
					StartCoroutine(UnlockLevel(i+1, info, showPerfect));
					showUnlock = false;
				}
			}
			else
			{
				// Branching levels of this reign are left to CheckWorldSpecialCases, which knows
				// their prerequisites.
				if(IsAspecialCase(i+1)) continue;
				
				// A linear level opens once the previous level (level i, button i - 1) is
				// completed; for example, button 2 (level 3) needs level 2 completed.
				if(GameManager.Instance.GetLevelScore(GameManager.Instance.CurrentReign, i).Completed)
				{
					CheckButtonState(i, info);
				
					if(showUnlock)
					{
						StartCoroutine(UnlockLevel(i+1, info, showPerfect));
						showUnlock = false;
					}
				}
			}
		}
		
		// Runs after the loop, so it can override levelToSelect and sees any showPerfect set by
		// linear levels.
		CheckWorldSpecialCases();
		
		//Comprobar character caption
		ArethaButton.SendMessage("InitializeDialog", SendMessageOptions.DontRequireReceiver);
		HerculesButton.SendMessage("InitializeDialog", SendMessageOptions.DontRequireReceiver);
		ZeusButton.SendMessage("InitializeDialog", SendMessageOptions.DontRequireReceiver);
		
		// With CurrentLevel 0 this is the last already-unlocked level visited, or 1 if none;
		// otherwise it is the level the player last selected, since SetLevelSelected stores
		// CurrentLevel.
		SetLevelSelected(levelToSelect);
	}
	
	/// <summary>
	/// Takes a 0-based button index and that level's score. A level whose unlock was never shown
	/// only raises showUnlock and marks the score, leaving the button to the caller's UnlockLevel
	/// coroutine. Otherwise it sets the button to perfect, completed or available and may open a
	/// character button.
	/// </summary>
	private void CheckButtonState(int butonId, LevelScore score)
	{
		if(!score.UnlockShown) 
		{
			showUnlock = true;
			score.UnlockShown = true;
		}
		else 
		{	
			
			
			// Perfect means all vinyls, intact and Pegasus found; the first time, the button shows
			// completed and SetLevelPerfect upgrades it a second later.
			if(score.AllVinyls && score.Intact && score.PegasusFound)
			{
				if(score.PerfectShown)
				{
					lista_botones[butonId].AnimState(pulsador_mundo.pulsador_state.perfect);		
				
					
					// Outside reign 3 the character buttons open at their configured levels; in
					// reign 3 Aretha opens at buttons 4 or 9 (levels 5, 10) and Zeus at 6 or 11
					// (levels 7, 12).
					if(GameManager.Instance.CurrentReign != 3)
					{
						if(butonId + 1 == ArethaLevel && ArethaButton.actual_state == pulsador_mundo.pulsador_state.not_available)
							ArethaButton.AnimState(pulsador_mundo.pulsador_state.available);
						
						if(butonId + 1 == HerculesLevel && HerculesButton.actual_state == pulsador_mundo.pulsador_state.not_available)
							HerculesButton.AnimState(pulsador_mundo.pulsador_state.available);
						
						if(butonId + 1 == ZeusLevel && ZeusButton.actual_state == pulsador_mundo.pulsador_state.not_available)
							ZeusButton.AnimState(pulsador_mundo.pulsador_state.available);
					}
					else
					{
						if(butonId == 4 || butonId == 9)
						{
							if(ArethaButton.actual_state == pulsador_mundo.pulsador_state.not_available)
							{
								ArethaButton.AnimState(pulsador_mundo.pulsador_state.available);
							}
						}
						if(butonId == 6 || butonId == 11)
						{
							if(ZeusButton.actual_state == pulsador_mundo.pulsador_state.not_available)
							{
								ZeusButton.AnimState(pulsador_mundo.pulsador_state.available);
							}
						}
					}	
				}
				else
				{
					lista_botones[butonId].AnimState(pulsador_mundo.pulsador_state.completed);		
					StartCoroutine(SetLevelPerfect(butonId + 1, score));
					// Tells the UnlockLevels started after it in this pass to wait 3.5 s instead of
					// 1 s so they run after the perfect animation.
					showPerfect = true;
					score.PerfectShown = true;
				}
			}
			else
			{
				
				if(score.Completed) lista_botones[butonId].AnimState(pulsador_mundo.pulsador_state.completed);
				else lista_botones[butonId].AnimState(pulsador_mundo.pulsador_state.available);	
				
				// Same character-button rules as in the perfect branch above.
				if(GameManager.Instance.CurrentReign != 3)
				{
					if(butonId + 1 == ArethaLevel && ArethaButton.actual_state == pulsador_mundo.pulsador_state.not_available)
						ArethaButton.AnimState(pulsador_mundo.pulsador_state.available);
					
					if(butonId + 1 == HerculesLevel && HerculesButton.actual_state == pulsador_mundo.pulsador_state.not_available)
						HerculesButton.AnimState(pulsador_mundo.pulsador_state.available);
					
					if(butonId + 1 == ZeusLevel && ZeusButton.actual_state == pulsador_mundo.pulsador_state.not_available)
						ZeusButton.AnimState(pulsador_mundo.pulsador_state.available);
				}
				else
				{
					if(butonId == 4 || butonId == 9)
					{
						if(ArethaButton.actual_state == pulsador_mundo.pulsador_state.not_available)
						{
							ArethaButton.AnimState(pulsador_mundo.pulsador_state.available);
						}
					}
					if(butonId == 6 || butonId == 11)
					{
						if(ZeusButton.actual_state == pulsador_mundo.pulsador_state.not_available)
						{
							ZeusButton.AnimState(pulsador_mundo.pulsador_state.available);
						}
					}
				}		
			}
			
			// Only levels whose unlock was already shown reach this point, so a level that is just
			// unlocking is not picked before its animation.
			if(GameManager.Instance.CurrentLevel == 0)
			{
				levelToSelect = butonId + 1;
			}
			else
			{
				levelToSelect = GameManager.Instance.CurrentLevel;
			}
		}
	}
	
	/// <summary>
	/// Handles the branching levels listed in IsAspecialCase, per reign, each opening when its own
	/// prerequisites are completed. Where one step opens two levels, the second's UnlockShown is
	/// set directly and both animations start together. If the first was already shown, the second
	/// is checked with CheckButtonState instead.
	/// </summary>
	void CheckWorldSpecialCases()
	{
		switch(GameManager.Instance.CurrentReign)
		{
		case 1:
			//Checks unlocking of level 5
			LevelScore info = GameManager.Instance.GetLevelScore(GameManager.Instance.CurrentReign, 4);
			// Reign 1: level 4 completed opens levels 5 and 6 together.
			if(info.Completed){
				info = GameManager.Instance.GetLevelScore(GameManager.Instance.CurrentReign, 5);
				CheckButtonState(4, info);
				
				if(showUnlock)
				{
					GameManager.Instance.GetLevelScore(GameManager.Instance.CurrentReign, 6).UnlockShown = true;
					StartCoroutine(UnlockLevel(5, info, showPerfect));
					StartCoroutine(UnlockLevel(6, GameManager.Instance.GetLevelScore(GameManager.Instance.CurrentReign, 6), showPerfect));
					showUnlock = false;
				}
				else
				{
					CheckButtonState(5, GameManager.Instance.GetLevelScore(GameManager.Instance.CurrentReign, 6));	
				}
			
			}
		
			//Both 5 and 6 are completed
			if(GameManager.Instance.GetLevelScore(GameManager.Instance.CurrentReign, 5).Completed && GameManager.Instance.GetLevelScore(GameManager.Instance.CurrentReign, 6).Completed)
			{
				// Level 7 needs both 5 and 6 completed.
				info = GameManager.Instance.GetLevelScore(GameManager.Instance.CurrentReign,7);
				CheckButtonState(6, info);
				
				if(showUnlock)
				{
					StartCoroutine(UnlockLevel(7, info, false));	
					showUnlock = false;
				}
			}
			
			//Level 8
			if(GameManager.Instance.GetLevelScore(GameManager.Instance.CurrentReign, 7).Completed)
			{
				// Level 7 completed opens level 14; once 14 is completed, levels 8 and 10 open
				// together.
				info = GameManager.Instance.GetLevelScore(GameManager.Instance.CurrentReign, 14);
				
				CheckButtonState(13, info);
				
				if(showUnlock)
				{
					StartCoroutine(UnlockLevel(14, info, false));	
					showUnlock = false;
				}
				else if(info.Completed)
				{
					info = GameManager.Instance.GetLevelScore(GameManager.Instance.CurrentReign, 8);
					CheckButtonState(7, info);
					if(showUnlock)
					{
						GameManager.Instance.GetLevelScore(GameManager.Instance.CurrentReign, 10).UnlockShown = true;
						StartCoroutine(UnlockLevel(8, info, showPerfect));
						StartCoroutine(UnlockLevel(10, GameManager.Instance.GetLevelScore(GameManager.Instance.CurrentReign, 10), showPerfect));
						showUnlock = false;
					}
					else
					{
						CheckButtonState(9, GameManager.Instance.GetLevelScore(GameManager.Instance.CurrentReign, 10));		
					}
				}
				
			}
			
			//Level 11
			if(GameManager.Instance.GetLevelScore(GameManager.Instance.CurrentReign, 11).Completed && GameManager.Instance.GetLevelScore(GameManager.Instance.CurrentReign, 9).Completed)
			{
				// Level 12 needs both 9 and 11 completed.
				info = GameManager.Instance.GetLevelScore(GameManager.Instance.CurrentReign, 12);
				CheckButtonState(11, info);
				
				if(showUnlock)
				{
					StartCoroutine(UnlockLevel(12, info, false));	
					showUnlock = false;
				}
			}
			
			//Level 15
			if(GameManager.Instance.GetLevelScore(GameManager.Instance.CurrentReign, 13).Completed)
			{
				// Level 15 needs only level 13.
				info = GameManager.Instance.GetLevelScore(GameManager.Instance.CurrentReign, 15);
				
				CheckButtonState(14, info);
				
				if(showUnlock)
				{
					StartCoroutine(UnlockLevel(15, info, false));	
					showUnlock = false;
				}
			}
			break;
		case 2:
			//Checks unlocking of levels 3 and 5
			LevelScore levelInfo = GameManager.Instance.GetLevelScore(GameManager.Instance.CurrentReign, 2);
			// Reign 2: level 2 completed opens levels 3 and 5 together, with both UnlockShown
			// flags set directly.
			if(levelInfo.Completed){
				levelInfo = GameManager.Instance.GetLevelScore(GameManager.Instance.CurrentReign, 3);
				CheckButtonState(2, levelInfo);
				
				if(showUnlock)
				{
					GameManager.Instance.GetLevelScore(GameManager.Instance.CurrentReign, 3).UnlockShown = true;
					GameManager.Instance.GetLevelScore(GameManager.Instance.CurrentReign, 5).UnlockShown = true;
					StartCoroutine(UnlockLevel(3, levelInfo, showPerfect));
					StartCoroutine(UnlockLevel(5, GameManager.Instance.GetLevelScore(GameManager.Instance.CurrentReign, 5), showPerfect));
					showUnlock = false;
				}
				else
				{
					CheckButtonState(4, GameManager.Instance.GetLevelScore(GameManager.Instance.CurrentReign, 5));	
				}
			
			}
		
			
			//Both 4 and 6 are completed
			if(GameManager.Instance.GetLevelScore(GameManager.Instance.CurrentReign, 4).Completed && GameManager.Instance.GetLevelScore(GameManager.Instance.CurrentReign, 6).Completed)
			{
				// Level 7 needs both 4 and 6 completed.
				levelInfo = GameManager.Instance.GetLevelScore(GameManager.Instance.CurrentReign,7);
				CheckButtonState(6, levelInfo);
				
				if(showUnlock)
				{
					StartCoroutine(UnlockLevel(7, levelInfo, false));	
					showUnlock = false;
				}
			}
			
			//Level 14/8
			levelInfo = GameManager.Instance.GetLevelScore(GameManager.Instance.CurrentReign, 7);
			if(levelInfo.Completed)
			{
				// Level 7 completed opens 14, and 14 completed then opens 8 on its own.
				levelInfo = GameManager.Instance.GetLevelScore(GameManager.Instance.CurrentReign, 14);
				
				CheckButtonState(13, levelInfo);
				
				if(showUnlock)
				{
					StartCoroutine(UnlockLevel(14, levelInfo, false));	
					showUnlock = false;
				}
				else if(levelInfo.Completed)
				{
					levelInfo = GameManager.Instance.GetLevelScore(GameManager.Instance.CurrentReign, 8);
					CheckButtonState(7, levelInfo);
					if(showUnlock)
					{
						GameManager.Instance.GetLevelScore(GameManager.Instance.CurrentReign, 8).UnlockShown = true;
						StartCoroutine(UnlockLevel(8, levelInfo, showPerfect));
						showUnlock = false;
					}
				}
				
			}
			
			//Level 12
			levelInfo = GameManager.Instance.GetLevelScore(GameManager.Instance.CurrentReign, 11);
			if(levelInfo.Completed)
			{
				// Level 11 completed opens 12 and 13 together.
				levelInfo = GameManager.Instance.GetLevelScore(GameManager.Instance.CurrentReign, 12);
				CheckButtonState(11, levelInfo);
				
				if(showUnlock)
				{
					GameManager.Instance.GetLevelScore(GameManager.Instance.CurrentReign, 12).UnlockShown = true;
					GameManager.Instance.GetLevelScore(GameManager.Instance.CurrentReign, 13).UnlockShown = true;
					StartCoroutine(UnlockLevel(12, levelInfo, showPerfect));
					StartCoroutine(UnlockLevel(13, GameManager.Instance.GetLevelScore(GameManager.Instance.CurrentReign, 13), showPerfect));
					showUnlock = false;
				}
				else
				{
					CheckButtonState(12, GameManager.Instance.GetLevelScore(GameManager.Instance.CurrentReign, 13));	
				}
			}
			
			//Level 15
			if(GameManager.Instance.GetLevelScore(GameManager.Instance.CurrentReign, 12).Completed && GameManager.Instance.GetLevelScore(GameManager.Instance.CurrentReign, 13).Completed)
			{
				// Level 15 needs both 12 and 13 completed.
				levelInfo = GameManager.Instance.GetLevelScore(GameManager.Instance.CurrentReign,15);
				CheckButtonState(14, levelInfo);
				
				if(showUnlock)
				{
					StartCoroutine(UnlockLevel(15, levelInfo, false));	
					showUnlock = false;
				}
				else
				{
					Debug.Log("UNLOCK WORLD");
				}
			}
			break;
		case 3:
			// Reign 3: level 3 completed opens 14, 14 completed opens 4 and 9 together, and 15
			// needs 8 and 13.
			LevelScore score = GameManager.Instance.GetLevelScore(GameManager.Instance.CurrentReign, 3);
			
			if(score.Completed)
			{	
				score = GameManager.Instance.GetLevelScore(GameManager.Instance.CurrentReign,14);
				CheckButtonState(13, score);
				
				if(showUnlock)
				{
					StartCoroutine(UnlockLevel(14, score, false));	
					showUnlock = false;
				}
				else if(score.Completed)
				{
					score = GameManager.Instance.GetLevelScore(GameManager.Instance.CurrentReign, 4);
					CheckButtonState(3, score);
					
					if(showUnlock)
					{
						GameManager.Instance.GetLevelScore(GameManager.Instance.CurrentReign, 9).UnlockShown = true;
						StartCoroutine(UnlockLevel(4, score, showPerfect));
						StartCoroutine(UnlockLevel(9, GameManager.Instance.GetLevelScore(GameManager.Instance.CurrentReign, 9), showPerfect));
						showUnlock = false;
					}
					else
					{
						CheckButtonState(8, GameManager.Instance.GetLevelScore(GameManager.Instance.CurrentReign, 9));		
					}
				}
			}
			
			if(GameManager.Instance.GetLevelScore(GameManager.Instance.CurrentReign, 13).Completed && GameManager.Instance.GetLevelScore(GameManager.Instance.CurrentReign, 8).Completed)
			{
				score = GameManager.Instance.GetLevelScore(GameManager.Instance.CurrentReign, 15);
				CheckButtonState(14, score);
				
				if(showUnlock)
				{
					StartCoroutine(UnlockLevel(15, score, false));	
					showUnlock = false;
				}
			}
			break;
		}
	}
	
	/// <summary>
	/// 1-based levels that InitializeMap's linear rule skips because CheckWorldSpecialCases handles
	/// them; for example, in reign 3 level 10 is linear but level 9 is not. Reigns other than 1 to
	/// 3 have none.
	/// </summary>
	private bool IsAspecialCase(int level)
	{
		bool isSpecial = false;
		switch(GameManager.Instance.CurrentReign)
		{
		case 1:
			isSpecial = level == 5 || level == 7 || level == 6 || level == 8 || level == 10 || level == 12 || level == 14 || level == 15;
			break;
		case 2:
			isSpecial = level == 3 || level == 5 || level == 7 || level == 8 || level == 12 || level == 13 || level == 14 || level == 15;
			break;
		case 3:
			isSpecial = level == 4 || level == 9 || level == 14 || level == 15;
			break;
		}
		
		return isSpecial;
		
	}
	
	/// <summary>
	/// Animates one unlock after a delay: 1 s normally, or 3.5 s when a perfect animation
	/// (SetLevelPerfect, 1 s) was queued earlier in the pass, so it plays after that one. It then
	/// opens a locked button, opens any character buttons tied to the level and saves the score.
	/// </summary>
	private IEnumerator UnlockLevel(int level, LevelScore score, bool waitForPerfect)
	{
		unlockingNPC = true;
		if(!waitForPerfect)
			yield return new WaitForSeconds(1f);
		else
			yield return new WaitForSeconds(3.5f);
		
		//unlock animation
		if(lista_botones[level-1].actual_state == pulsador_mundo.pulsador_state.not_available)
			lista_botones[level-1].AnimState(pulsador_mundo.pulsador_state.available);
		
		// Outside reign 3 the configured levels decide; in reign 3 Aretha opens with level 5 or 10
		// and Zeus with 7 or 12, each only if one of its listed levels is completed.
		if(GameManager.Instance.CurrentReign != 3) 
		{
			if (level == ArethaLevel)
				ArethaButton.AnimState(pulsador_mundo.pulsador_state.available);
			if (level == HerculesLevel)
				HerculesButton.AnimState(pulsador_mundo.pulsador_state.available);
			if (level == ZeusLevel)
				ZeusButton.AnimState(pulsador_mundo.pulsador_state.available);
		}
		else
		{
			if(level == 5 || level == 10)
			{
				if(GameManager.Instance.GetLevelScore(GameManager.Instance.CurrentReign, 4).Completed || GameManager.Instance.GetLevelScore(GameManager.Instance.CurrentReign, 9).Completed)
				{
					ArethaButton.AnimState(pulsador_mundo.pulsador_state.available);
					unlockingNPC = true;
				}
			}
			if(level == 7 || level == 12)
			{
				if(GameManager.Instance.GetLevelScore(GameManager.Instance.CurrentReign, 11).Completed || GameManager.Instance.GetLevelScore(GameManager.Instance.CurrentReign, 6).Completed)
				{
					ZeusButton.AnimState(pulsador_mundo.pulsador_state.available);
					unlockingNPC = true;
				}
			}
		}
		
		// Saving here stores the UnlockShown or PerfectShown flags set on this score during the
		// pass.
		GameManager.Instance.SaveLevelInfo(score, GameManager.Instance.CurrentReign, level);
		yield return new WaitForSeconds(1f);
		unlockingNPC = false;
	}
	
	/// <summary>
	/// Second step of a first-time perfect: the button shows completed for 1 s, then perfect, and
	/// the score carrying PerfectShown is saved.
	/// </summary>
	private IEnumerator SetLevelPerfect(int level, LevelScore score)
	{
		yield return new WaitForSeconds(1f);
		//unlock animation
		lista_botones[level - 1].AnimState(pulsador_mundo.pulsador_state.perfect);
		
		GameManager.Instance.SaveLevelInfo(score, GameManager.Instance.CurrentReign, level);
	}
	
	/// <summary>
	/// Cleared at the start of each InitializeMap pass; read whenever unlock coroutines are
	/// started.
	/// </summary>
	private bool showPerfect;
	/// <summary>
	/// One-shot signal from CheckButtonState that a level's unlock is being shown for the first
	/// time; callers that start the unlock animation clear it.
	/// </summary>
	private bool showUnlock;
	
	/// <summary>
	/// Moves Perseo and MoverAMano to the speaking character's button, makes that button current,
	/// shows the dialog panel and aims the camera; an actor other than these three leaves Perseo
	/// and currentPulsador unchanged.
	/// </summary>
	public void SetDialogSelected(Dialog newDialog)
	{	
		switch(newDialog.Actor)
		{
		case(DialogManager.Actors.Aretha):
			Perseo.transform.position = ArethaButton.PerseoPosition.position;
			currentPulsador = ArethaButton;
			break;
		case(DialogManager.Actors.Hercules):
			Perseo.transform.position = HerculesButton.PerseoPosition.position;
			currentPulsador = HerculesButton;
			break;
		case(DialogManager.Actors.Zeus):
			currentPulsador = ZeusButton;
			Perseo.transform.position = ZeusButton.PerseoPosition.position;
			break;
		}
			
		MoverAMano.position = Perseo.transform.position;
		mainMenuManager.ShowSelectDialogBottomPanel(newDialog);
		
		CameraController.SetCameraTarget(currentPulsador.TargetCamera);
	}
	 
	/// <summary>
	/// Used by axis navigation: buttons carrying a DialogManager are character buttons and open
	/// their dialog, while others select their level.
	/// </summary>
	private void SetPulsadorSelected(pulsador_mundo newPulsador)
	{
		DialogManager dialog = newPulsador.GetComponent<DialogManager>();
		if(dialog) SetDialogSelected(dialog.GetDialog());
		else SetLevelSelected(newPulsador.Level);
		
		CameraController.SetCameraTarget(newPulsador.TargetCamera);
	}
	
	/// <summary>
	/// level is 1-based. Storing it in GameManager.CurrentLevel makes a later InitializeMap
	/// reselect it through CheckButtonState.
	/// </summary>
	private void SetLevelSelected(int level)
	{
		Perseo.transform.position = lista_botones[level-1].PerseoPosition.position;
		GameManager.Instance.CurrentLevel = level;
		
		level_selected = level;
		MoverAMano.position = Perseo.transform.position;
		
		
		currentPulsador = lista_botones[level - 1];
		
		mainMenuManager.ShowSelectLevelBottomPanel(level_selected, lista_botones[level-1]);
		CameraController.SetCameraTarget(currentPulsador.TargetCamera);	
	}
	
	/// <summary>
	/// Replaces every score of the current reign with a new LevelScore marked completed and unlock
	/// shown, marks the opening dialog line as seen, opens the character buttons, saves and reruns
	/// InitializeMap.
	/// </summary>
	private void UnlockAll()
	{
		for(int i = 0; i < GameManager.LEVELS_PER_REIGN; ++i)
		{
			// GameLevelProgression rows are 0-based reigns and columns are 0-based levels, hence
			// the - 1.
			GameManager.Instance.GameLevelProgression[GameManager.Instance.CurrentReign - 1, i] = new LevelScore();
			GameManager.Instance.GameLevelProgression[GameManager.Instance.CurrentReign -1, i].Completed = true;
			GameManager.Instance.GameLevelProgression[GameManager.Instance.CurrentReign - 1, i].UnlockShown = true;
		}
		
		Dialog current_dialog;
		if(GameManager.Instance.CurrentReign != 3) current_dialog = ZeusButton.GetComponent<DialogManager>().GetDialog(0);
		else current_dialog = HerculesButton.GetComponent<DialogManager>().GetDialog(0);
		
		GameManager.Instance.DialogLinesProgression[current_dialog.Line.LineID] = true;
		
		//unlock animation
		if(ArethaButton.actual_state == pulsador_mundo.pulsador_state.not_available)
			ArethaButton.AnimState(pulsador_mundo.pulsador_state.available);
		
		if(HerculesButton.actual_state == pulsador_mundo.pulsador_state.not_available)
			HerculesButton.AnimState(pulsador_mundo.pulsador_state.available);
		
		if (ZeusButton.actual_state == pulsador_mundo.pulsador_state.not_available && GameManager.Instance.CurrentReign != 3)
			ZeusButton.AnimState(pulsador_mundo.pulsador_state.available);

		GameManager.Instance.SaveGame();
		InitializeMap();
	}
	
	/// <summary>
	/// Gives the selected level every perfect condition with PerfectShown false, so the
	/// InitializeMap rerun plays the completed-then-perfect animation.
	/// </summary>
	private void SetCurrentLevelPerfect()
	{
		GameManager.Instance.GameLevelProgression[GameManager.Instance.CurrentReign - 1, level_selected -1].Completed = true;
		GameManager.Instance.GameLevelProgression[GameManager.Instance.CurrentReign - 1, level_selected -1].AllVinyls = true;
		GameManager.Instance.GameLevelProgression[GameManager.Instance.CurrentReign - 1, level_selected -1].PegasusFound = true;
		GameManager.Instance.GameLevelProgression[GameManager.Instance.CurrentReign - 1, level_selected -1].Intact = true;
		GameManager.Instance.GameLevelProgression[GameManager.Instance.CurrentReign - 1, level_selected -1].PerfectShown = false;
	
		InitializeMap();
	}


    /// <summary>
    /// Seconds left before axis navigation may move again; reloaded with ThresholdTime after each
    /// move.
    /// </summary>
    private float currentTrheshold;
    private pulsador_mundo currentPulsador;

    private bool canPress = true;
    private float ThresholdTime = 0.4f;
    private int levelToSelect = 1;

    private bool unlockingNPC = false;
	// Update is called once per frame
	void Update () {
        // Nothing is handled while a level is loading.
        if (GameManager.Instance.MenuManager)
            if (GameManager.Instance.MenuManager.SelectLevelPanel.LoadingLevel)
                return;
		
		// Faces Perseo toward the camera, then keeps only its yaw, offset by 210 degrees.
		Perseo.transform.LookAt(CameraController.transform.position);
		Perseo.rotation = Quaternion.Euler(0, 210 + Perseo.transform.rotation.eulerAngles.y ,0);
	
		// With the map camera off, input is ignored and MoverAMano follows Perseo.
		if(!cam.gameObject.activeSelf)
		{
			MoverAMano.position = Perseo.transform.position;
			return;
		}
		
		
		
		
		if(Input.touchCount > 0 || Input.GetMouseButton(0))
		{
			
			
			
			// A tap is a press begun this frame with no horizontal mouse movement; anything else
			// while held counts as a drag.
			if(InputVELDANIA.GetAxis("Mouse X") == 0 && (Input.GetMouseButtonDown(0)) && cam.gameObject.activeSelf)
			{
				Ray ray;
				if(Input.touchCount > 0)
					ray = cam.ScreenPointToRay(Input.touches[0].position);
				else
					ray = cam.ScreenPointToRay(Input.mousePosition);
				
				Debug.DrawRay(ray.origin,ray.origin+ray.direction*1000.0f,Color.red);
				
				for(int a=0; a<lista_botones.Length;a++)
				{
					Transform hit_target = lista_botones[a].gameObject.transform;
					RaycastHit cast;
					// Needs both this button's collider hit by the ray and NGUI's UICamera.lastHit
					// on the same object; locked buttons ignore the tap.
					if(
						hit_target.collider &&
						hit_target.collider.Raycast(ray, out cast, 1000.0f) &&
						UICamera.lastHit.transform != null &&
						hit_target.gameObject == UICamera.lastHit.transform.gameObject
						)
					{
						pulsador_mundo pulsador_selected = hit_target.gameObject.GetComponent<pulsador_mundo>();
						
						if(pulsador_selected.actual_state != pulsador_mundo.pulsador_state.not_available)
						{
							SetLevelSelected(pulsador_selected.Level);
							moviendo_a_mano = false;
						}
					}
				}
			}
			else if(habiendo_levantado_el_dedo || moviendo_a_mano)
			{
				moviendo_a_mano = true;
				// Scrolls MoverAMano along its local x: for example, Mouse X 5 with
				// ScrollAManoSpeed 1 moves it 0.05 units this frame.
				MoverAMano.localPosition += Vector3.right*InputVELDANIA.GetAxis("Mouse X")*ScrollAManoSpeed*0.01f;
			}
		}
		else
		{
			habiendo_levantado_el_dedo = true;
		}
		
		// Axis navigation works only while the select-level panel is active and the first-mission
		// background is hidden.
		if(canPress && GameManager.Instance.MenuManager.SelectLevelPanel.IsActive && !GameManager.Instance.MenuManager.SelectLevelPanel.FirstMissionBackground.activeSelf)
		{
			float x = InputVELDANIA.GetAxis("Horizontal");
			float y = InputVELDANIA.GetAxis("Vertical");
			
			// The larger axis wins and must pass 0.2 in magnitude; a move goes only to an existing
			// neighbour that is not locked.
			if(Mathf.Abs(x) > Mathf.Abs(y))
			{
				//HORIZONTAL
				if(x < -0.2f)
				{
					if(currentPulsador.prevPulsador && currentPulsador.prevPulsador.actual_state != pulsador_mundo.pulsador_state.not_available)
					{
						SetPulsadorSelected(currentPulsador.prevPulsador);
						NGUITools.PlaySound(GameManager.Instance.MenuManager.ClipConfirm);
						canPress = false;
					} 
				}
				else if(x > 0.2f)
				{
					if(currentPulsador.nextPulsador && currentPulsador.nextPulsador.actual_state != pulsador_mundo.pulsador_state.not_available)
					{
						SetPulsadorSelected(currentPulsador.nextPulsador);
						NGUITools.PlaySound(GameManager.Instance.MenuManager.ClipConfirm);
						canPress = false;
					} 
				}
				
			}
			else 
			{
				//VERTICAL
				if(y < -0.2f)
				{
					if(currentPulsador.DownPulsdor && currentPulsador.DownPulsdor.actual_state != pulsador_mundo.pulsador_state.not_available)
					{
						SetPulsadorSelected(currentPulsador.DownPulsdor);
						NGUITools.PlaySound(GameManager.Instance.MenuManager.ClipConfirm);
						canPress = false;
					}
				}
				else if(y > 0.2f)
				{
					if(currentPulsador.UpPulsador && currentPulsador.UpPulsador.actual_state != pulsador_mundo.pulsador_state.not_available)
					{
						SetPulsadorSelected(currentPulsador.UpPulsador);
						NGUITools.PlaySound(GameManager.Instance.MenuManager.ClipConfirm);
						canPress = false;
					}
				}
			}
			
			// After a move, further moves wait ThresholdTime (0.4 s), so a held stick steps about
			// every 0.4 s.
			if(!canPress)
			{
				currentTrheshold = ThresholdTime;
			}
		}
		else
		{
			// Counts down the repeat delay; canPress comes back once it drops below zero.
			currentTrheshold -= Time.deltaTime;
			if(currentTrheshold < 0) 
			{
				canPress = true;
			}
		}
	}

    
}
