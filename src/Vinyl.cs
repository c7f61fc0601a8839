/*
 * Collectible record that, when touched by the player or the magnet object, adds to the level and
 * global counters, plays its Collected sound, reports mission progress and then animates its
 * parent away. Ordinary vinyls shrink in place. Vessel vinyls first rise to 1.25 units above the
 * parent's start while growing, then shrink, spawning the catch effect once. When the scale
 * reaches zero the parent is destroyed and the culling flag is cleared; the player, its controller
 * and the level manager are static and found once for all instances.
 */
using UnityEngine;

public class Vinyl : MonoBehaviour
{
    private bool collected = false;
    public float velocity = 10;

    public Transform particleSystem;
    public Transform particleCatched= null;
    public bool FromVessel = false;
    private ParticleSystem Effect;

    Rect iconPosition;

    static CharController cController;
    static GameObject player;
    static LevelManager levelManager;
    FxEmitter emitter;
    Transform parentTransform;
    Vector2 center;

    Vector3 CollectedPos;
    LogicCulling culling;
    bool showed = false;

    // Use this for initialization
    void Start()
    {
        showed = false;
        culling = transform.parent.GetComponent<LogicCulling>();

        emitter = GetComponent("FxEmitter") as FxEmitter;
        Effect = particleSystem.GetComponent("ParticleSystem") as ParticleSystem;
        particleCatched.gameObject.SetActive(false);

        if(!levelManager)
        {
            levelManager = FindObjectOfType(typeof(LevelManager)) as LevelManager;
        }

        if (!player)
        {
            player = GameObject.FindGameObjectWithTag("Player");
        }

        if (!cController && player)
        {
            cController = player.GetComponent(typeof(CharController)) as CharController;
        }

        // The first sound is forced not to use the parent, so a one-shot played from it goes under
        // the audio manager's FX holder instead of this vinyl, whose parent is destroyed after
        // collection.
        emitter.sounds.SoundList[0].UseParent = false;
        parentTransform = transform.parent.transform;
        // Rise target for vessel vinyls, fixed at start.
        CollectedPos = parentTransform.position+Vector3.up*1.25f;
    }

    // Update is called once per frame
    void Update()
    {
        if (collected)
        {
            if (!FromVessel)
            {
                UpdateScale();
            }
            else
            {
                // Speed is proportional to the height left, so the rise slows near the top: with
                // velocity 10 and 1.25 units left the rate is 2.5 units per second.
                parentTransform.position = Vector3.MoveTowards(parentTransform.position, CollectedPos, Time.deltaTime * velocity*0.2f * (CollectedPos.y - parentTransform.position.y));

                // Within 0.05 of the target the shrink starts; below it the parent grows by 8 per
                // second at velocity 10 until its x scale reaches 1.
                if (parentTransform.position.y >= CollectedPos.y-0.05f) {
                    UpdateScale();
                } else {
                    if (parentTransform.localScale.x < 1) {
                        parentTransform.localScale += Vector3.one * 0.8f * velocity * Time.deltaTime;
                    }
                }
            }
        }
    }


    void UpdateScale()
    {
        // With velocity 10 the scale drops by 1 per second, so a scale of 1 vanishes in about a
        // second.
        parentTransform.localScale -= Vector3.one * 0.1f * velocity * Time.deltaTime;

        if(FromVessel && !showed)
        {
            GameObject catchedEffect= Instantiate(particleCatched.gameObject) as GameObject;
            
            catchedEffect.transform.position = transform.position;
            catchedEffect.SetActive(true);
            showed = true;
        }
        Effect.Stop();

        if (parentTransform.localScale.x <= 0)
        {
            culling.ignore = false;
            Destroy(transform.parent.gameObject);
        }
    }

    /// <summary>
    /// A collected vinyl that is disabled mid-animation is removed instead of being left half
    /// shrunk.
    /// </summary>
    void OnDisable()
    {
        if (collected)
        {
            Destroy(gameObject);
            Destroy(transform.parent.gameObject);
        }
    }

    /// <summary>
    /// Forced collection: Start is run again to cache references, the parent is kept from culling,
    /// and the player's collider goes through the trigger path as if it had touched.
    /// </summary>
    public void CollectVinyl()
    {
        Start();
       culling.ignore = true;
        OnTriggerEnter(player.collider);
    }

    void OnTriggerEnter(Collider other)
    {
        if (levelManager == null)
        {
            return;
        }
        // Outside Pegasus levels a dead player cannot collect and completion is checked. On
        // Pegasus levels there is no death check, and the Pegasus mission counter is advanced as
        // well.
        if (levelManager.CurrentLevelType != GameManager.LevelType.Pegasus)
        {
           
            if ((!cController.IsDead() && !collected))
            {
                if (other.tag == "Player" || other.name == "VinylMagnet")
                {
                    
                    if (levelManager != null)
                    {
                        levelManager.Score.VinylsCollected += 1;
                        GameManager.Instance.VinylsCollected += 1;
                        levelManager.CheckVinylCompletion();
                    }

                    GameManager.Instance.AudioManager.PlayFX(emitter, "Collected");
                    // Guards against counting the same vinyl twice from repeated triggers.
                    collected = true;

                    MissionsManager.Instance.Setter_Collect_X_vinyls();

                    if(!FromVessel && particleCatched)
                    {
                        GameObject catchedEffect = Instantiate(particleCatched.gameObject) as GameObject;

                        catchedEffect.transform.position = transform.position;
                        catchedEffect.SetActive(true);
                    }
                }
            }

        }else
        {
            if (!collected)
            {
                if (other.tag == "Player" || other.name == "VinylMagnet")
                {

                    if (levelManager != null)
                    {
                        levelManager.Score.VinylsCollected += 1;
                        GameManager.Instance.VinylsCollected += 1;
                    }

                    GameManager.Instance.AudioManager.PlayFX(emitter, "Collected");
                    collected = true;


                    MissionsManager.Instance.Setter_Collect_X_vinyls_riding_Pegasus();
                    MissionsManager.Instance.Setter_Collect_X_vinyls();

                    if (!FromVessel)
                    {
                        GameObject catchedEffect = Instantiate(particleCatched.gameObject) as GameObject;

                        catchedEffect.transform.position = transform.position;
                        catchedEffect.SetActive(true);
                    }

                }
            }
        }
    }
}
