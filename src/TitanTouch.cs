/*
 * Runs one timed touch target: once activated, the external sphere shrinks in x and z from its
 * external size to the internal size while turning half a revolution over TimeXTouch seconds. When
 * time runs out the target deactivates, and this counts as a player miss unless it is a helper or
 * the Titan's turn. DeactivateAt instead starts a countdown that pays Reward into the Titan's
 * funkometer points. Activate and Deactivate reset timer, scales and child visibility, so one
 * object serves many touches.
 */
using UnityEngine;

public class TitanTouch : MonoBehaviour {
	
	public GameObject InternalSphere;
	public GameObject ExternalSphere;

    /// <summary>
    /// Last child of each sphere, found in Start; its renderer is switched together with the
    /// sphere's.
    /// </summary>
    private GameObject InternalSphere_tick;
    private GameObject ExternalSphere_tick;

	public float TransparencyValue;
	[HideInInspector]
	public float TimeXTouch;
	[HideInInspector]
	public float Reward;
	[HideInInspector]
	public int Penalty;

    public bool Helper;
    [HideInInspector]
    public bool titan_turn;
    
    private Vector3 actual_scale;
    private float intial_external_size;
    private float intial_internal_size;
    private float internal_size;
    private Quaternion initial_rotation;
    private float parent_scale;
    private float time;

    /// <summary>
    /// Countdown in seconds set by DeactivateAt; zero means none is running.
    /// </summary>
    private float deactivateAt = 0;

    private TitanGameplayManager gameplayManager;

    private Transform pEffect;
    [HideInInspector]
    public bool activate;
    private FxEmitter soundEmmiter;

	// Use this for initialization
	void Start () {
        soundEmmiter = GetComponent("FxEmitter") as FxEmitter;
        pEffect = transform.FindChild("vFX");

        gameplayManager = FindObjectOfType(typeof(TitanGameplayManager)) as TitanGameplayManager;

		// Start's sizes are multiplied by the parent's x scale, while Activate's sizes are used as
		// given.
		parent_scale = transform.parent.localScale.x;
        actual_scale = ExternalSphere.transform.localScale * parent_scale;
        
        internal_size = 1;
        intial_external_size = actual_scale.x;
        intial_internal_size = InternalSphere.transform.localScale.x * parent_scale;
        initial_rotation = ExternalSphere.transform.localRotation;


        foreach (Transform child in InternalSphere.transform)
        {
            InternalSphere_tick = child.gameObject;
        }

        foreach (Transform child in ExternalSphere.transform)
        {
            ExternalSphere_tick = child.gameObject;
        }

        // Every child starts hidden until Activate.
        foreach (Transform child in transform)
        {
            child.gameObject.SetActive(false);
        }
	}
	
	// Update is called once per frame
	void Update () {

        if (activate)
        {
            time += Time.deltaTime;
            
            // Fraction of time used, from 0 to 1. For example, with outer 2, inner 1 and timeUsed
            // 0.25, the scale is 1 + 0.75 * 1 = 1.75.
            float timeUsed = time / TimeXTouch;
            actual_scale.x = intial_internal_size + (1 - timeUsed) * (intial_external_size - intial_internal_size);
            actual_scale.z = intial_internal_size + (1 - timeUsed) * (intial_external_size - intial_internal_size);

            ExternalSphere.transform.localScale = actual_scale;

            // Turning -180 * deltaTime / TimeXTouch degrees per frame adds up to a half turn; with
            // TimeXTouch 2 that is -90 degrees per second.
            ExternalSphere.transform.Rotate(0, Time.deltaTime / TimeXTouch * -180, 0);

            // Deactivate clears deactivateAt, so a timeout in the same frame as an ending
            // countdown pays no Reward.
            if (time >= TimeXTouch)
            {
                if (!Helper)
                {
                    if (!titan_turn)
                    {
						GameManager.Instance.AudioManager.PlayFX(soundEmmiter, "Hitted1");
                        gameplayManager.total_missed_totuches++;
                    }
                }

                Deactivate();
            }
            
            if (deactivateAt != 0)
            {
                deactivateAt -= Time.deltaTime;
                if (deactivateAt < 0)
                {
                    gameplayManager.titan_funkometer_points += Reward;
                    Deactivate();
                }
            }
        }
	}

 

    public void ParticlesOn() {
		GameManager.Instance.AudioManager.PlayFX(soundEmmiter, "Attack1");
    }
    public void DeactivateAt(float time) {
        deactivateAt = time;
    }

    public void Whilhem() {
		GameManager.Instance.AudioManager.PlayFX(soundEmmiter, "Slide");
    }

	/// <summary>
	/// Hides the object and its children and restores the sphere sizes with a y scale of 0.
	/// </summary>
	public void Deactivate()  {
        
        gameObject.SetActive(false);
        activate = false;
        time = 0;
        deactivateAt = 0;
        ExternalSphere.transform.localScale = new Vector3(intial_external_size, 0, intial_external_size);
        InternalSphere.transform.localScale = new Vector3(intial_internal_size, 0, intial_internal_size);

        internal_size = intial_internal_size;
        actual_scale = ExternalSphere.transform.localScale;
        intial_external_size = actual_scale.x;

        foreach (Transform child in transform)
        {
            child.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Sized activation: the given sizes become the new starting sizes, also used by later calls of
    /// the shorter overload. The y scale of 0.01 is kept through Update, since actual_scale is
    /// copied from it.
    /// </summary>
    public void Activate(float _TimeXTouch, float _Reward, int _Penalty, float _size, float _externalSize)
    {
        activate = true;
        gameObject.SetActive(true);
        foreach (Transform child in transform)
        {
            child.gameObject.SetActive(true);
        }

        // The Titan's non-helper touches stay invisible; every other touch is shown.
        if (titan_turn && !Helper)
        {
            ExternalSphere.renderer.enabled = false;
            ExternalSphere_tick.renderer.enabled = false;
            InternalSphere.renderer.enabled = false;
            InternalSphere_tick.renderer.enabled = false;
        }
        else
        {
            ExternalSphere.renderer.enabled = true;
            ExternalSphere_tick.renderer.enabled = true;
            InternalSphere.renderer.enabled = true;
            InternalSphere_tick.renderer.enabled = true;
        }

        TimeXTouch = _TimeXTouch;
        Reward = _Reward;
        Penalty = _Penalty;
        time = 0;
        ExternalSphere.transform.localRotation = initial_rotation;

        ExternalSphere.transform.localScale = new Vector3(_externalSize, 0.01f, _externalSize);
        InternalSphere.transform.localScale = new Vector3(_size, 0.01f, _size);
        
        internal_size = _size;
        intial_internal_size = _size;
        intial_external_size = _externalSize;

        actual_scale = ExternalSphere.transform.localScale;
        intial_external_size = actual_scale.x;
    }

    /// <summary>
    /// Same steps as above, but reuses the sizes from the last sized activation or from Start.
    /// </summary>
    public void Activate(float _TimeXTouch, float _Reward, int _Penalty)
    {
        activate = true;
        gameObject.SetActive(true);
        foreach (Transform child in transform)
        {
            child.gameObject.SetActive(true);
        }

        if (titan_turn && !Helper)
        {
            ExternalSphere.renderer.enabled = false;
            ExternalSphere_tick.renderer.enabled = false;
            InternalSphere.renderer.enabled = false;
            InternalSphere_tick.renderer.enabled = false;
        }
        else
        {
            ExternalSphere.renderer.enabled = true;
            ExternalSphere_tick.renderer.enabled = true;
            InternalSphere.renderer.enabled = true;
            InternalSphere_tick.renderer.enabled = true;
        }

        time = 0;
        ExternalSphere.transform.localRotation = initial_rotation;

        ExternalSphere.transform.localScale = new Vector3(intial_external_size, 0.01f, intial_external_size);
        InternalSphere.transform.localScale = new Vector3(intial_internal_size, 0.01f, intial_internal_size);
        internal_size = intial_internal_size;
        actual_scale = ExternalSphere.transform.localScale;
        intial_external_size = actual_scale.x;

        TimeXTouch = _TimeXTouch;
        Reward = _Reward;
        Penalty = _Penalty;
    }
}
