/*
 * Runs a tug-of-war fight with a grunt. StartCombat fades to white, starts Fight_copy at its
 * midpoint, switches to the first cutscene camera and fades back before input counts. While
 * fighting, points rise by AmountGrunt every TimeGrunt seconds and fall by AmountPerseus on each
 * tap. Fight_copy's normalized time is eased toward the points ratio. Below 0.1, grunt mode ends
 * and Win_copy plays backwards; above 0.95, a loss clip plays that depends on armor. finish then
 * hides GruntSequenceHandler's effects and, unless gameOver, restores the main camera.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

public class GruntEnemy : MonoBehaviour
{
    /// <summary>
    /// Full scale of the bar; a fight starts at half, for example 50 of 100.
    /// </summary>
    public int BarPoints = 100;
    /// <summary>
    /// Every TimeGrunt seconds the grunt adds AmountGrunt, and each tap or Jump press removes
    /// AmountPerseus.
    /// </summary>
    public float TimeGrunt = 0.5f;
    public int AmountGrunt = 10;
    public int AmountPerseus = 10;
    /// <summary>
    /// Fraction of screen height used for each cutscene bar.
    /// </summary>
    public float CutsceneSize = 0.1f;
    public float FadeTime = 2f;
    public float EndFadeTime = 1.5f;
    public GUISkin Style;
    public Texture FunkoMeterTexture;
    public Texture FunkoIconTexture;
    public Texture CutsceneBar;
    public Texture fadeText;
    public Transform Model;
    public Transform PerseoSpot;
    public Camera[] cameras;
    private Camera mainCamera;
    /// <summary>
    /// Pixel margin kept at each end of the meter track for the icon.
    /// </summary>
    private float minSnapWidth = 70f;
    private Rect cutSceneTopArea;
    private Rect cutSceneBottomArea;
    private Rect funkoMeterArea;
    private Rect funkoIconArea;
    private Rect screenRect;
    /// <summary>
    /// Tint of the full-screen fade texture: clear is invisible and white is opaque.
    /// </summary>
    private Color colorLerp;
    private CharController cController;
    private AnimationController aController;
    private Animation animation;
    private float tapDeltaTime;
    /// <summary>
    /// Seconds since the grunt last added points.
    /// </summary>
    private float currentGruntTapTime;
    private int currentPoints;
    /// <summary>
    /// BarPoints minus currentPoints; this is the value shown as pointsText.
    /// </summary>
    private int inversedPoints;
    private string pointsText;
    private bool showGUI;
    /// <summary>
    /// showGUI and fighting must both be true for Update to run. gameOver stops finish from
    /// restoring the main camera.
    /// </summary>
    private bool showCutscene;
    private bool fighting;
    private bool gameOver;
    private MeshChanger meshChanger;
    private GruntSequenceHandler eventsHandler;

    public GruntEnemy()
    {
    }

    private void Awake()
    {
        int i = 0;
        // All cutscene cameras start off; SetCamera later turns on one of them.
        while ((i < this.cameras.Length))
        {
            this.cameras[i].gameObject.SetActive(false);
            i++;
        }
        this.eventsHandler = this.Model.gameObject.GetComponent<GruntSequenceHandler>();
    }

    private void Start()
    {
        // Each bar is CutsceneSize of screen height. At 0.1 on 1080 px, the bars are 108 px tall
        // at y 0 and at y 972.
        this.cutSceneTopArea = new Rect(0f, 0f, Screen.width, (Screen.height * this.CutsceneSize));
        this.cutSceneBottomArea = new Rect(0f, (Screen.height - (Screen.height * this.CutsceneSize)), Screen.width, (Screen.height * this.CutsceneSize));
        this.animation = this.Model.GetComponent(typeof(Animation)) as Animation;
        this.animation.Play("Grunt IDLE");
        this.currentPoints = BarPoints / 2;
        this.screenRect = new Rect(0, 0, Screen.width, Screen.height);
        this.colorLerp = Color.clear;
        this.mainCamera = Camera.main;
    }

    private void Update()
    {
        if ((this.showGUI && this.fighting))
        {
            // Grunt pressure pushes points up, capped at BarPoints.
            this.currentGruntTapTime += Time.deltaTime;
            if ((this.currentGruntTapTime >= TimeGrunt))
            {
                if (((this.currentPoints + AmountGrunt) >= BarPoints))
                {
                    this.currentPoints = BarPoints;
                }
                else
                {
                    this.currentPoints += AmountGrunt;
                }
                this.currentGruntTapTime = 0;
            }
            // Each press pulls points down, floored at 0.
            if ((Input.GetMouseButtonDown(0) || InputVELDANIA.GetButtonDown("Jump")))
            {
                if (((this.currentPoints - AmountPerseus) <= 0))
                {
                    this.currentPoints = 0;
                }
                else
                {
                    this.currentPoints -= AmountPerseus;
                }
            }
            // Maps points across the track inside the minSnapWidth margins and centres the icon.
            // With meter x 0, width 600, icon width 40 and 50/100 points: 70 - 20 + 0 + 460 * 0.5
            // = 280.
            float pointsXPos = ((minSnapWidth - (this.funkoIconArea.width / 2)) + this.funkoMeterArea.x) + (((this.funkoMeterArea.width - (minSnapWidth * 2))) * (((float)this.currentPoints) / BarPoints));
            Vector2 iconPosition = new Vector2(this.funkoIconArea.x, this.funkoIconArea.y);
            // The icon eases rather than snaps, covering deltaTime * 2 of the remaining gap each
            // frame.
            Vector2 finalPos = Vector2.Lerp(iconPosition, new Vector2(pointsXPos, iconPosition.y), (Time.deltaTime * 2f));
            this.funkoIconArea.x = finalPos.x;
            this.inversedPoints = (BarPoints - this.currentPoints);
            this.pointsText = this.inversedPoints.ToString();
            this.UpdateAnimations();
            // The outcome is read from the animation position, not from the points, so it lags the
            // bar by UpdateAnimations' easing.
            if ((this.animation["Fight_copy"].normalizedTime < 0.1f))
            {
                this.inversedPoints = this.BarPoints;
                this.fighting = false;
                this.gameOver = true;
                this.aController.EndGruntMode(true);
                // Speed -1 with time set to the clip length plays Win_copy in reverse from its
                // end.
                this.animation["Win_copy"].speed = -1f;
                this.animation["Win_copy"].time = this.animation["Win_copy"].length;
                this.animation.Play("Win_copy");
                base.StartCoroutine(this.finish(this.animation["Win_copy"].length));
            }
            else
            {
                if ((this.animation["Fight_copy"].normalizedTime > 0.95f))
                {
                    // On this side the bar returns to its midpoint and the icon is recentred at y
                    // 20.
                    this.inversedPoints = 0;
                    this.fighting = false;
                    this.currentPoints = this.BarPoints / 2;
                    this.funkoIconArea = new Rect(((this.funkoMeterArea.x + (this.funkoMeterArea.width / 2)) - (this.FunkoIconTexture.width / 2)), 20f, this.FunkoIconTexture.width, this.FunkoIconTexture.height);
                    this.showGUI = false;
                    // When armored, gameOver stays false, so finish restores the main camera and
                    // initialize restarts Fight_copy at its midpoint.
                    if (!GameManager.Instance.Armored)
                    {
                        this.gameOver = true;
                        this.animation["Loose_copy"].speed = 1;
                        this.animation.Play("Loose_copy");
                        base.StartCoroutine(this.finish(this.animation["Loose_copy"].length));
                    }
                    else
                    {
                        this.animation["LooseArmored_copy"].speed = 1;
                        this.animation.Play("LooseArmored_copy");
                        base.StartCoroutine(this.finish(this.animation["LooseArmored_copy"].length));
                    }
                }
            }
        }
    }

    /// <summary>
    /// Eases Fight_copy toward currentPoints / BarPoints. For example, 0.5 with ratio 0.3 and
    /// deltaTime 0.02 gives 0.5 + (0.3 - 0.5) * 0.04 = 0.492.
    /// </summary>
    private void UpdateAnimations()
    {
        float tapRatio = (((float)this.currentPoints) / BarPoints);
        float lerpResult = Mathf.Lerp(this.animation["Fight_copy"].normalizedTime, tapRatio, (Time.deltaTime * 2f));
        this.animation["Fight_copy"].normalizedTime = lerpResult;
    }

    private void OnGUI()
    {
        // The overlay is drawn on every GUI pass; GUI.color is reset so later GUI drawing is not
        // tinted.
        GUI.color = this.colorLerp;
        GUI.DrawTexture(this.screenRect, this.fadeText);
        GUI.color = Color.white;
    }

    public void initialize()
    {
        this.gameOver = false;
        this.animation.Play("Fight_copy");
        // The midpoint matches the starting points of BarPoints / 2.
        this.animation["Fight_copy"].normalizedTime = 0.5f;
    }

    private void OnTriggerEnter(Collider other)
    {
    }

    public void StartCombat()
    {
        base.StartCoroutine(this.fadeOut());
    }

    /// <summary>
    /// Fades to white over half of FadeTime, starts the fight animation and GUI, and holds for half
    /// of FadeTime. It then swaps the main camera for camera 0 and fades back before input counts;
    /// with FadeTime 2, each step is 1 s.
    /// </summary>
    public IEnumerator fadeOut()
    {
        yield return base.StartCoroutine(this.fading(false, (this.FadeTime * 0.5f)));
        this.showGUI = true;
        this.initialize();
        yield return new WaitForSeconds((this.FadeTime / 2));
        this.mainCamera.gameObject.SetActive(false);
        this.mainCamera.gameObject.camera.enabled = false;
        this.SetCamera(0);
        yield return base.StartCoroutine(this.fading(true, (this.FadeTime * 0.5f)));
        this.fighting = true;
        this.showCutscene = false;
    }

    /// <summary>
    /// Lerps colorLerp one step per frame; fadeIn goes from white to clear. Color.Lerp clamps the
    /// final step's ratio above 1, and when time is 0 the loop never runs.
    /// </summary>
    private IEnumerator fading(bool fadeIn, float time)
    {
        float elapsed = 0;
        while ((elapsed < time))
        {
            elapsed += Time.deltaTime;
            if (fadeIn == true)
            {
                this.colorLerp = Color.Lerp(Color.white, Color.clear, (elapsed / time));
            }
            else
            {
                this.colorLerp = Color.Lerp(Color.clear, Color.white, (elapsed / time));
            }
            yield return null;
        }
    }

    private IEnumerator finish(float finishTime)
    {
        this.showCutscene = true;
        this.eventsHandler.DisableAll();
        base.StartCoroutine(this.fading(false, this.EndFadeTime));
        base.StartCoroutine(this.fading(true, this.EndFadeTime));
        // finishTime is the closing clip's length, so cameras switch back only after that clip has
        // played.
        yield return new WaitForSeconds(finishTime);
        if (!this.gameOver)
        {
            int i = 0;
            while ((i < this.cameras.Length))
            {
                this.cameras[i].gameObject.SetActive(false);
                i++;
            }
            this.mainCamera.gameObject.SetActive(true);
            this.mainCamera.gameObject.camera.enabled = true;
            this.initialize();
        }
        this.showCutscene = false;
        yield return null;
    }

    /// <summary>
    /// Leaves exactly one cutscene camera active; an index outside cameras throws.
    /// </summary>
    public void SetCamera(int index)
    {
        int i = 0;
        while ((i < this.cameras.Length))
        {
            this.cameras[i].gameObject.SetActive(false);
            i++;
        }
        this.cameras[index].gameObject.SetActive(true);
    }
}
