/*
 * Holds a fixed table of dialog lines shared by all character-planet managers and, for each
 * manager, picks which of its lines to show. InitializeLines builds the static table once. Each
 * DialogManager then filters its DialogLineIDs by level completion in the current reign, prefers
 * the first line not yet marked in GameManager's DialogLinesProgression, and otherwise picks a
 * random unlocked line. The chosen line goes into one reused Dialog handed to selectLevelManager,
 * and the pulsador_mundo state moves to completed or perfect as unseen lines run out.
 * DialogLine.SetShown marks a line as seen, grants the vinyl reward and saves.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class DialogLine
{
	/// <summary>
	/// Also the line's index in the shared table and in DialogLinesProgression.
	/// </summary>
	public int LineID;
	public string Key = string.Empty;
	//должен быть пройден этот уровень для открытия реплики
	public int requiredLevel;
	//по этому уровню можно раскрыть реплику, если пройден альтернативный
	public int altRequiredLevel = -1;
	//какой свой жест сыграть
	public string BodyAnimationID = "AnimID1";
	public string FacialAnimation = string.Empty;
	//будет показан впредь или нет
	public bool shown;

	/// <summary>
	/// Pays out only the first time a LineID is seen in this save, because the progression flag
	/// guards the reward; repeat calls do nothing. The flag is set before SaveGame, so the saved
	/// file already includes it.
	/// </summary>
	public void SetShown(){
		if (!GameManager.Instance.DialogLinesProgression[LineID]) {
			shown = true;
			//за показанную реплику - 10 винилов
			MissionsManager.Instance.Setter_Collect_X_vinyls(DialogManager.VinylReward);
			GameManager.Instance.VinylsCollected += DialogManager.VinylReward;
			//сохранить инфу что реплика-то была уже показана в этой игре
			GameManager.Instance.DialogLinesProgression[LineID] = true;
			//сохранить весь прогресс в файл
			GameManager.Instance.SaveGame();
		}
	}
}

public class DialogManager : MonoBehaviour {

	//награда
	public const int VinylReward = 10;

	/// <summary>
	/// Must match the number of entries InitializeLines fills, indices 0 to 32.
	/// </summary>
	public const int TotalDialogLines = 33;
    public MenuManager3D manager3D;
	/// <summary>
	/// Indices into the shared table for this manager's character. In Awake the last entry decides
	/// whether the state starts as perfect, and InitializeDialog compares the count with the number
	/// of unlocked lines before setting perfect.
	/// </summary>
	public int[] DialogLineIDs;
	public Animator DialogCamera;
	public DialogManager.Actors Actor;
	public enum Actors
	{
		Aretha,
		Hercules,
		Zeus,
		Gaga,
		Pitbul,
		Rocker,
		Perseo,
	}

	public GameObject NotificationIcon;
	public Animator NPCanimController;
	/// <summary>
	/// Null until InitializeLines runs; InitializeDialog indexes it directly, so the table must be
	/// built before any manager's Awake.
	/// </summary>
	static DialogLine[] dialogLines;
	public pulsador_mundo pulsador;

	public static DialogLine[] DialogLines
	{
		get { return dialogLines; }
	}

	int currentLineID = 0;
	/// <summary>
	/// Rebuilt by every InitializeDialog; GetDialog(int) indexes into it, so its indices refer to
	/// the latest rebuild.
	/// </summary>
	List<DialogLine> availableLines;
	/// <summary>
	/// Null when no line is unlocked; EnableView reads its animation ID, so EnableView should only
	/// be called after a line was chosen.
	/// </summary>
	DialogLine currentLine;
	selectLevelManager selectManager;
	/// <summary>
	/// A single Dialog reused for every line; only its Line changes.
	/// </summary>
	Dialog dialog;

	void Awake()
	{
		pulsador = GetComponent<pulsador_mundo>();

		availableLines = new List<DialogLine>();
		selectManager = manager3D.GetComponent<selectLevelManager>();
		dialog = new Dialog();
		dialog.Manager = this;
		dialog.Actor = Actor;
		dialog.NPCanimController = NPCanimController;

		//если последняя реплика перса просмотрена, то ставим состояние perfect
		if (GameManager.Instance.DialogLinesProgression [DialogLineIDs [DialogLineIDs.Length-1]]) {
			pulsador.AnimState (pulsador_mundo.pulsador_state.perfect);
		}


		InitializeDialog ();
	}

	public void Activate()
	{
		// A not_available planet neither rebuilds its dialog nor becomes selected.
		if (pulsador.actual_state != pulsador_mundo.pulsador_state.not_available) {
			InitializeDialog ();
			selectManager.SetDialogSelected (dialog);
		}
	}

	public Dialog GetDialog()
	{
		return dialog;
	}

	public Dialog GetDialog(int index){
		// Indices outside the current availableLines range throw; a valid index replaces the
		// shared dialog's line, so every holder of that Dialog sees the change.
		DialogLine diaLine = availableLines [index];
		if ( diaLine != null )
			dialog.Line = diaLine;
		return dialog;
	}

	void Reset()
	{
		availableLines = new List<DialogLine>();
		currentLine = null;
	}

	public void EnableView()
	{
		manager3D.EnableDialogView(DialogCamera.gameObject);
		NotificationIcon.SetActive(false);
		NPCanimController.SetTrigger(currentLine.BodyAnimationID);
		// Stops every coroutine running on this component once the view is open.
		StopAllCoroutines();
	}

	public void DisableView(){
		manager3D.DisableDialogView();
		// Rebuilding after the view closes picks the next line from the updated progression flags.
		InitializeDialog();
		selectManager.SetDialogSelected(dialog);
	}

	public void PlayCameraZoomOut()
	{
		DialogCamera.SetTrigger("Disable");
	}

	public void InitializeDialog()
	{
		// Clears the previous pick, so lines do not pile up across calls and no old currentLine
		// survives when nothing is unlocked.
		Reset();

		int lastLevel = GameManager.Instance.GetLastLevelUnlocked(GameManager.Instance.CurrentReign);
		for (int i = 0; i < DialogLineIDs.Length; i++){
			if (dialogLines[DialogLineIDs[i]].requiredLevel == 0){//для открытия диалога не требуется пройти уровень
				availableLines.Add(dialogLines[DialogLineIDs[i]]);
			}
			else if (GameManager.Instance.GetLevelScore(GameManager.Instance.CurrentReign, dialogLines[DialogLineIDs[i]].requiredLevel).Completed)
			{//если пройден нужный уровень
				availableLines.Add(dialogLines[DialogLineIDs[i]]);
			} else if (dialogLines[DialogLineIDs[i]].altRequiredLevel != -1) {//есть альтернативный уровень
				if (GameManager.Instance.GetLevelScore (GameManager.Instance.CurrentReign, dialogLines [DialogLineIDs [i]].altRequiredLevel).Completed){//если пройден альтернативный уровень
					availableLines.Add (dialogLines [DialogLineIDs [i]]);
				}
			}
		}


		//тут сейчас идет добавление только тех реплик, что уже открыты по мере прохождения уровней.
		//но данная реплика может быть уже пройдена

		for (int i = 0; i < availableLines.Count; i++)
		{
			// The first unseen line in DialogLineIDs order wins, so lines are offered in the order
			// listed, not by level number.
			if (!GameManager.Instance.DialogLinesProgression[availableLines[i].LineID])//нет инфы о том что реплика была отображена
			{
				currentLine = availableLines[i];//выводим её
				dialog.Line = currentLine;//новый диалог для этой реплики
				dialog.Line.shown = GameManager.Instance.DialogLinesProgression[dialog.Line.LineID];//была ли реплика отображена ранее
				if (pulsador.actual_state != pulsador_mundo.pulsador_state.not_available) {
					NotificationIcon.SetActive (true);
				}
				return;//иконка может включиться только если есть еще непросмотренные
			}
		}

		// Reached only when every unlocked line has been seen; a random one is shown again and the
		// icon stays off.
		if (currentLine == null && availableLines.Count > 0)//если нет невиданных реплик, но этот перс-планета доступен
		{
			// Perfect needs all of this manager's lines unlocked and the state already completed,
			// so it takes two calls from available: the first moves to completed, a later one to
			// perfect.
			if (availableLines.Count == DialogLineIDs.Length && pulsador.actual_state == pulsador_mundo.pulsador_state.completed) {
				//открыты все реплики перса - ставим состояние perfect
				pulsador.AnimState (pulsador_mundo.pulsador_state.perfect);
			} else if (pulsador.actual_state == pulsador_mundo.pulsador_state.available) {
				//перс-планета просто доступна - ставим состояние completed
				pulsador.AnimState (pulsador_mundo.pulsador_state.completed);
			}
			//берем реплику из _всех_ открытых
			int lineToShow = Random.Range(0, availableLines.Count);
			NotificationIcon.SetActive(false);
			// lineToShow comes from the integer Random.Range, whose upper bound is exclusive, so
			// it is always a valid index.
			currentLine = availableLines[lineToShow];
		}

		if (currentLine == null && availableLines.Count == 0)//если нет открытых реплик
		{
			NotificationIcon.SetActive(false);
		}

		// Null when nothing is unlocked, which leaves the dialog without a line.
		dialog.Line = currentLine;//текущая реплика
	}

	public static DialogLine[] InitializeLines()
	{
		// Builds the table only once per run; later calls return the same array, so changes such
		// as shown carry over across managers.
		if (dialogLines == null)
		{
			dialogLines = new DialogLine[TotalDialogLines];
			dialogLines[0] = new DialogLine();
			dialogLines[0].LineID = 0;
			dialogLines[0].Key = "DIALOG_LINE_1";//id в .csv со всем текстом
			dialogLines[0].requiredLevel = 0;//required для того, чтобы реплика была открыта НА ПОЛНОЙ КАРТЕ ПЕРВЫЙ РАЗ
			dialogLines[0].BodyAnimationID = "AnimID2";//жэст имя - юсед чтобы выбирать анимацию у аниматора
			dialogLines[0].shown = false;//посмотрено или нет эта реплика

			dialogLines[1] = new DialogLine();
			dialogLines[1].LineID = 1;
			dialogLines[1].Key = "DIALOG_LINE_2";
			dialogLines[1].requiredLevel = 2;
			dialogLines[1].BodyAnimationID = "AnimID2";
			dialogLines[1].shown = false;

			dialogLines[2] = new DialogLine();
			dialogLines[2].LineID = 2;
			dialogLines[2].Key = "DIALOG_LINE_3";
			dialogLines[2].requiredLevel = 5;
			dialogLines[2].BodyAnimationID = "AnimID2";
			dialogLines[2].shown = false;

			dialogLines[3] = new DialogLine();
			dialogLines[3].LineID = 3;
			dialogLines[3].Key = "DIALOG_LINE_4";
			dialogLines[3].requiredLevel = 4;
			dialogLines[3].BodyAnimationID = "AnimID2";
			dialogLines[3].shown = false;

			dialogLines[4] = new DialogLine();
			dialogLines[4].LineID = 4;
			dialogLines[4].Key = "DIALOG_LINE_5";
			dialogLines[4].requiredLevel = 7;
			// From here on, shown keeps its default false, and altRequiredLevel stays -1 unless it
			// is set.
			dialogLines[4].BodyAnimationID = "AnimID1";

			dialogLines[5] = new DialogLine();
			dialogLines[5].LineID = 5;
			dialogLines[5].Key = "DIALOG_LINE_6";
			dialogLines[5].requiredLevel = 8;
			dialogLines[5].BodyAnimationID = "AnimID2";

			dialogLines[6] = new DialogLine();
			dialogLines[6].LineID = 6;
			dialogLines[6].Key = "DIALOG_LINE_7";
			dialogLines[6].requiredLevel = 10;
			dialogLines[6].BodyAnimationID = "AnimID4";

			dialogLines[7] = new DialogLine();
			dialogLines[7].LineID = 7;
			dialogLines[7].Key = "DIALOG_LINE_8";
			dialogLines[7].requiredLevel = 11;
			dialogLines[7].BodyAnimationID = "AnimID2";

			dialogLines[8] = new DialogLine();
			dialogLines[8].LineID = 8;
			dialogLines[8].Key = "DIALOG_LINE_9";
			dialogLines[8].requiredLevel = 13;
			dialogLines[8].BodyAnimationID = "AnimID4";

			dialogLines[9] = new DialogLine();
			dialogLines[9].LineID = 9;
			dialogLines[9].Key = "DIALOG_LINE_10";
			dialogLines[9].requiredLevel = 0;
			dialogLines[9].BodyAnimationID = "AnimID2";

			dialogLines[10] = new DialogLine();
			dialogLines[10].LineID = 10;
			dialogLines[10].Key = "DIALOG_LINE_11";
			dialogLines[10].requiredLevel = 3;
			dialogLines[10].BodyAnimationID = "AnimID2";

			dialogLines[11] = new DialogLine();
			dialogLines[11].LineID = 11;
			dialogLines[11].Key = "DIALOG_LINE_12";
			dialogLines[11].requiredLevel = 6;
			dialogLines[11].BodyAnimationID = "AnimID2";

			dialogLines[12] = new DialogLine();
			dialogLines[12].LineID = 12;
			dialogLines[12].Key = "DIALOG_LINE_13";
			dialogLines[12].requiredLevel = 5;
			dialogLines[12].BodyAnimationID = "AnimID4";

			dialogLines[13] = new DialogLine();
			dialogLines[13].LineID = 13;
			dialogLines[13].Key = "DIALOG_LINE_14";
			dialogLines[13].requiredLevel = 4;
			dialogLines[13].BodyAnimationID = "AnimID2";

			dialogLines[14] = new DialogLine();
			dialogLines[14].LineID = 14;
			dialogLines[14].Key = "DIALOG_LINE_15";
			dialogLines[14].requiredLevel = 8;
			dialogLines[14].BodyAnimationID = "AnimID4";

			dialogLines[15] = new DialogLine();
			dialogLines[15].LineID = 15;
			dialogLines[15].Key = "DIALOG_LINE_16";
			dialogLines[15].requiredLevel = 9;
			dialogLines[15].BodyAnimationID = "AnimID2";

			dialogLines[16] = new DialogLine();
			dialogLines[16].LineID = 16;
			dialogLines[16].Key = "DIALOG_LINE_17";
			dialogLines[16].requiredLevel = 11;
			dialogLines[16].BodyAnimationID = "AnimID1";

			dialogLines[17] = new DialogLine();
			dialogLines[17].LineID = 17;
			dialogLines[17].Key = "DIALOG_LINE_18";
			dialogLines[17].requiredLevel = 13;
			dialogLines[17].BodyAnimationID = "AnimID2";

			dialogLines[18] = new DialogLine();
			dialogLines[18].LineID = 18;
			dialogLines[18].Key = "DIALOG_LINE_19";
			dialogLines[18].requiredLevel = 0;
			dialogLines[18].BodyAnimationID = "AnimID4";

			dialogLines[19] = new DialogLine();
			dialogLines[19].LineID = 19;
			dialogLines[19].Key = "DIALOG_LINE_20";
			dialogLines[19].requiredLevel = 3;
			dialogLines[19].BodyAnimationID = "AnimID2";

			dialogLines[20] = new DialogLine();
			dialogLines[20].LineID = 20;
			dialogLines[20].Key = "DIALOG_LINE_21";
			dialogLines[20].requiredLevel = 5;
			dialogLines[20].BodyAnimationID = "AnimID4";

			dialogLines[21] = new DialogLine();
			dialogLines[21].LineID = 21;
			dialogLines[21].Key = "DIALOG_LINE_22";
			dialogLines[21].requiredLevel = 4;
			dialogLines[21].altRequiredLevel = 9;//эта реплика доступна и после прохождения уровеня 9 тоже
			dialogLines[21].BodyAnimationID = "AnimID2";

			dialogLines[22] = new DialogLine();
			dialogLines[22].LineID = 22;
			dialogLines[22].Key = "DIALOG_LINE_23";
			dialogLines[22].requiredLevel = 10;
			dialogLines[22].BodyAnimationID = "AnimID1";

			dialogLines[23] = new DialogLine();
			dialogLines[23].LineID = 23;
			dialogLines[23].Key = "DIALOG_LINE_24";
			dialogLines[23].requiredLevel = 6;
			dialogLines[23].BodyAnimationID = "AnimID2";

			dialogLines[24] = new DialogLine();
			dialogLines[24].LineID = 24;
			dialogLines[24].Key = "DIALOG_LINE_25";
			dialogLines[24].requiredLevel = 6;
			dialogLines[24].altRequiredLevel = 11;
			dialogLines[24].BodyAnimationID = "AnimID2";

			dialogLines[25] = new DialogLine();
			dialogLines[25].LineID = 25;
			dialogLines[25].Key = "DIALOG_LINE_26";
			dialogLines[25].requiredLevel = 8;
			dialogLines[25].BodyAnimationID = "AnimID2";

			dialogLines[26] = new DialogLine();
			dialogLines[26].LineID = 26;
			dialogLines[26].Key = "DIALOG_LINE_27";
			dialogLines[26].requiredLevel = 13;
			// EnableView passes this name to SetTrigger, so the NPC animator needs a parameter
			// named Talk.
			dialogLines[26].BodyAnimationID = "Talk";

			dialogLines[27] = new DialogLine();
			dialogLines[27].LineID = 27;
			dialogLines[27].Key = "DIALOG_LINE_28";
			dialogLines[27].requiredLevel = 13;
			dialogLines[27].BodyAnimationID = "AnimID2";

			dialogLines[28] = new DialogLine();
			dialogLines[28].LineID = 28;
			dialogLines[28].Key = "DIALOG_LINE_29";
			dialogLines[28].requiredLevel = 13;
			dialogLines[28].BodyAnimationID = "AnimID2";

			dialogLines[29] = new DialogLine();
			dialogLines[29].LineID = 29;
			dialogLines[29].Key = "DIALOG_LINE_30";
			dialogLines[29].requiredLevel = 13;
			dialogLines[29].BodyAnimationID = "AnimID2";

			dialogLines[30] = new DialogLine();
			dialogLines[30].LineID = 30;
			dialogLines[30].Key = "DIALOG_LINE_31";
			dialogLines[30].requiredLevel = 13;
			dialogLines[30].BodyAnimationID = "AnimID2";

			dialogLines[31] = new DialogLine();
			dialogLines[31].LineID = 31;
			dialogLines[31].Key = "DIALOG_LINE_32";
			dialogLines[31].requiredLevel = 13;
			dialogLines[31].BodyAnimationID = "AnimID2";

			dialogLines[32] = new DialogLine();
			dialogLines[32].LineID = 32;
			dialogLines[32].Key = "DIALOG_LINE_33";
			dialogLines[32].requiredLevel = 13;
			dialogLines[32].BodyAnimationID = "AnimID2";
		}
		return dialogLines;
	}
}
