/*
 * Runs a turn-based touch battle between two characters, driven by a state machine that Update
 * steps through each frame. On each turn, GenerateTouch lights board pieces in the order given by
 * a randomly chosen Tramo. Touching raycasts taps and clicks, and TouchHitted adds the hit piece's
 * reward to the player's meter. The titan picks its difficulty from a weighted table indexed by
 * both meters, and may spawn a helper piece that ends its turn early when hit. The difficulty
 * buttons in drawGUI and TitanSelectTurn both fill the shared actual_* fields that GenerateTouch
 * reads. UpdateFunkometer raises two bars to show both meters, and the level ends once either
 * meter reaches total_funkometer_points.
 */
using UnityEngine;
using System;

public class TitanGameplayManager : MonoBehaviour {
	
	public GUISkin							Style;
	
	public Texture							FunkoMeterTexture;
	public Texture							FunkoIconTexture;
		
	public Transform 						Perseo;
	public Transform 						Titan;
	public Transform						Camara;
	public Transform 						Camara_titan;
	public Transform 						Camara_perseo;
	public Transform						Camara_perseo_select;
	public Transform						Barra_Maquina_Titan;
	public Transform						Barra_Maquina_Perseo;
	public FxEmitter						soundEmmiter;
	public GameObject						DanceParticles;
	public GameObject						TouchParticles;
	
	GameObject								touchRayo1;
	GameObject								touchRayo2;
	
	
	public Transform							BaseRayo1;
	public Transform 						BaseRayo2;
	   
	/// <summary>
	/// Button results from the latest drawGUI pass; each is true only during the GUI event in which
	/// that button was clicked.
	/// </summary>
	private bool							easy;
	private bool							normal;
	private bool							hard;
	
	/// <summary>
	/// Board pieces indexed by child name minus one, so the child named "1" lands at index 0; every
	/// child of Tablero must be named with an integer from 1 to childCount.
	/// </summary>
	private GameObject[]					lista_piezas;

	// EVALUA LAS VARIABLES ANTES DE JUGAR!
	public int TitanTouchEfficiency = 50;
	
	/// <summary>
	/// Player presets copy these values straight into actual_*, while the titan ignores the
	/// *_Reward values and uses the titan_*_points ranges instead.
	/// </summary>
	public float EASY_NumberOfTouches = 4.0f;
	public float EASY_TimeXTouch = 1.5f;
	public int EASY_Reward = 5;
	public int EASY_Penalty = -4;
	public float EASY_AnimationDuration = 4.0f;
	public float EASY_TimeEntrePiezas = 1.0f;
	public float EASY_InternalSize = 1.0f;
	public float EASY_ExternalSize = 2.5f;
	public float EASY_TitanEfficiencyMultiplier = 1.5f;
	
	public float NORMAL_NumberOfTouches = 6.0f;
	public float NORMAL_TimeXTouch = 1.0f;
	public int NORMAL_Reward = 8;
	public int NORMAL_Penalty = -8;
	public float NORMAL_AnimationDuration = 6.0f;
	public float NORMAL_TimeEntrePiezas = 1.0f;
	public float NORMAL_InternalSize = 1.0f;
	public float NORMAL_ExternalSize = 2.5f;
	public float NORMAL_TitanEfficiencyMultiplier = 1.0f;
	
	public float DIFICULT_NumberOfTouches = 8.0f;
	public float DIFICULT_TimeXTouch = 0.5f;
	public int DIFICULT_Reward = 10;
	public int DIFICULT_Penalty = -12;
	public float DIFICULT_AnimationDuration = 8.0f;
	public float DIFICULT_TimeEntrePiezas = 1.0f;
	public float DIFICULT_InternalSize = 1.0f;
	public float DIFICULT_ExternalSize = 2.5f;
	public float DIFICULT_TitanEfficiencyMultiplier = 0.5f;
	
	/// <summary>
	/// Duration and sizes passed to the helper piece when GenerateHelp activates it.
	/// </summary>
	public float HELP_TimeXTouch = 0.5f;
	public float HELP_InternalSize = 1.0f;
	public float HELP_ExternalSize = 2.5f;
	public float HELP_FisrtIntervalPercentage;
	public float HELP_FisrtIntervalTo = 0.25f;
	public float HELP_SecondIntervalTo = 0.5f;
	public float HELP_SecondIntervalPercentage = 0.35f;
	public float HELP_ThirdIntervalTo = 0.75f;
	public float HELP_ThirdIntervalPercentage = 0.5f;
	public float HELP_FourthIntervalPercentage = 0.9f;
	
	/// <summary>
	/// Starts true and turns false for good as soon as EASY or NORMAL is pressed once.
	/// </summary>
	private bool using_just_hard_moves = true;
		
	// VARIABLES PARA ACTUALIZAR EL GAMEPLAY
	private float actual_NumberOfTouches;
	private float actual_TimeXTouch;
	private float actual_Reward;
	private int actual_Penalty;
	private float actual_AnimationDuration;
	private float actual_TimeEntrePiezas;
	private float actual_InternalSize;
	private float actual_ExternalSize;
	
	/// <summary>
	/// currentPoints starts at half of this, 100.
	/// </summary>
	private int totalBarPoints = 200;
	/// <summary>
	/// Index into the current tramo's piece list of the next piece to activate; each difficulty
	/// selection resets it to 0.
	/// </summary>
	private int touching_actual_vector_position = -1;
	
	public int titan_touch_efficency = 100;
		
	// EXPLICACION DE LOS TRAMOS
	public Tramo[] Lista_tramos = new Tramo[1];

	// VARIABLES PARA EL GAMEPLAY
	private float actual_TitanEfficiencyMultiplier;
		
	// VARIABLES PARA EL FUNKOMETRO
	public float total_funkometer_points = 100.0f;
	
	private Titan_Gameplay_State currentGameplayState;
	
	private Rect funkoMeterArea;
	private Rect funkoIconArea;
	
    public  int currentPoints;
	
	private bool showGUI;
	/// <summary>
	/// Filled by Physics.Raycast in Touching and read by TouchHitted, so TouchHitted is only
	/// meaningful right after a successful raycast.
	/// </summary>
	private RaycastHit hit;
	
	/// <summary>
	/// Seconds until the next piece is activated; at 0 the next piece appears on the same frame.
	/// </summary>
	private float touching_remaining_time_for_next;
	/// <summary>
	/// Index into Lista_tramos of the tramo being played.
	/// </summary>
	private int touching_actual_secuence;
	private bool titan_touch_detected;
		
	private int total_tramos;
	
	/// <summary>
	/// Help flow: hay_help is rolled at the start of a titan turn, help_ready marks a scheduled
	/// delay, and helpMostrada marks that the helper was placed this turn.
	/// </summary>
	private bool helpMostrada;
	
	private float time_to_help;
	
	private bool help_ready;
	
	/// <summary>
	/// Titan meter fraction, used as the chance that a helper appears.
	/// </summary>
	private float help_actual_percentage;
	
	private bool hay_help;
	
	/// <summary>
	/// Nominal turn length, touches times gap; NORMAL gives 6 × 1.0 = 6 seconds.
	/// </summary>
	private float actual_time_x_secuence;
	
	private Animator anim_perseo;
	private Animator anim_titan;
	
	/// <summary>
	/// Counts down from actual_time_x_secuence in GenerateHelp to time the help window.
	/// </summary>
	private float actual_time;

	/// <summary>
	/// Points at 75% of each collider's height above the character's position.
	/// </summary>
	private Vector3 pos_look_perseo;
	private Vector3 pos_look_titan;
	
	LevelManager lvl;
	
	/// <summary>
	/// PrepareEnd grants the no-miss mission only when total_missed_totuches is 0; it is reset when
	/// a level starts from Intro.
	/// </summary>
	public int total_good_totuches;
	public int total_missed_totuches;
	
	/// <summary>
	/// Set when the helper piece is hit.
	/// </summary>
	public bool break_secuence;
	
	public float perseus_funkometer_points;
	public float titan_funkometer_points;
	
	public Texture		texture_easy;
	public Texture		texture_normal;
	public Texture		texture_hard;
	
	/// <summary>
	/// Bar base positions after Start lowers each bar; UpdateFunkometer offsets from these.
	/// </summary>
	Vector3				original_placa_perseo_position;
	
	Vector3				original_placa_titan_position;
	
	public Transform	Tablero;
	
	/// <summary>
	/// Thirteen rows of easy, medium and hard weights in percent, each row summing to 100;
	/// TitanSelectTurn picks a row from both meters.
	/// </summary>
	public float[,]	selection_titan_percetages = new float[13,3];
	
	// titan min and max using easy
	float titan_easy_points_min;
	float titan_easy_points_max;
	
	float titan_medium_points_min;
	float titan_medium_points_max;
	
	float titan_hard_points_min;
	float titan_hard_points_max;
	
	/// <summary>
	/// Moved onto a board piece and activated as the helper touch.
	/// </summary>
	public Transform		help;
	
	// Use this for initialization
	void Start () {
		
		// Meter rect is 80% of the texture width, centered horizontally at the top; the icon is
		// centered inside it.
		funkoMeterArea = new Rect((Screen.width - FunkoMeterTexture.width * 0.8f) / 2, 0.0f, FunkoMeterTexture.width * 0.8f, 130.0f);
        funkoIconArea = new Rect(funkoMeterArea.x + funkoMeterArea.width/2 - FunkoIconTexture.width * 0.8f/2, 20.0f, FunkoIconTexture.width * 0.8f, FunkoIconTexture.height * 0.8f);
		
        showGUI = false;
	    // Starts at the midpoint of totalBarPoints, 100.
	    currentPoints = totalBarPoints/2;
		
		hit = new RaycastHit();
		
		// Counts the tramos; TitanSelectTurn and drawGUI draw tramo indices from 0 to total_tramos
		// - 1.
		total_tramos = 0;
		foreach (Tramo tramo_t in Lista_tramos)
		{
			total_tramos++;
		}
		
		total_good_totuches = 0;
		total_missed_totuches = 0;
		break_secuence = false;
		
		anim_perseo = Perseo.GetComponentInChildren<Animator>();
		anim_titan = Titan.GetComponent<Animator>();
		
		lista_piezas = new GameObject[Tablero.childCount];
		foreach (Transform child in  Tablero)
		{
			// Throws if a child name is not an integer, and goes out of range if it is not between
			// 1 and childCount.
			lista_piezas[int.Parse(child.name)- 1] = child.gameObject;
		}
		
		pos_look_perseo = Perseo.transform.position + Perseo.collider.bounds.size.y*Vector3.up*0.75f;
		pos_look_titan = Titan.transform.position + Titan.collider.bounds.size.y*Vector3.up*0.75f;
		
		GameManager.Instance.LevelManager.CurrentLevelType = GameManager.LevelType.TitanBattle;
		// Hides the cameras that are not being used
		soundEmmiter = base.GetComponent("FxEmitter") as FxEmitter;
		
		// Only Camara renders; the other cameras act as pose markers whose position and rotation
		// Update copies onto Camara.
		Camara_titan.camera.enabled = false;
		Camara_perseo.camera.enabled = false;
		Camara_perseo_select.camera.enabled = false;
		
		// Busca las barras
		lvl = FindObjectOfType(typeof(LevelManager)) as LevelManager;
		
		// Lowers the bar by half its collider height and saves that as the base. With height 4 at
		// y = 10, the base is 8 and a full meter raises the bar to 12.
		Vector3 pos = Barra_Maquina_Titan.transform.position;
		float pos_x = pos.x;
		float pos_y = Barra_Maquina_Titan.transform.position.y - Barra_Maquina_Titan.collider.bounds.size.y/2;
		float pos_z = Barra_Maquina_Titan.transform.position.z;
		
		Barra_Maquina_Titan.transform.position = new Vector3(pos_x, pos_y, pos_z);
		original_placa_titan_position = Barra_Maquina_Titan.transform.position;
		
		// PERSEO
		pos = Barra_Maquina_Perseo.transform.position;
		pos_x = pos.x;
		pos_y = Barra_Maquina_Perseo.transform.position.y - Barra_Maquina_Perseo.collider.bounds.size.y/2;
		pos_z = Barra_Maquina_Perseo.transform.position.z;
		
		Barra_Maquina_Perseo.transform.position = new Vector3(pos_x, pos_y, pos_z);
		original_placa_perseo_position = Barra_Maquina_Perseo.transform.position;
		
		// Must run after both base positions are saved; with both meters at 0 the bars sit at
		// their bases.
		UpdateFunkometer();
		// INITIALIZE IA VARIABLES AND CONSTANTS
		selection_titan_percetages[0,0] = 30f;
		selection_titan_percetages[0,1] = 40f;
		selection_titan_percetages[0,2] = 30f;
		
		selection_titan_percetages[1,0] = 50f;
		selection_titan_percetages[1,1] = 40f;
		selection_titan_percetages[1,2] = 10f;
		
		selection_titan_percetages[2,0] = 70f;
		selection_titan_percetages[2,1] = 25f;
		selection_titan_percetages[2,2] = 5f;
		
		selection_titan_percetages[3,0] = 85f;
		selection_titan_percetages[3,1] = 15f;
		selection_titan_percetages[3,2] = 0f;
		
		selection_titan_percetages[4,0] = 10f;
		selection_titan_percetages[4,1] = 40f;
		selection_titan_percetages[4,2] = 50f;
		
		selection_titan_percetages[5,0] = 20f;
		selection_titan_percetages[5,1] = 50f;
		selection_titan_percetages[5,2] = 30f;
		
		selection_titan_percetages[6,0] = 60f;
		selection_titan_percetages[6,1] = 40f;
		selection_titan_percetages[6,2] = 0f;
		
		selection_titan_percetages[7,0] = 10f;
		selection_titan_percetages[7,1] = 10f;
		selection_titan_percetages[7,2] = 80f;
		
		selection_titan_percetages[8,0] = 10f;
		selection_titan_percetages[8,1] = 30f;
		selection_titan_percetages[8,2] = 60f;
		
		selection_titan_percetages[9,0] = 20f;
		selection_titan_percetages[9,1] = 60f;
		selection_titan_percetages[9,2] = 20f;
		
		selection_titan_percetages[10,0] = 0f;
		selection_titan_percetages[10,1] = 20f;
		selection_titan_percetages[10,2] = 80f;
		
		selection_titan_percetages[11,0] = 0f;
		selection_titan_percetages[11,1] = 30f;
		selection_titan_percetages[11,2] = 70f;
		
		selection_titan_percetages[12,0] = 30f;
		selection_titan_percetages[12,1] = 40f;
		selection_titan_percetages[12,2] = 30f;
		
		// Harder titan picks give a larger total reward range.
		titan_easy_points_min = 10f;
		titan_easy_points_max = 15f;
		titan_medium_points_min = 15f;
		titan_medium_points_max = 20f;
		titan_hard_points_min = 20f;
		titan_hard_points_max = 25f;
	}
	
	/// <summary>
	/// Raises each bar by its collider height times its meter fraction. With 50 of 100 points and
	/// height 4, the bar sits 2 units above its base; there is no clamp, so points above the total
	/// push it higher.
	/// </summary>
	void UpdateFunkometer()
	{
		Barra_Maquina_Perseo.transform.position = new Vector3(original_placa_perseo_position.x, original_placa_perseo_position.y + Barra_Maquina_Perseo.collider.bounds.size.y*perseus_funkometer_points/total_funkometer_points, original_placa_perseo_position.z);
		Barra_Maquina_Titan.transform.position = new Vector3(original_placa_titan_position.x, original_placa_titan_position.y + Barra_Maquina_Titan.collider.bounds.size.y*titan_funkometer_points/total_funkometer_points, original_placa_titan_position.z);		
	}
	
	// Update is called once per frame
	void Update () {
		
		// While paused, only the GUI is hidden and no state advances.
		if(GameManager.Instance.IsGamePaused == false)
		{
			switch(currentGameplayState)
			{
				// Leaves Intro on the first unpaused frame, so the titan plays the first turn.
				case Titan_Gameplay_State.Intro: 
					currentGameplayState = Titan_Gameplay_State.Titan_Select_Attack;
	
					Camara.transform.position = Vector3.zero;
					Camara.transform.rotation = Quaternion.identity;	
					UpdateFunkometer();
	
					showGUI = true;
					GameManager.Instance.AudioManager.PlayFX(soundEmmiter, "TitanMusic");
				break;
				// Waits here until a drawGUI button moves the state to Play.
				case Titan_Gameplay_State.Select_Attack:
					Camara.transform.position = Camara_perseo_select.position;
					Camara.transform.rotation = Camara_perseo_select.rotation;
					UpdateFunkometer();
					showGUI = true;
				break;
				// Lasts one frame: picks the titan's difficulty, rolls for help, and hands over to
				// Titan_turn.
				case Titan_Gameplay_State.Titan_Select_Attack:
					DanceParticles.SetActive(false);
					
					Camara.transform.position = Camara_titan.position;
					Camara.transform.rotation = Camara_titan.rotation;
					
					showGUI = true;
					
					UpdateFunkometer();
					TitanSelectTurn();
					Start_Titan_Turn();
					
					currentGameplayState = Titan_Gameplay_State.Titan_turn;
				
					// Allows one helper per titan turn.
					helpMostrada = false;
				
				break;
				case Titan_Gameplay_State.Play:
				
					DanceParticles.SetActive(true);
			
					showGUI = true;
				
					Camara.transform.position = Camara_perseo.position;
					Camara.transform.rotation = Camara_perseo.rotation;
				
					// Checked before the frame's touches, so the end state is set as soon as a
					// meter is full.
					CheckIfWinOrLoose();
					UpdateFunkometer();
				
					GenerateTouch();
					Touching();
				
				break;
				case Titan_Gameplay_State.Titan_turn:
					showGUI = true;
				
					Camara.transform.position = Camara_titan.position;
					Camara.transform.rotation = Camara_titan.rotation;
				
					CheckIfWinOrLoose();
					UpdateFunkometer();
				
					GenerateTouch();
					// Runs between generating and reading touches so the helper can be placed and
					// hit in the same turn.
					GenerateHelp();
					Touching();
				break;
				case Titan_Gameplay_State.PrepareEnd:
					showGUI = true;
					// The level is completed, and the no-miss mission granted, only when the
					// player, not the titan, filled the meter.
					if(perseus_funkometer_points >= total_funkometer_points)
					{
						lvl.Score.Completed = true;
						Debug.Log("MISSED: " + total_missed_totuches);
						if(total_missed_totuches == 0)
						{
							MissionsManager.Instance.Setter_Funk_a_Titan_without_a_single_fail();
						}
					}
					
					Camara.transform.position = Vector3.zero;
					Camara.transform.rotation = Quaternion.identity;	
					
					lvl.PrepareEndLevel();
				
					// PrepareEnd runs once; End does nothing further.
					currentGameplayState = Titan_Gameplay_State.End;
				break;
				
				case Titan_Gameplay_State.End:
				break;
				
			}
		}
		else
		{
			showGUI = false;
		}
	}
	
	//COMPRUEBA SI TE HAS PASADO EL FUNKOMETRO EN CUYO CASO HARAS EL END
	void CheckIfWinOrLoose()
	{
		// Both outcomes lead to PrepareEnd, which decides the winner.
		if(perseus_funkometer_points >= total_funkometer_points)
		{
			currentGameplayState = Titan_Gameplay_State.PrepareEnd;
		}
		else if(titan_funkometer_points >= total_funkometer_points)
		{
			currentGameplayState = Titan_Gameplay_State.PrepareEnd;
		}
	}
	
	void Start_Titan_Turn()
	{
		// The help chance equals the titan's meter fraction; at 40 of 100 there is a 40% chance. A
		// true left over from a turn where no help was scheduled stays true.
		help_actual_percentage = titan_funkometer_points/total_funkometer_points;
		Debug.Log("HELP PERCENTAGE APEAR: " + help_actual_percentage);
		float value = UnityEngine.Random.Range(0.0f, 1.0f);
		if(value < help_actual_percentage)
		{
			hay_help = true;
		}
		
	}
	
	void GenerateHelp()
	{
		// Counts the remaining turn time down every titan frame, whether or not help is pending.
		actual_time = actual_time - Time.deltaTime;
		if(hay_help == true && help_ready == false && helpMostrada == false)
		{
			// Help is scheduled only while remaining time is strictly between 25% and 75% of the
			// turn. For a 6 second turn this means 1.5 to 4.5 seconds elapsed, and the delay is
			// the elapsed time scaled by a random 0 to 1.
			if(actual_time < actual_time_x_secuence*0.75f)
 			{
				if(actual_time > actual_time_x_secuence*0.25f)
				{
					time_to_help = (actual_time_x_secuence - actual_time)*UnityEngine.Random.Range(0.0f, 1.0f);
					help_ready = true;
					hay_help = false;
				}
			}
		}
		else
		{
			if(help_ready == true)
			{
				time_to_help -= Time.deltaTime;
				bool encontrado = false;
				// Keeps drawing random pieces until one belongs to the current tramo, moving and
				// activating the helper on each pass, so the helper ends on a tramo piece. The
				// loop exits only when such a piece is found, so the tramo must list at least one
				// number between 1 and lista_piezas.Length.
				while((time_to_help <= 0) && (encontrado == false))
				{
					int piece_index = UnityEngine.Random.Range(0, lista_piezas.Length);
					for(int i=0;i<Lista_tramos[touching_actual_secuence].lista_piezas.Length;i++)
					{
						if(piece_index == Lista_tramos[touching_actual_secuence].lista_piezas[i] - 1)
						{
							encontrado = true;
						}
					}
					TitanTouch help_touch = help.GetComponent("TitanTouch") as TitanTouch;
					help.position = lista_piezas[piece_index].transform.position;
					help_touch.Activate(HELP_TimeXTouch, 0, 0, HELP_InternalSize,HELP_ExternalSize);
					helpMostrada = true;
					time_to_help = 0;
					help_ready = false;
				}
			}
		}
	}
	
	void GenerateTouch()
	{
		touching_remaining_time_for_next = touching_remaining_time_for_next - Time.deltaTime;
		if(touching_remaining_time_for_next <= 0)
		{
			// The turn places the smaller of the tramo's length and actual_NumberOfTouches pieces.
			if(touching_actual_vector_position < Lista_tramos[touching_actual_secuence].lista_piezas.Length && touching_actual_vector_position < actual_NumberOfTouches)
			{
				// Piece numbers are 1-based, hence the -1 when indexing lista_piezas.
				int piece_number = Lista_tramos[touching_actual_secuence].lista_piezas[touching_actual_vector_position];
				TitanTouch titan_touch = lista_piezas[piece_number-1].GetComponent("TitanTouch") as TitanTouch; 
				
				
				if(currentGameplayState == Titan_Gameplay_State.Titan_turn)
				{
					titan_touch.titan_turn = true;
				}
				else
				{
					titan_touch.titan_turn = false;
				}
				
				titan_touch.Activate(actual_TimeXTouch, actual_Reward, actual_Penalty, actual_InternalSize,actual_ExternalSize);
								
				if(currentGameplayState == Titan_Gameplay_State.Titan_turn)
				{
					// Titan touches vanish at a random 20% to 90% of their lifetime; with
					// TimeXTouch 1.0 that is 0.2 to 0.9 seconds.
					float randomDestroyTime = UnityEngine.Random.Range(titan_touch.TimeXTouch*0.2f,titan_touch.TimeXTouch*0.9f);
					titan_touch.DeactivateAt(randomDestroyTime);
				}
				touching_remaining_time_for_next = actual_TimeEntrePiezas;
				
				// After the last piece the wait is the larger of the gap and TimeXTouch, so the
				// turn does not end before that touch runs out. HARD keeps 1.0, since 0.5 is
				// smaller.
				if(touching_actual_vector_position == Lista_tramos[touching_actual_secuence].lista_piezas.Length - 1 || touching_actual_vector_position == actual_NumberOfTouches - 1)
				{
					 touching_remaining_time_for_next = actual_TimeXTouch < touching_remaining_time_for_next ? touching_remaining_time_for_next : actual_TimeXTouch;
				}
				
				touching_actual_vector_position++;
			}
			else
			{
				// When the sequence is done, the turn passes to the other side, the music swaps,
				// and the finished side's difficulty animation flags are cleared.
				if(currentGameplayState == Titan_Gameplay_State.Titan_turn)
				{
					GameManager.Instance.AudioManager.StopFX(soundEmmiter, "TitanMusic", true);
					GameManager.Instance.AudioManager.PlayFX(soundEmmiter, "PerseoMusic");
					anim_titan.SetBool("easySelected", false);
					anim_titan.SetBool("mediumSelected", false);
					anim_titan.SetBool("hardSelected", false);
					currentGameplayState = Titan_Gameplay_State.Select_Attack;
				}
				else
				{
					anim_perseo.SetBool("easySelected", false);
					anim_perseo.SetBool("mediumSelected", false);
					anim_perseo.SetBool("hardSelected", false);
					currentGameplayState = Titan_Gameplay_State.Titan_Select_Attack;
					GameManager.Instance.AudioManager.StopFX(soundEmmiter, "PerseoMusic", true);
					GameManager.Instance.AudioManager.PlayFX(soundEmmiter, "TitanMusic");
				}
				// Lets the first piece of the next turn appear as soon as a difficulty sets the
				// position back to 0.
				touching_remaining_time_for_next = 0;
			}
		}
	}
	
	void Touching()
	{
		// Every active touch is raycast on every frame, not only when it begins, while the mouse
		// counts only on the press frame.
		if (Input.touchCount > 0) 
		{
			foreach(Touch touch in Input.touches)
			{
				// Each successful raycast overwrites hit before TouchHitted reads it.
				Ray ray = Camera.main.ScreenPointToRay(touch.position);
				if (Physics.Raycast(ray, out hit)) 
				{
					TouchHitted();
				}
			}
		} 
		else if(Input.GetMouseButtonDown(0))
		{
			Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
			if (Physics.Raycast(ray, out hit)) 
			{
				TouchHitted();
			}
		}		
	}
	
	void TouchHitted()
	{
		// The TitanTouch lives on the parent of the hit collider, so any collider a ray can reach
		// needs a parent.
		TitanTouch titan_touch = hit.collider.gameObject.transform.parent.GetComponent("TitanTouch") as TitanTouch; 
		if(titan_touch != null)
		{
			// Hitting the helper ends the titan's turn at once, switches the music, returns to
			// Select_Attack, and deactivates every board piece.
			if(titan_touch.Helper == true)
			{
				GameManager.Instance.AudioManager.StopFX(soundEmmiter, "TitanMusic", true);
				GameManager.Instance.AudioManager.PlayFX(soundEmmiter, "Scratch");
				GameManager.Instance.AudioManager.PlayFX(soundEmmiter, "PerseoMusic");
				GameManager.Instance.AudioManager.PlayFX(soundEmmiter, "PerseoCoros");
				
				currentGameplayState = Titan_Gameplay_State.Select_Attack;
				titan_touch.Whilhem();
				anim_titan.SetBool("easySelected", false);
				anim_titan.SetBool("mediumSelected", false);
				anim_titan.SetBool("hardSelected", false);
				
				foreach(Transform child in Tablero)
				{
					TitanTouch child_titan_touch = child.GetComponent("TitanTouch") as TitanTouch;
					child_titan_touch.Deactivate();
				
				}
				
				titan_touch.Deactivate();
				break_secuence = true;
				
			}
			else if (currentGameplayState == Titan_Gameplay_State.Play)
			{
				perseus_funkometer_points = perseus_funkometer_points + titan_touch.Reward;
				
				// Spawns particles at both bases; the stored references are overwritten on each
				// hit.
				touchRayo1 = Instantiate(TouchParticles, BaseRayo1.position, BaseRayo1.rotation) as GameObject;
            	touchRayo2 = Instantiate(TouchParticles, BaseRayo2.position, BaseRayo2.rotation) as GameObject;
	
				titan_touch.ParticlesOn();
				titan_touch.Deactivate();
				
				total_good_totuches++;
			}
		}
	
	}
	
	void TitanSelectTurn()
	{
		// The case number is 1 to 4 when the player has 0, then 5 to 7, 8 to 10 and 11 to 13 for
		// each higher player band, split by the titan's band. A value of exactly 0.33 or 0.66
		// falls in the lower band, and a fraction above 1 leaves result at 1.
		float perseroPerc = perseus_funkometer_points/total_funkometer_points;
		float titanPerc = titan_funkometer_points/total_funkometer_points;
		
		int result = 1;
		
		// PERSEO 0 
		if(perseroPerc == 0)
		{
			//TITAN 0
			if(titanPerc == 0)
			{
				result = 1;
			}
			// TITAN OVER 0
			else if (titanPerc <= 0.33f) // 0 - 33 %
			{
				result = 2;
			}
			else if (titanPerc <= 0.66f) // 33 - 66 %
			{
				result = 3;
			}
			else if (titanPerc <= 1f) // 66 - 100 %
			{
				result = 4;
			}
		}
		// PERSEO OVER 0
		else if (perseroPerc <= 0.33f) // 0 - 33 %
		{
			if(titanPerc <= 0.33f) // 0 - 33 %
			{
				result = 5;
			}
			else if (titanPerc <= 0.66f) // 33 - 66 %
			{
				result = 6;
			}
			else if (titanPerc <= 1f) // 66 - 100 %
			{
				result = 7;
			}
		}
		else if (perseroPerc <= 0.66f) // 33 - 66 %
		{
			if(titanPerc <= 0.33f) // 0 - 33 %
			{
				result = 8;
			}
			else if (titanPerc <= 0.66f) // 33 - 66 %
			{
				result = 9;
			}
			else if (titanPerc <= 1f) // 66 - 100 %
			{
				result = 10;
			}
		}
		else if (perseroPerc <= 1f) // 66 - 100 %
		{
			if(titanPerc <= 0.33f) // 0 - 33 %
			{
				result = 11;
			}
			else if (titanPerc <= 0.66f) // 33 - 66 %
			{
				result = 12;
			}
			else if (titanPerc <= 1f) // 66 - 100 %
			{
				result = 13;
			}
		}
		
		// Clears the player's difficulty flags before the titan acts.
		anim_perseo.SetBool("easySelected", false);
		anim_perseo.SetBool("mediumSelected", false);
		anim_perseo.SetBool("hardSelected", false);
		
		float p_easy = selection_titan_percetages[result-1,0];
		float p_medium = selection_titan_percetages[result-1,1];
		float p_hard = selection_titan_percetages[result-1,2];
		
		// Draws 0 to 99 against cumulative weights. For case 8 (player 0.5, titan 0.2), row 7 is
		// 10/10/80, so 0 to 10 gives easy, 11 to 20 medium, and 21 to 99 hard. Every row sums to
		// 100, so one branch always runs.
		int random_value = UnityEngine.Random.Range(0, 100);
		if (random_value <= p_easy)
		{
			anim_titan.SetBool("easySelected", true);
			
			Debug.Log("CASE: " + result + " -> E: " + p_easy + ", M: " + p_medium + ", H:" + p_hard + " ---> TITAN: EASY");
			actual_NumberOfTouches = EASY_NumberOfTouches;
			actual_TimeXTouch = EASY_TimeXTouch;
			// Splits a random total across the touches; easy gives 10 to 15 over 4 touches, or 2.5
			// to 3.75 per touch.
			actual_Reward = (UnityEngine.Random.Range(titan_easy_points_min, titan_easy_points_max)) / actual_NumberOfTouches;
			actual_Penalty = EASY_Penalty;
			actual_AnimationDuration = EASY_AnimationDuration;
			actual_TimeEntrePiezas = EASY_TimeEntrePiezas;
			actual_InternalSize = EASY_InternalSize;
			actual_ExternalSize = EASY_ExternalSize;
			actual_TitanEfficiencyMultiplier = EASY_TitanEfficiencyMultiplier;

			touching_actual_secuence = UnityEngine.Random.Range(0,total_tramos);
			touching_actual_vector_position = 0;
		}
		else if (random_value <= p_easy + p_medium)
		{
			anim_titan.SetBool("mediumSelected", true);
			Debug.Log("CASE: " + result + " -> E: " + p_easy + ", M: " + p_medium + ", H:" + p_hard + " ---> TITAN: NORMAL");
			actual_NumberOfTouches = NORMAL_NumberOfTouches;
			actual_TimeXTouch = NORMAL_TimeXTouch;
			actual_Reward = (UnityEngine.Random.Range(titan_medium_points_min, titan_medium_points_max))/actual_NumberOfTouches;
			actual_Penalty = NORMAL_Penalty;
			actual_AnimationDuration = NORMAL_AnimationDuration;
			actual_TimeEntrePiezas = NORMAL_TimeEntrePiezas;
			actual_InternalSize = NORMAL_InternalSize;
			actual_ExternalSize = NORMAL_ExternalSize;
			actual_TitanEfficiencyMultiplier = NORMAL_TitanEfficiencyMultiplier;
			touching_actual_secuence = UnityEngine.Random.Range(0,total_tramos);
			touching_actual_vector_position = 0;
		}
		else if (random_value <= p_easy + p_medium + p_hard)
		{
			anim_titan.SetBool("hardSelected", true);
			Debug.Log("CASE: " + result + " -> E: " + p_easy + ", M: " + p_medium + ", H:" + p_hard + " ---> TITAN: HARD");
			actual_NumberOfTouches = DIFICULT_NumberOfTouches;
			actual_TimeXTouch = DIFICULT_TimeXTouch;
			actual_Reward = (UnityEngine.Random.Range(titan_hard_points_min, titan_hard_points_max))/actual_NumberOfTouches;
			actual_Penalty = DIFICULT_Penalty;
			actual_AnimationDuration = DIFICULT_AnimationDuration;
			actual_TimeEntrePiezas = DIFICULT_TimeEntrePiezas;
			actual_InternalSize = DIFICULT_InternalSize;
			actual_ExternalSize = DIFICULT_ExternalSize;
			actual_TitanEfficiencyMultiplier = DIFICULT_TitanEfficiencyMultiplier;
			touching_actual_secuence = UnityEngine.Random.Range(0,total_tramos);
			touching_actual_vector_position = 0;
		}
			
		// Sets the turn length used by GenerateHelp's window.
		actual_time_x_secuence = actual_NumberOfTouches*actual_TimeEntrePiezas;
		actual_time = actual_time_x_secuence;
	}
	
	/// <summary>
	/// Unity may call this several times per frame for layout and repaint events.
	/// </summary>
	void OnGUI()
	{
		drawGUI();
	}
	
	// Draws the gameGUI
    public void drawGUI()
	{
		// It only draws buttons while choosing a difficulty.
		if(showGUI != false)
		{
			// Buttons appear only while the player is choosing a difficulty.
			if(currentGameplayState == Titan_Gameplay_State.Select_Attack || currentGameplayState == Titan_Gameplay_State.Intro)
			{
				// draw the GUI buttons and select the level difficulty
            	 GUILayout.BeginArea(new Rect(Screen.width * 3/6, Screen.height * 0.25f, 400, 400));
                 GUILayout.BeginVertical();
				
				easy = GUILayout.Button("EASY", Style.GetStyle("Titans"));
            	normal = GUILayout.Button("NORMAL", Style.GetStyle("Titans"));
            	hard = GUILayout.Button("HARD", Style.GetStyle("Titans"));
				
				// Stays true only while every choice so far has been HARD.
				using_just_hard_moves = using_just_hard_moves && (normal == false) && (easy == false);
				
				if (easy) 
				{
					anim_perseo.SetBool("easySelected", true);
					actual_NumberOfTouches = EASY_NumberOfTouches;
					actual_TimeXTouch = EASY_TimeXTouch;
					// The player earns the fixed per-touch preset reward, unlike the titan's
					// randomized split.
					actual_Reward = EASY_Reward;
					actual_Penalty = EASY_Penalty;
					actual_AnimationDuration = EASY_AnimationDuration;
					actual_TimeEntrePiezas = EASY_TimeEntrePiezas;
					actual_InternalSize = EASY_InternalSize;
					actual_ExternalSize = EASY_ExternalSize;
					actual_TitanEfficiencyMultiplier = EASY_TitanEfficiencyMultiplier;
					
					touching_actual_secuence = UnityEngine.Random.Range(0,total_tramos);
					touching_actual_vector_position = 0;
					
					// The level start and miss reset happen only when choosing from Intro.
					if(currentGameplayState == Titan_Gameplay_State.Intro)
					{
						lvl.PrepareStartLevel();
						total_missed_totuches = 0;
					}
					
					currentGameplayState = Titan_Gameplay_State.Play;
					// Sets the turn length, as TitanSelectTurn does for the titan.
					actual_time_x_secuence = actual_NumberOfTouches*actual_TimeEntrePiezas;
					actual_time = actual_time_x_secuence;
				}
				if (normal) 
				{
					anim_perseo.SetBool("mediumSelected", true);
					actual_NumberOfTouches = NORMAL_NumberOfTouches;
					actual_TimeXTouch = NORMAL_TimeXTouch;
					actual_Reward = NORMAL_Reward;
					actual_Penalty = NORMAL_Penalty;
					actual_AnimationDuration = NORMAL_AnimationDuration;
					actual_TimeEntrePiezas = NORMAL_TimeEntrePiezas;
					actual_InternalSize = NORMAL_InternalSize;
					actual_ExternalSize = NORMAL_ExternalSize;
					actual_TitanEfficiencyMultiplier = NORMAL_TitanEfficiencyMultiplier;
					touching_actual_secuence = UnityEngine.Random.Range(0,total_tramos);
					touching_actual_vector_position = 0;
					
					if(currentGameplayState == Titan_Gameplay_State.Intro)
					{
						lvl.PrepareStartLevel();
						total_missed_totuches = 0;
					}
					
					
					currentGameplayState = Titan_Gameplay_State.Play;
					actual_time_x_secuence = actual_NumberOfTouches*actual_TimeEntrePiezas;
					actual_time = actual_time_x_secuence;
				}
				if (hard) 
				{
					anim_perseo.SetBool("hardSelected", true);
					actual_NumberOfTouches = DIFICULT_NumberOfTouches;
					actual_TimeXTouch = DIFICULT_TimeXTouch;
					actual_Reward = DIFICULT_Reward;
					actual_Penalty = DIFICULT_Penalty;
					actual_AnimationDuration = DIFICULT_AnimationDuration;
					actual_TimeEntrePiezas = DIFICULT_TimeEntrePiezas;
					actual_InternalSize = DIFICULT_InternalSize;
					actual_ExternalSize = DIFICULT_ExternalSize;
					actual_TitanEfficiencyMultiplier = DIFICULT_TitanEfficiencyMultiplier;
					touching_actual_secuence = UnityEngine.Random.Range(0,total_tramos);
					touching_actual_vector_position = 0;
					
					if(currentGameplayState == Titan_Gameplay_State.Intro)
					{
						lvl.PrepareStartLevel();
						total_missed_totuches = 0;
					}
					
					currentGameplayState = Titan_Gameplay_State.Play;
					actual_time_x_secuence = actual_NumberOfTouches*actual_TimeEntrePiezas;
					actual_time = actual_time_x_secuence;
				}
			 
            	GUILayout.EndVertical();
		        GUILayout.EndArea();
			}
		}
	}
	
	
	
	/// <summary>
	/// Stops all four clips this class plays.
	/// </summary>
	void OnDestroy()
	{
		GameManager.Instance.AudioManager.StopFX(soundEmmiter, "PerseoCoros", true);
		GameManager.Instance.AudioManager.StopFX(soundEmmiter, "PerseoMusic", true);
		GameManager.Instance.AudioManager.StopFX(soundEmmiter, "TitanMusic", true);
		GameManager.Instance.AudioManager.StopFX(soundEmmiter, "Scratch", true);
	}
}
