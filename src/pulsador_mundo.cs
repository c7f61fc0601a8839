/*
 * Controls one level button on the world map. It reads its Level from the object's name and shows
 * its state through materials, scale, effects and click sound. Change_State sets that look at
 * once. AnimState also turns on the Animator, sends InitializeDialog and fires the matching
 * trigger before applying the same look. The selectLevelManager reference is static, so every
 * instance shares the first one found.
 */
using UnityEngine;

public class pulsador_mundo : MonoBehaviour
{
    public Renderer interior_pulsador;
    public Renderer exterior_pulsador;
    public Material AvailableMaterial;
    public Material NotAvailableMaterial;
    public Material PerfectMaterial;
    public Material NotCompletedMaterial;
    public Material OutsideMaterial;
    public Material OutsideDarkMaterial;
    public int price = -1;
    public pulsador_state actual_state = pulsador_state.not_available;
	/// <summary>
	/// Numbering starts at 1, so not_available is 1 and completed is 4.
	/// </summary>
	public enum pulsador_state {not_available = 1, available, perfect, completed};
    public int Level = -1;    
    public pulsador_mundo prevPulsador;
    public pulsador_mundo nextPulsador;
    public pulsador_mundo UpPulsador;
    public pulsador_mundo DownPulsdor;
    public GameObject UnlockFX;
    public GameObject CompletedFX;
    public GameObject PerfectFX;
    public Camera TargetCamera;
    public GameObject Bloqueo;
    public Transform PerseoPosition;
    static selectLevelManager selectManager;
    private Animator animationController;	
    private UIPlaySound soundClick;

    void Awake()
    {
        // Everything from the ninth character of the name on is parsed; if those characters are
        // "12", Level becomes 12. A non-number leaves Level at 0, and a name shorter than eight
        // characters makes Substring throw.
        int.TryParse(gameObject.name.Substring(8), out Level);
        soundClick = GetComponent<UIPlaySound>();

        if (!selectManager)
        {
            selectManager = (selectLevelManager)FindObjectOfType(typeof(selectLevelManager));
        }
        actual_state = pulsador_state.not_available;

        animationController = GetComponent<Animator>();
        // The Animator stays off until AnimState enables it.
        animationController.enabled = false;
    }

    void Start()
    {
        Change_State(actual_state);        
    }

    void Change_State(pulsador_state new_state)
    {
        actual_state = new_state;
        switch (actual_state)
        {
            // This state turns off the click sound and leaves scale and effects as they are.
            case pulsador_state.not_available:
                interior_pulsador.sharedMaterial = NotAvailableMaterial;
                exterior_pulsador.sharedMaterial = OutsideDarkMaterial;
                soundClick.enabled = false;
                break;
            case pulsador_state.available:
                UnlockFX.SetActive(true);
                interior_pulsador.sharedMaterial = NotCompletedMaterial;
                exterior_pulsador.sharedMaterial = OutsideMaterial;
                // Scale marks the state: 7 for available, 6.5 for completed, 7.5 for perfect.
                transform.localScale = Vector3.one * 7;
                soundClick.enabled = true;
                break;
            case pulsador_state.completed:
                interior_pulsador.sharedMaterial = AvailableMaterial;
                exterior_pulsador.sharedMaterial = OutsideMaterial;
                transform.localScale = Vector3.one * 6.5f;
				soundClick.enabled = true;
                break;
            case pulsador_state.perfect:
                PerfectFX.SetActive(true);
                interior_pulsador.sharedMaterial = PerfectMaterial;
                exterior_pulsador.sharedMaterial = OutsideMaterial;
                transform.localScale = Vector3.one * 7.5f;
                soundClick.enabled = true;
                break;
        }
    }

    public void AnimState(pulsador_state new_state)
    {
        actual_state = new_state;
        animationController.enabled = true;
        // Other components on this object may receive InitializeDialog; none is required.
        gameObject.SendMessage("InitializeDialog", SendMessageOptions.DontRequireReceiver);
        switch (actual_state)
        {
            case pulsador_state.available:
                UnlockFX.SetActive(true);
                animationController.SetTrigger("Available");
                break;
            case pulsador_state.completed:
                UnlockFX.SetActive(false);
                animationController.SetTrigger("Completed");
                break;
            case pulsador_state.perfect:
                UnlockFX.SetActive(false);
                PerfectFX.SetActive(true);
                animationController.SetTrigger("Perfect");
                break;
        }
        // Applies materials, scale and sound after the trigger. Passing not_available fires no
        // trigger and leaves UnlockFX and PerfectFX untouched.
        Change_State(actual_state);        
    }
}
