/*
 * Breaks an object when the player or an Attack collider touches it while the player's animation
 * controller reports hurting. On a break it plays its animation, shows child pieces instead of the
 * static model, releases dust, a sound and an optional vinyl, and counts the break for missions.
 * Start caches the state used later, and ResetState restores the intact pose.
 */
using UnityEngine;

public class Vessel : MonoBehaviour {
	public bool HasVinyl;
	public GameObject prefabVinyl;
	public GameObject StaticModel;
	public Transform dust;
	private bool enable = true;
	private GameObject Vinyl;
	private FxEmitter emitter;
	private int totalSounds;
	private Transform vinylPosition;
	private Vector3 initPosition;
	private Quaternion initRotation;
	/// <summary>
	/// Static, so the player's controller is looked up once and shared by every vessel.
	/// </summary>
	private static AnimationController animation_controller;
	private LevelManager levelManager;
	
	void Start() {
		levelManager = GameManager.Instance.LevelManager;
		if (!animation_controller)
			animation_controller = GameObject.FindGameObjectWithTag("Player").GetComponent<AnimationController>();
		
		vinylPosition = transform.parent.FindChild("Culling").transform;
		dust = transform.FindChild("Dust");
		emitter = GetComponent("FxEmitter") as FxEmitter;
		totalSounds = emitter.sounds.SoundList.Count;
		initPosition = this.transform.position;
		initRotation = this.transform.rotation;
		levelManager.RegisterGameObject(gameObject);
		
		// The vinyl is made now but kept hidden, and it is parented to the level manager so it
		// stays active after this object is disabled.
		Vinyl = Instantiate(prefabVinyl, transform.position, prefabVinyl.transform.rotation) as GameObject;
		Vinyl.GetComponentInChildren<Vinyl>().FromVessel= true;
		Vinyl.transform.localScale = new Vector3(0.1f, 0.1f, 0.1f);
		Vinyl.transform.parent = levelManager.gameObject.transform;
		Vinyl.SetActive(false);
	}
	
	void Update() {
		// Once broken, the object turns itself off only after the break animation finishes.
		if (!enable && !animation.isPlaying)
			gameObject.SetActive(false);
	}
	
	private void OnTriggerStay(Collider other) {
		if (other.tag == "Player" || other.tag == "Attack")
		if (enable && animation_controller.IsHurting()) {
			animation.Play();
			// Detaching the dust keeps it playing after this object is disabled.
			dust.transform.parent = null;
			dust.gameObject.SetActive(true);
			for (int i = 0; i < transform.childCount; i++)
				transform.GetChild(i).gameObject.SetActive(true);
			StaticModel.SetActive(false);
			
			MissionsManager.Instance.Setter_Break_X_objects();
			MissionsManager.Instance.Setter_Break_X_objects_over_a_level(1);
			
			if (HasVinyl) {
				Vinyl.SetActive(true);
				Vinyl.transform.position = vinylPosition.position;
				Vinyl.transform.localScale = new Vector3(0.1f, 0.1f, 0.1f);
				HasVinyl = false;
				Vinyl.BroadcastMessage("CollectVinyl",SendMessageOptions.DontRequireReceiver);
			}
			
			// Random.Range with ints excludes the maximum, so with three sounds this picks Break1
			// to Break3.
			string soundName = "Break"+Random.Range(1, totalSounds+1);
			GameManager.Instance.AudioManager.PlayFX(emitter, soundName);
			dust.particleSystem.Play();
			enable = false;
		}
	}
	
	public void ResetState() {
		levelManager.RegisterGameObject(gameObject);
		enable = true;
		for (int i = 0; i < transform.childCount; i++)
			transform.GetChild(i).gameObject.SetActive(false);
		StaticModel.SetActive(true);
		// Sampling the clip at time zero rewinds the pieces to their unbroken pose.
		gameObject.SampleAnimation(animation.clip, 0);
		transform.position = initPosition;
		transform.rotation = initRotation;
	}
}
