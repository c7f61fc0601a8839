/*
 * Drives the player's Mecanim Animator from gameplay calls, and each frame reads the base layer's
 * current and next state hashes to keep attack, hit, turn, slide and wall-slide flags in step with
 * what the animator is actually playing. Other components call the public methods (jumps, hits,
 * slides, hangs, elevators, grunt mode, dialog), which mostly set Animator bools. Update then
 * clears one-shot bools once the matching state is entered, spawns sword, dust and death effects,
 * plays sounds through GameManager's AudioManager, and reports run and slide distances to
 * MissionsManager. Facing is changed by flipping the sign of the model's local z scale rather than
 * by rotating it. Grunt mode and PlayAnimation(string) hand playback to the legacy Animation
 * component, and Update's state tracking is skipped while gruntMode or teletransport is set.
 */
using UnityEngine;
using System.Collections;

public class AnimationController : MonoBehaviour
{
    /// <summary>
    /// Which attack Update last saw the animator enter. It returns to None once a transition leaves
    /// the attack states for anything other than another ground attack, or when CancelAttack runs.
    /// </summary>
    public enum AttackID
    {
        None,
        FirstAttack,
        SecondAttack,
        AirAttack
    }

    /// <summary>
    /// Threshold on actionCounter for swapping the normal jump or attack sound for a random voice
    /// line. The counter starts at 1, so the third counted action reaches 4 and triggers the voice
    /// line, provided the phrase manager is idle. The voice line resets the counter to 0, so after
    /// that it takes four more actions.
    /// </summary>
    private const int actionsBeforeRandom = 4;

    /// <summary>
    /// Child that carries the Animator and the optional legacy Animation. Its local z scale sign is
    /// the facing direction, and LateUpdate zeroes its local position.
    /// </summary>
    public Transform animatedPlayerModel;

    /// <summary>
    /// Instantiated at swordEffectPosition and parented to it each time an attack starts.
    /// </summary>
    public GameObject swordEffect;
    public GameObject GroundDustEffect;
    public GameObject WallJumpImpulseEffect;
    public GameObject FastMovementEffect;
    public GameObject SlideDustEffect;
    public GameObject TurnDustEffect;
    public GameObject TurnDustEffect2;
    public GameObject HitGroundEffect;
    public GameObject WallSlideDustEffect;
    public GameObject DeadExplisionEffect;
    public GameObject GetHitEffect;
    public GameObject GetHitAtDeathEffect;

    /// <summary>
    /// Anchors where effects are spawned: Cadera for the death effect, ToeDust and ToeDust2 for
    /// turn dust, HittedDust and Ground for the start-running dust, Ground for jump and slide dust,
    /// and WallJumpImpulse for wall-jump and wall-slide dust.
    /// </summary>
    public Transform swordEffectPosition;
    public Transform Head;
    public Transform Cadera;
    public Transform lHand;
    public Transform RHand;
    public Transform Ground;
    public Transform ToeDust;
    public Transform ToeDust2;
    public Transform HittedDust;
    public Transform WallJumpImpulse;

    /// <summary>
    /// Only ever switched on here: GroundedParticles on landing and Attack1Particles on the first
    /// attack.
    /// </summary>
    public GameObject GroundedParticles;
    public GameObject Attack1Particles;

    #region Animation hashes
    /// <summary>
    /// Hashes include the "Base Layer." prefix because they are compared with
    /// AnimatorStateInfo.nameHash of layer 0. If a state is renamed in the controller, the
    /// comparisons simply stop matching, with no error.
    /// </summary>
    private static int startRunningState = Animator.StringToHash("Base Layer.Start Running");

    private static int attackingState = Animator.StringToHash("Base Layer.Attack");
    private static int secondAttackState = Animator.StringToHash("Base Layer.Attack 2");
    private static int airAttackState = Animator.StringToHash("Base Layer.Air Attack");

    private static int deadState = Animator.StringToHash("Base Layer.Die");
    private static int hitState = Animator.StringToHash("Base Layer.Hit");
    private static int rollingState = Animator.StringToHash("Base Layer.Roll");
    private static int wallJumpState = Animator.StringToHash("Base Layer.P_Jump-FromWall");
    private static int wallSlideState = Animator.StringToHash("Base Layer.WallSliding");
    private static int jumpingState = Animator.StringToHash("Base Layer.Jumping");
    private static int jumperState = Animator.StringToHash("Base Layer.JumperJump");
    private static int jumpingOnEnemyState = Animator.StringToHash("Base Layer.P_Jump-INICIO");
    private static int turningState = Animator.StringToHash("Base Layer.Turn");
    private static int runningState = Animator.StringToHash("Base Layer.Running");
    private static int iddleState = Animator.StringToHash("Base Layer.Idle");
    private static int impactState = Animator.StringToHash("Base Layer.Impact");
    private static int slidingState = Animator.StringToHash("Base Layer.Slide");
    private static int upElevatorState = Animator.StringToHash("Base Layer.JumpUpElevator");
    private static int downElevatorState = Animator.StringToHash("Base Layer.JumpDownElevator");
    private static int derrapeFinalState = Animator.StringToHash("Base Layer.DerrapeFinal");
    #endregion

    private AttackID attackID;
    #region Flags attack and hitt
    /// <summary>
    /// Set when Update first sees an attack transition starting. It gates the air-attack branch so
    /// its sound and effect fire once per transition. Cleared when the attack states are left, when
    /// Running is entered, or by CancelAttack.
    /// </summary>
    private bool mHitting = false;
    /// <summary>
    /// True from the first frame a transition into any attack state is seen until the attack is
    /// left, Running is reached, CancelAttack runs or StopWallSlideEffect runs. getHitting returns
    /// this value.
    /// </summary>
    public bool mAttacking = false;
    public float LookAtSpeed = 5f;
    /// <summary>
    /// A transition lasts several frames and GetNextAnimatorStateInfo reports the same target
    /// throughout. These two flags make the first-attack and second-attack sound and effect fire
    /// only once per transition.
    /// </summary>
    private bool mSecondAttack = false;
    private bool mFirstAttack = false;
    #endregion

    #region General flags
    /// <summary>
    /// Returns mAttacking. GoLeft and GoRight use it to skip the turn animation during an attack.
    /// </summary>
    public bool getHitting()
    {
        return mAttacking;
    }
    #region Vulnerable
    /// <summary>
    /// Reads the animator float "IsHitting" with a 0.5 threshold. Once dead, it always returns
    /// false.
    /// </summary>
    public bool IsHurting()
    {
        if (mDead)
            return false;

        if (animator.GetFloat("IsHitting") > 0.5f)
            return true;

        return false;
    }
    /// <summary>
    /// Cleared by PlayerHitted. Update counts currentVulnerableTime down from vulnerableTime (0.5
    /// s) and sets this back to true at zero. While it is false, SetMovementVelocity leaves
    /// HeightVelocity untouched.
    /// </summary>
    private bool mVulnerable = true;
    private float vulnerableTime = 0.5f;
    #endregion
    /// <summary>
    /// True when no hit is in progress. mHitted is set by PlayerHitted and cleared by StartedJump,
    /// or by HittedEnd when not dead.
    /// </summary>
    public bool HittedOver()
    {
        return !mHitted;
    }
    /// <summary>
    /// mSliding, mWallSliding, mTurning and mstartRunning are edge detectors for updateSound, so
    /// each effect spawns once when its state is entered. turning means a Turn bool is pending.
    /// turnLeft is the facing that EndTurn applies.
    /// </summary>
    private bool mWallSliding = false;
    private bool hanging = false;
    private bool turnLeft = true;
    private bool onDialog = false;
    private bool mSliding = false;
    private bool mTurning = false;
    private bool mstartRunning = false;
    private bool mHitFast = false;
    /// <summary>
    /// Set only by updateSound when the Die state is seen, and cleared by PlayerLives. Many public
    /// setters do nothing while it is set, and Update stops after updateSound.
    /// </summary>
    private bool mDead = false;
    private bool mHitted = false;
    private bool turning = false;
    private bool pushing = false;
    public bool mOnRunGrunt = false;
    /// <summary>
    /// Copied into the animator bool "LinkAttack" on every Update that runs its state tracking.
    /// </summary>
    public bool SecondAttakFinished
    {
        set;
        get;
    }
    /// <summary>
    /// Writes are dropped while layer 0 is in a transition. Reads report false once dead, whatever
    /// mVulnerable holds.
    /// </summary>
    public bool IsVulnerable
    {
        set
        {
            if (!animator.IsInTransition(0))
                mVulnerable = value;
        }
        get
        {
            return mVulnerable && !mDead;
        }
    }
    /// <summary>
    /// Compares against currentBaseState, which is refreshed only when Update runs its state
    /// tracking (not in grunt mode or teletransport). The same holds for IsInTurn, isIddle and the
    /// other state queries.
    /// </summary>
    public bool OnHit()
    {
        return currentBaseState.nameHash == hitState || currentBaseState.nameHash == impactState;
    }
    /// <summary>
    /// Spawned effect instances, kept so they can be replaced, destroyed or faded later.
    /// </summary>
    private GameObject slideDust;
    private GameObject turnDust;
    private GameObject turnDust2;
    private GameObject hitDust;
    private GameObject wallSlideDust;
    private float currentVulnerableTime;
    public AttackID getAttackID()
    {
        return attackID;
    }
    /// <summary>
    /// normalizedTime of the current layer-0 state. For looping states its integer part counts
    /// completed loops, so it can exceed 1.
    /// </summary>
    public float GetNormalizedAnim()
    {
        return animator.GetCurrentAnimatorStateInfo(0).normalizedTime;
    }
    #endregion

    #region Components
    /// <summary>
    /// Original parent of GetHitEffect, recorded in Start, because PlayerHitted detaches the effect
    /// from it.
    /// </summary>
    private Transform GetHitEffectParent;

    private Animator animator;
    /// <summary>
    /// Legacy Animation, used only by grunt mode and PlayAnimation(string). Start disables it so it
    /// does not run alongside the Animator.
    /// </summary>
    private Animation basicAnimation;
    /// <summary>
    /// Layer-0 state snapshot taken at the start of Update's tracking block. LateUpdate and
    /// updateSound also read it.
    /// </summary>
    private AnimatorStateInfo currentBaseState;
    [HideInInspector]
    public FxEmitter soundEmmiter;
    private PlatformerPhysics pPlayer;
    private CharController cController;
    private LevelManager levelManager;
    #endregion

    #region some movement variables

    /// <summary>
    /// Rest pose of the model and of the "Bip01" bone, captured in Start. StopSlide, StopHang and
    /// disableGrunt restore it after other code has rotated or moved them.
    /// </summary>
    private Quaternion localRotation;
    private Transform bip;
    private Quaternion localRotationBip;
    private Vector3 localPositionBip;
    #endregion
    #region entities references
    /// <summary>
    /// Look-at IK target. While it is non-null, Update calls updateLookAt, even in grunt mode.
    /// </summary>
    private Transform lookat;
    private float lookAtWeight = 0;

    private bool mlooking = false;
    #endregion

    #region grunt attack variables

    private float totalPoints;
    private float currentPoints;
    private bool titan;
    private float attackCounter;
    #endregion

    #region Mission flags
    /// <summary>
    /// While true, the Animator is disabled and Update skips its state tracking.
    /// </summary>
    private bool gruntMode = false;

    /// <summary>
    /// Public switch that suspends Update's state tracking and the first position reset in
    /// LateUpdate.
    /// </summary>
    public bool teletransport = false;

    float currentDistance;
    /// <summary>
    /// Start position of the run or slide being measured. Vector3.zero means nothing is being
    /// measured.
    /// </summary>
    Vector3 prevPosition;
    #endregion
    void Start()
    {
        levelManager = FindObjectOfType(typeof(LevelManager)) as LevelManager;

        // Both the Animator and the Animation are fetched from the model child, not from this
        // object. The Animation may be absent here, but grunt mode and PlayAnimation(string)
        // require it.
        animator = animatedPlayerModel.GetComponent(typeof(Animator)) as Animator;
        basicAnimation = animatedPlayerModel.GetComponent(typeof(Animation)) as Animation;


        // Looked up by type name string.
        soundEmmiter = GetComponent("FxEmitter") as FxEmitter;
        phraseManager = GetComponent<PhraseManager>();
        pPlayer = GetComponent(typeof(PlatformerPhysics)) as PlatformerPhysics;
        cController = GetComponent(typeof(CharController)) as CharController;

        if (basicAnimation != null)
        {
            basicAnimation.enabled = false;
        }

        #region movement Start functions
        localRotation = animatedPlayerModel.localRotation;
        // The model must have a child named "Bip01". Its local pose is kept so disableGrunt can
        // undo what the legacy grunt clips did to it.
        bip = animatedPlayerModel.transform.FindChild("Bip01");
        localRotationBip = bip.localRotation;
        localPositionBip = bip.transform.localPosition;

        // GetHitEffect must be assigned, since its parent is read here.
        GetHitEffectParent = GetHitEffect.transform.parent;
        #endregion
    }

    public bool IsInStarRunningState()
    {
        if (currentBaseState.nameHash == startRunningState)
            return true;

        return false;
    }

    public bool IsInAirAttackState()
    {
        if (currentBaseState.nameHash == airAttackState)
            return true;

        return false;
    }

    public bool isIddle()
    {
        if (currentBaseState.nameHash == iddleState)
            return true;

        return false;
    }

    #region movement functions


    /// <summary>
    /// Counts jumps and attacks toward actionsBeforeRandom, starting at 1.
    /// </summary>
    private int actionCounter = 1;
    /// <summary>
    /// Order matters: the state snapshot is taken first, then missions and updateSound run.
    /// updateSound may set mDead, so on the frame Die is reached the method returns before touching
    /// any attack or turn flags.
    /// </summary>
    void Update()
    {
        if (lookat != null)
        {
            updateLookAt();
        }

        if (!gruntMode && !teletransport)
        {
            currentBaseState = animator.GetCurrentAnimatorStateInfo(0);
            UpdateMissions();
            updateSound();

            if (mDead)
                return;

            // During dialog, BodyAnimID is forced back to 0 on every frame that layer 0 is in a
            // transition.
            if (onDialog)
            {
                if (animator.IsInTransition(0))
                    animator.SetInteger("BodyAnimID", 0);
            }

            // Leaving an attack. When the current state is an attack state and a transition has
            // begun, the flags are cleared unless the next state is Attack or Attack 2, which
            // keeps a combo alive. pPlayer.airAttacked grows on every frame of a transition out of
            // Air Attack.
            if (currentBaseState.nameHash == attackingState
                || currentBaseState.nameHash == airAttackState
                || currentBaseState.nameHash == secondAttackState)
            {
                if (animator.IsInTransition(0))
                {
                    if (currentBaseState.nameHash == airAttackState)
                        pPlayer.airAttacked++;

                    if (animator.GetNextAnimatorStateInfo(0).nameHash != secondAttackState)
                    {
                        if (animator.GetNextAnimatorStateInfo(0).nameHash != attackingState)
                        {
                            mAttacking = false;
                            mHitting = false;
                            attackID = AttackID.None;
                        }

                    }
                    // Clearing the per-attack guard lets the same attack fire its effects again
                    // the next time it is entered. For example, Attack chaining into Attack 2
                    // clears mFirstAttack here, and the second-attack branch below then fires
                    // once.
                    if (currentBaseState.nameHash == attackingState)
                        mFirstAttack = false;
                    if (currentBaseState.nameHash == secondAttackState)
                        mSecondAttack = false;
                }
            }

            // Entering an attack. Attack and aAttack are cleared as soon as the transition starts,
            // so they behave like one-shot triggers.
            if (animator.GetNextAnimatorStateInfo(0).nameHash == attackingState
                || animator.GetNextAnimatorStateInfo(0).nameHash == airAttackState
                || animator.GetNextAnimatorStateInfo(0).nameHash == secondAttackState)
            {
                mAttacking = true;

                animator.SetBool("Attack", false);
                animator.SetBool("aAttack", false);

                if (!mHitting)
                {
                    mHitting = true;

                    if (animator.GetNextAnimatorStateInfo(0).nameHash == airAttackState)
                    {
                        attackID = AttackID.AirAttack;
                        actionCounter++;
                        // Example: actionCounter at 3 becomes 4 here, so the random voice line
                        // plays instead of "Air Attack", unless a phrase is already playing.
                        if (actionCounter >= actionsBeforeRandom && !phraseManager.IsPlayingSound)
                            PlayRandomAttackFx();
                        else
                            GameManager.Instance.AudioManager.PlayFX(soundEmmiter, "Air Attack");

                        spawnAttackEffecT();
                    }

                }
                // Ground attacks are gated by mFirstAttack and mSecondAttack, not by mHitting, so
                // the second attack of a combo still fires while mHitting stays true from the
                // first.
                if (!mFirstAttack)
                {
                    if (animator.GetNextAnimatorStateInfo(0).nameHash == attackingState)
                    {
                        mFirstAttack = true;
                        mSecondAttack = false;
                        attackID = AttackID.FirstAttack;
                        actionCounter++;
                        if (actionCounter >= actionsBeforeRandom && !phraseManager.IsPlayingSound)
                            PlayRandomAttackFx();
                        else
                            GameManager.Instance.AudioManager.PlayFX(soundEmmiter, "Attack1");

                        Attack1Particles.SetActive(true);
                        spawnAttackEffecT();
                    }
                }

                if (!mSecondAttack)
                {
                    if (animator.GetNextAnimatorStateInfo(0).nameHash == secondAttackState)
                    {
                        mHitting = true;
                        mFirstAttack = false;
                        mSecondAttack = true;
                        attackID = AttackID.SecondAttack;
                        actionCounter++;
                        if (actionCounter >= actionsBeforeRandom && !phraseManager.IsPlayingSound)
                            PlayRandomAttackFx();
                        else
                            GameManager.Instance.AudioManager.PlayFX(soundEmmiter, "Attack2");

                        spawnAttackEffecT();
                    }
                }
            }

            // Reaching Running outside a transition drops the attack flags, which catches any
            // attack exit the checks above missed.
            if (currentBaseState.nameHash == runningState && !animator.IsInTransition(0))
            {
                if (animator.GetCurrentAnimatorStateInfo(0).nameHash != impactState)
                {
                    mHitting = false;
                    mAttacking = false;
                }
            }

            // LongJump and Hitted are treated as one-shot requests and are cleared once the Roll
            // or Hit state is targeted.
            if (animator.GetNextAnimatorStateInfo(0).nameHash == rollingState)
                animator.SetBool("LongJump", false);

            if (animator.GetNextAnimatorStateInfo(0).nameHash == hitState)
                animator.SetBool("Hitted", false);

            // Invulnerability countdown started by PlayerHitted. Example: 0.5 s at 60 fps takes
            // about 30 frames.
            if (!mVulnerable)
            {
                currentVulnerableTime -= Time.deltaTime;

                if (currentVulnerableTime <= 0)
                    mVulnerable = true;
            }

            // Jump is cleared once Jumping is targeted or playing, or WallSliding is targeted, so
            // the request cannot retrigger a jump later.
            if (animator.GetNextAnimatorStateInfo(0).nameHash == jumpingState
                || animator.GetCurrentAnimatorStateInfo(0).nameHash == jumpingState
                || animator.GetNextAnimatorStateInfo(0).nameHash == wallSlideState)
            {
                animator.SetBool("Jump", false);
            }

            if (currentBaseState.nameHash == jumpingOnEnemyState)
            {
                animator.SetBool("JumpOnEmemy", false);
            }

            animator.SetBool("LinkAttack", SecondAttakFinished);


            // A pending turn finishes when Turn becomes the next state, or during any transition
            // while airborne and not attacking. The model flips via EndTurn at that moment, not at
            // the end of the turn clip.
            if (animator.GetNextAnimatorStateInfo(0).nameHash == turningState
                || (animator.IsInTransition(0) && turning && !pPlayer.IsOnGround() && !mAttacking))
            {
                turning = false;
                animator.SetBool("Turn", false);
                EndTurn();
            }
        }
    }
    /// <summary>
    /// Reports distance when Running, Slide or WallSliding starts transitioning out, then zeroes
    /// prevPosition so each stretch is reported once. Slide distances are divided by 3. Example: a
    /// slide from x=10 to x=16 reports 2. The end checks run before the start checks, so a stretch
    /// ending and a new one starting in the same frame are both handled.
    /// </summary>
    void UpdateMissions()
    {
        if (currentBaseState.nameHash == runningState && animator.IsInTransition(0) && prevPosition.x != 0)
        {
            MissionsManager.Instance.Setter_Run_over_X_meters(Mathf.Abs(Vector3.Distance(transform.position, prevPosition)));
            prevPosition = Vector3.zero;
        }
        if (currentBaseState.nameHash == slidingState && animator.IsInTransition(0) && prevPosition.x != 0)
        {
            MissionsManager.Instance.Setter_Slide_over_X_meters(Mathf.Abs(Vector3.Distance(transform.position, prevPosition) / 3));
            prevPosition = Vector3.zero;
        }
        if (currentBaseState.nameHash == wallSlideState && animator.IsInTransition(0) && prevPosition.x != 0)
        {
            MissionsManager.Instance.Setter_Slide_over_X_meters(Mathf.Abs(Vector3.Distance(transform.position, prevPosition) / 3));
            prevPosition = Vector3.zero;
        }

        // A start position is recorded when a transition into Running, Slide or a moving wall
        // slide begins. Later checks treat prevPosition.x == 0 to mean that no start was recorded.
        if (animator.IsInTransition(0))
        {
            // The start is re-recorded on every frame of the incoming transition, so it ends up at
            // the last frame before the state is fully entered.
            if (animator.GetNextAnimatorStateInfo(0).nameHash == runningState)
            {
                prevPosition = transform.position;
            }
        }
        if (animator.IsInTransition(0))
        {
            if (animator.GetNextAnimatorStateInfo(0).nameHash == slidingState)
            {
                prevPosition = transform.position;
            }
        }
        if (animator.IsInTransition(0))
        {
            if (animator.GetNextAnimatorStateInfo(0).nameHash == wallSlideState)
            {
                // A wall slide is only measured if the body is moving vertically. rigidbody is the
                // component's attached Rigidbody shortcut.
                if (rigidbody.velocity.y != 0)
                    prevPosition = transform.position;
            }
        }
    }


    public bool IsInTurn()
    {
        return currentBaseState.nameHash == turningState;
    }

    /// <summary>
    /// The weight applied is last frame's value. It is then eased toward 1 or 0 by a factor of
    /// deltaTime*LookAtSpeed. Example: at 60 fps with a speed of 5, a fade-out keeps about 92% of
    /// the weight each frame and crosses 0.1 after about 27 frames. At that point the target is
    /// dropped and Update stops calling this.
    /// </summary>
    void updateLookAt()
    {
        animator.SetLookAtWeight(lookAtWeight);

        if (mlooking)
        {
            lookAtWeight = Mathf.Lerp(lookAtWeight, 1f, Time.deltaTime * LookAtSpeed);
            animator.SetLookAtPosition(lookat.position);
        }
        else
        {
            float epsilon = 0.1f;
            lookAtWeight = Mathf.Lerp(lookAtWeight, 0f, Time.deltaTime * LookAtSpeed);
            if (lookAtWeight <= epsilon)
                lookat = null;
        }



    }


    /// <summary>
    /// Runs after animation is applied, so zeroing the local position cancels any offset the clips
    /// put on the model child. This first reset applies only while a hit is in progress.
    /// </summary>
    void LateUpdate()
    {
        if (!hanging && !HittedOver() && !gruntMode && !teletransport && !animator.hasRootMotion)
            animatedPlayerModel.transform.localPosition = Vector3.zero;

        // The local scale, whose z sign holds the facing, is written back after the forward vector
        // is changed.
        Vector3 scale = animatedPlayerModel.localScale;


        // While entering or playing JumperJump, the model is aimed across its travel direction.
        // Cross(velocity, +z) is perpendicular to the velocity in the XY plane; straight up gives
        // Vector3.right. Below a vertical speed of 12 it eases to face right at rate 3 instead of
        // 50.
        if ((animator.GetNextAnimatorStateInfo(0).nameHash == jumperState && animator.IsInTransition(0))
            || (currentBaseState.nameHash == jumperState && !animator.IsInTransition(0)))
        {
            Vector3 travelDirection;
            Vector3 targetForward;
            float localSpeed = 50f;

            if (rigidbody.velocity.y < 12)
            {
                targetForward = Vector3.right;
                localSpeed = 3F;
            }
            else
            {
                travelDirection = rigidbody.velocity.normalized;
                targetForward = Vector3.Cross(travelDirection, new Vector3(0, 0, 1));
            }

            animatedPlayerModel.forward = Vector3.Lerp(animatedPlayerModel.forward,
                                                                targetForward, Time.deltaTime * localSpeed);

            animatedPlayerModel.localScale = scale;
        }
        else if (currentBaseState.nameHash == jumperState && animator.IsInTransition(0))
        {
            animatedPlayerModel.forward = Vector3.Lerp(animatedPlayerModel.forward,
                                                                Vector3.right, Time.deltaTime * 10);
            animatedPlayerModel.localScale = scale;
        }

        // Hanging keeps the animated offset. StopHang zeroes it itself when the hang ends.
        if (!hanging && !animator.hasRootMotion)
            animatedPlayerModel.transform.localPosition = Vector3.zero;
    }
    #endregion

    #region sound functions

    /// <summary>
    /// Besides sound, this spawns the turn, start-running, slide, wall-slide and death effects, and
    /// it is where mDead is set. While the game is paused it instead ends any running slide or wall
    /// slide and its looping sound.
    /// </summary>
    private void updateSound()
    {
        if (!GameManager.Instance.IsGamePaused)
        {

            if (currentBaseState.nameHash == turningState)
            {
                if (!mTurning)
                {
                    if (turnDust)
                    {
                        Destroy(turnDust);
                    }
                    // The dust keeps the anchor's rotation for a walk direction of 1 and is turned
                    // 180° about Y otherwise.
                    if (cController.GetWalkDirection() == 1)
                        turnDust = Instantiate(TurnDustEffect, ToeDust.position, ToeDust.transform.rotation) as GameObject;
                    else
                        turnDust = Instantiate(TurnDustEffect, ToeDust.position, Quaternion.Euler(0, 180, 0) * ToeDust.transform.rotation) as GameObject;
                    mTurning = true;
                }
            }
            else if (mTurning)
            {
                mTurning = false;
            }
            if (currentBaseState.nameHash == derrapeFinalState)
            {
                // Spawns only while turnDust2 reads false. Unity's object check also reports false
                // once the effect has been destroyed.
                if (!turnDust2)
                {
                    turnDust2 = Instantiate(TurnDustEffect2, ToeDust2.position, Quaternion.Euler(0, 180, 0) * ToeDust2.transform.rotation) as GameObject;

                }
            }
            if (currentBaseState.nameHash == startRunningState)
            {
                if (!mstartRunning)
                {
                    // Both earlier dust instances are replaced, so at most one of each exists.
                    if (turnDust || hitDust)
                    {
                        Destroy(turnDust);
                        Destroy(hitDust);
                    }
                    turnDust = Instantiate(TurnDustEffect, HittedDust.position, HittedDust.transform.rotation) as GameObject;
                    hitDust = Instantiate(HitGroundEffect, Ground.position, Ground.transform.rotation) as GameObject;
                    mstartRunning = true;
                }
            }
            else if (mstartRunning)
            {
                mstartRunning = false;
            }



            // Death is detected on entering or playing Die. It fires once because of mDead, hides
            // the model and plays the explosion. PlayerDied only requests this through the Dead
            // bool.
            if (currentBaseState.nameHash == deadState || animator.GetNextAnimatorStateInfo(0).nameHash == deadState)
            {
                if (!mDead)
                {
                    Instantiate(DeadExplisionEffect, Cadera.position, DeadExplisionEffect.transform.rotation);
                    animatedPlayerModel.gameObject.SetActive(false);
                    GameManager.Instance.AudioManager.PlayFX(soundEmmiter, "Dead");
                    mDead = true;
                }
            }

            if (currentBaseState.nameHash == slidingState)
            {
                // Slide dust is parented to Ground so it follows the player. It is destroyed and
                // the looping sound stopped once a transition out of Slide begins.
                if (!mSliding)
                {
                    slideDust = Instantiate(SlideDustEffect, Ground.position, SlideDustEffect.transform.rotation) as GameObject;
                    slideDust.transform.parent = Ground;
                    mSliding = true;
                    GameManager.Instance.AudioManager.PlayFX(soundEmmiter, "Slide");
                }
                if (animator.IsInTransition(0) && mSliding)
                {
                    GameManager.Instance.AudioManager.StopFX(soundEmmiter, "Slide", true);
                    Destroy(slideDust);
                    mSliding = false;
                }
            }
            if (currentBaseState.nameHash == wallSlideState)
            {
                if (!mWallSliding)
                {
                    // A wall slide effect starts only while moving vertically, airborne and not in
                    // a transition. Euler(0, direction*180, 0) turns the dust 180° for a direction
                    // of ±1 and leaves it unturned for 0.
                    if (rigidbody.velocity.y != 0 && !pPlayer.IsOnGround() && !animator.IsInTransition(0))
                    {
                        GameManager.Instance.AudioManager.PlayFX(soundEmmiter, "WallSlide");
                        mWallSliding = true;
                        wallSlideDust = Instantiate(WallSlideDustEffect, WallJumpImpulse.position, Quaternion.Euler(0, cController.GetWalkDirection() * 180, 0) * WallSlideDustEffect.transform.rotation) as GameObject;
                        wallSlideDust.transform.parent = Ground;
                    }
                }

                if (animator.IsInTransition(0) && mWallSliding)
                {
                    StopWallSlideEffect();
                }
            }
        }
        else
        {
            if (mSliding)
            {
                mSliding = false;
                if (slideDust.gameObject != null)
                    Destroy(slideDust.gameObject);

                GameManager.Instance.AudioManager.StopFX(soundEmmiter, "Slide", true);
            }
            if (mTurning)
            {
                mTurning = false;
            }
            if (mWallSliding)
            {
                mWallSliding = false;
                if (wallSlideDust.gameObject != null)
                    Destroy(wallSlideDust.gameObject);

                GameManager.Instance.AudioManager.StopFX(soundEmmiter, "WallSlide", true);
            }
        }
    }

    /// <summary>
    /// Ends a wall slide without destroying the dust. The particle system is set to stop looping,
    /// with a 0.3 s lifetime and small size, so it dies out on its own. It also clears mAttacking.
    /// StartedJump calls it on every jump.
    /// </summary>
    private void StopWallSlideEffect()
    {
        mWallSliding = false;
        mAttacking = false;
        if (wallSlideDust != null)
        {
            ParticleSystem particle = wallSlideDust.GetComponent<ParticleSystem>();
            particle.loop = false;
            particle.startLifetime = 0.3f;
            particle.startSize = 0.1f;
        }
        GameManager.Instance.AudioManager.StopFX(soundEmmiter, "WallSlide", true);
    }
    #endregion

    #region Turn functions

    /// <summary>
    /// Grounded and not attacking: a Turn animation is requested and the flip is left to Update.
    /// Airborne, or grounded during Attack or Attack 2: the model flips immediately. GoRight
    /// mirrors this.
    /// </summary>
    void GoLeft()
    {
        if (pPlayer.IsOnGround() && !getHitting())
        {
            turning = true;
            animator.SetBool("Turn", true);
        }

        turnLeft = true;

        if (!pPlayer.IsOnGround() ||
            (pPlayer.IsOnGround() && (currentBaseState.nameHash == attackingState || currentBaseState.nameHash == secondAttackState)))
        {

            EndTurn();
        }
    }
    void GoRight()
    {
        if (pPlayer.IsOnGround() && !getHitting())
        {
            turning = true;
            animator.SetBool("Turn", true);
        }

        turnLeft = false;
        if (!pPlayer.IsOnGround() ||
            (pPlayer.IsOnGround() && (currentBaseState.nameHash == attackingState || currentBaseState.nameHash == secondAttackState)))
        {

            EndTurn();
        }
    }

    /// <summary>
    /// Flips the stored facing and applies it at once, with no turn animation.
    /// </summary>
    public void ForceInverseDirection()
    {
        turnLeft = !turnLeft;
        EndTurn();
    }
    public void ForceRight()
    {
        if (turnLeft)
        {
            turnLeft = false;
            EndTurn();
        }
    }
    public void ForceLeft()
    {
        if (!turnLeft)
        {
            turnLeft = true;
            EndTurn();
        }
    }

    /// <summary>
    /// Left facing means negative z scale, right means positive. Mathf.Abs keeps the magnitude, so
    /// repeated calls are harmless.
    /// </summary>
    public void EndTurn()
    {

        if (turnLeft)
        {
            Vector3 auxScale = animatedPlayerModel.transform.localScale;
            auxScale.z = -Mathf.Abs(auxScale.z);
            animatedPlayerModel.transform.localScale = auxScale;
        }
        else
        {
            Vector3 auxScale = animatedPlayerModel.transform.localScale;
            auxScale.z = Mathf.Abs(auxScale.z);
            animatedPlayerModel.transform.localScale = auxScale;
        }
    }
    /// <summary>
    /// Maps a positive walk direction to negative z scale, the value EndTurn uses for left, and
    /// zero or negative to positive z. turnLeft is not updated.
    /// </summary>
    public void rotatePerseo()
    {
        if (cController.GetWalkDirection() > 0)
        {
            Vector3 auxScale = animatedPlayerModel.transform.localScale;
            auxScale.z = -Mathf.Abs(auxScale.z);
            animatedPlayerModel.transform.localScale = auxScale;
        }
        else
        {
            Vector3 auxScale = animatedPlayerModel.transform.localScale;
            auxScale.z = Mathf.Abs(auxScale.z);
            animatedPlayerModel.transform.localScale = auxScale;
        }
    }

    /// <summary>
    /// A negative direction gives negative z scale, and zero or positive gives positive z. turnLeft
    /// is not updated.
    /// </summary>
    public void EndTurn(float direction)
    {
        if (direction < 0)
        {
            Vector3 auxScale = animatedPlayerModel.transform.localScale;
            auxScale.z = -Mathf.Abs(auxScale.z);
            animatedPlayerModel.transform.localScale = auxScale;
        }
        else
        {
            Vector3 auxScale = animatedPlayerModel.transform.localScale;
            auxScale.z = Mathf.Abs(auxScale.z);
            animatedPlayerModel.transform.localScale = auxScale;
        }
    }
    #endregion

    #region Animations fn
    /// <summary>
    /// Only requests death. mDead is set later by updateSound once Die is seen, so repeated calls
    /// before then repeat the request. The effect is detached so it stays in the world.
    /// </summary>
    public void PlayerDied()
    {
        if (!mDead)
        {
            if (GetHitAtDeathEffect != null)
            {
                GetHitAtDeathEffect.transform.parent = null;
                GetHitAtDeathEffect.SetActive(true);
            }
            animator.SetBool("Dead", true);
            animator.SetBool("Spawn", false);
        }
    }
    /// <summary>
    /// Starts the 0.5 s invulnerability window, marks a hit in progress and requests the Hit state.
    /// The effect is detached from the player before activation.
    /// </summary>
    public void PlayerHitted()
    {
        if (!mDead)
        {
            if (GetHitEffect != null)
            {
                GetHitEffect.transform.parent = null;
                GetHitEffect.SetActive(true);
            }
            mVulnerable = false;
            currentVulnerableTime = vulnerableTime;
            mHitted = true;
            animator.SetBool("Hitted", true);
            animator.SetBool("Jump", false);
            GameManager.Instance.AudioManager.PlayFX(soundEmmiter, "Hitted1");
        }
    }
    public void HittedEnd()
    {
        if (!mDead)
            mHitted = false;
    }
    /// <summary>
    /// Re-shows the model hidden at death and faces right through GoRight, which may also request a
    /// Turn if grounded.
    /// </summary>
    public void PlayerLives()
    {
        animatedPlayerModel.gameObject.SetActive(true);
        GoRight();
        animator.SetBool("Dead", false);
        mDead = false;
        animator.SetBool("Spawn", true);
    }
    public void StartedFalling()
    {
        animator.SetTrigger("Falling");
    }
    /// <summary>
    /// A jumper launch with a vertical speed below 10 restarts the Jumping clip from its start and
    /// faces right before the JumperJump trigger. Every jump clears any hit in progress, re-arms
    /// one elevator reposition and fades the wall-slide effect. Dust is a wall-jump impulse when
    /// wall sliding, turned 180° unless the walk direction is 1, and ground dust otherwise unless
    /// hanging.
    /// </summary>
    public void StartedJump(bool fromJumper)
    {
        if (fromJumper)
        {
            if (rigidbody.velocity.y < 10)
            {
                animator.Play("Jumping", 0, 0f);
                animatedPlayerModel.transform.forward = Vector3.right;
            }
            animator.SetTrigger("JumperJump");
        }

        if (pushing)
        {
            animator.SetBool("Jump", true);
            StopPushing();
        }
        else
        {
            animator.SetBool("Jump", true);
            animator.SetBool("OnWall", false);
        }

        mHitted = false;
        can_reposition_on_elevator = true;
        animator.SetBool("OnSticky", false);
        animator.SetBool("OnAir", true);
        animator.SetBool("Hitted", false);
        StopWallSlideEffect();

        actionCounter++;
        if (actionCounter >= actionsBeforeRandom && !phraseManager.IsPlayingSound)
            PlayRandomJumpFx();
        else
            GameManager.Instance.AudioManager.PlayFX(soundEmmiter, "Jump");

        if (pPlayer.IsWallSliding())
        {


            if (cController.GetWalkDirection() == 1)
            {
                Instantiate(WallJumpImpulseEffect, WallJumpImpulse.position, WallJumpImpulseEffect.transform.rotation);
            }
            else
            {
                Instantiate(WallJumpImpulseEffect, WallJumpImpulse.position, Quaternion.Euler(0, 180, 0) * WallJumpImpulseEffect.transform.rotation);
            }
        }
        else
        {
            if (!pPlayer.IsHanging())
            {
                Instantiate(GroundDustEffect, Ground.position, GroundDustEffect.transform.rotation);

            }
        }
    }

    public void DoEndAnimation()
    {
        animator.SetBool("EndLevel", true);
    }
    public void LongJump()
    {
        if (!mDead)
        {
            animator.SetBool("LongJump", true);
        }
    }
    public void CancelLongJump()
    {
        if (!mDead)
            animator.SetBool("LongJump", false);
    }
    public void StartOnAir()
    {
        if (!mDead)
            animator.SetBool("OnAir", true);
    }

    public void StartSlide(Vector3 groundDirection)
    {

        animator.SetBool("Slide", true);
        animatedPlayerModel.forward = groundDirection;

    }
    public void StopSlide()
    {
        if (!mDead)
        {
            animator.SetBool("Slide", false);
            animatedPlayerModel.localRotation = localRotation;
        }
    }
    /// <summary>
    /// Unlike StartedJump and the attacks, the random voice line here does not wait for the phrase
    /// manager to be idle.
    /// </summary>
    public void DoubleJump()
    {
        animator.SetBool("JumpOnEmemy", true);
        animator.SetBool("Jump", true);
        pushing = false;

        actionCounter++;

        if (actionCounter >= actionsBeforeRandom)
            PlayRandomJumpFx();
        else
            GameManager.Instance.AudioManager.PlayFX(soundEmmiter, "Jump");
    }

    public void LandedOnGround()
    {
        if (!mDead)
        {
            animator.SetBool("Jump", false);
            animator.SetBool("OnAir", false);

            PlayGroundedFx();
        }
    }
    public void PlayGroundedFx()
    {
        GroundedParticles.SetActive(true);
    }
    public void SetOnAir(bool state)
    {
        animator.SetBool("OnAir", state);
    }
    /// <summary>
    /// Ignored while cController.mustChangeDirection is set.
    /// </summary>
    public void PlayerAttack()
    {
        if (!cController.mustChangeDirection)
            animator.SetBool("Attack", true);

    }
    public void PlayerAirAttack()
    {
        if (!mDead)
            animator.SetBool("aAttack", true);
    }
    public float GetAttackAccel()
    {
        return animator.GetFloat("AttackVelocity");
    }
    /// <summary>
    /// Resets every attack flag and request, so the next attack transition fires its effects
    /// afresh.
    /// </summary>
    public void CancelAttack()
    {
        mAttacking = false;
        mHitting = false;
        ClearAttackAnimations();
        attackID = AttackID.None;
        mFirstAttack = false;
        mSecondAttack = false;
    }
    public void ClearAttackAnimations()
    {
        animator.SetBool("Attack", false);
        animator.SetBool("aAttack", false);

    }

    public float GetGruntAccel()
    {
        return animator.GetFloat("GruntVelocity");
    }

    /// <summary>
    /// Parented to the anchor so the effect follows the sword while it plays.
    /// </summary>
    private void spawnAttackEffecT()
    {
        GameObject effect = Instantiate(swordEffect, swordEffectPosition.position, swordEffectPosition.rotation) as GameObject;
        effect.transform.parent = swordEffectPosition;
    }

    /// <summary>
    /// Allows one ElevatorUp or ElevatorDown request per jump. Example: the first ElevatorIsUp
    /// after landing sets the bool, and later calls do nothing until StartedJump re-arms this.
    /// </summary>
    private bool can_reposition_on_elevator = true;
    public void ElevatorIsUp()
    {
        if (can_reposition_on_elevator)
        {
            animator.SetBool("ElevatorUp", true);
        }

        can_reposition_on_elevator = false;

    }
    public void ElevatorIsDown()
    {
        if (can_reposition_on_elevator)
        {
            animator.SetBool("ElevatorDown", true);
        }

        can_reposition_on_elevator = false;
    }
    public void ElevatorReached()
    {
        animator.SetBool("ElevatorDown", false);
        animator.SetBool("ElevatorUp", false);
    }
    /// <summary>
    /// Sets the Stack bool. StartedJump and EndJump clear Stack again, and DoubleJump clears
    /// pushing.
    /// </summary>
    public void Push()
    {
        if (!mDead)
        {
            animator.SetBool("Stack", true);
            pushing = true;
        }
    }
    public void StopPushing()
    {
        animator.SetBool("Stack", false);
    }
    /// <summary>
    /// HeightVelocity is frozen during the invulnerability window after a hit. WalkVelocity always
    /// updates unless dead.
    /// </summary>
    public void SetMovementVelocity(Vector2 currentVel)
    {
        if (!mDead)
        {
            animator.SetFloat("WalkVelocity", currentVel.x);
            if (mVulnerable)
                animator.SetFloat("HeightVelocity", currentVel.y);
        }
    }
    public void StartSticky()
    {
        animator.SetBool("OnWall", true);
        animator.SetBool("OnSticky", true);
    }
    public void StopSticky()
    {
        if (!mDead)
        {
            animator.SetBool("OnWall", false);
            animator.SetBool("OnSticky", false);
        }
    }
    public Animator GetAnimator()
    {
        return animator;
    }

    bool climbing = false;

    /// <summary>
    /// The climbing guard makes repeat calls do nothing until FinishClimb. cController.capado is
    /// set here and not cleared by FinishClimb.
    /// </summary>
    public void Climb()
    {
        if (!climbing)
        {
            animator.SetBool("Jump", false);
            animator.SetBool("OnAir", false);
            cController.capado = true;
            animator.SetBool("Climb", true);
            climbing = true;
        }
    }
    public void FinishClimb()
    {
        animator.SetBool("Climb", false);
        climbing = false;
    }
    public void StartWallSlide()
    {
        if (!mDead)
        {
            animator.SetBool("OnWall", true);
        }
    }
    public void EndJump()
    {
        if (!mDead)
        {
            animator.SetBool("Stack", false);
        }
    }
    public void StopWallSlide()
    {
        if (!mDead)
        {
            animator.SetBool("OnWall", false);
        }
    }
    /// <summary>
    /// While hanging, LateUpdate stops zeroing the model's local position, so the swing clip can
    /// move it.
    /// </summary>
    public void StartHang()
    {

        animator.SetBool("Hang", true);
        animator.SetBool("Jump", false);
        hanging = true;
        GameManager.Instance.AudioManager.PlayFX(soundEmmiter, "Swing");
    }
    public void StopHang()
    {
        animator.SetBool("Hang", false);
        hanging = false;
        animatedPlayerModel.localRotation = localRotation;
        animatedPlayerModel.transform.localPosition = Vector3.zero;

        GameManager.Instance.AudioManager.StopFX(soundEmmiter, "Swing", false);
    }
    public void SetLookAt(Transform target)
    {
        lookat = target;
        mlooking = true;
    }
    public void StopLooking()
    {
        mlooking = false;
    }
    /// <summary>
    /// StopSlide, StopSticky and StopWallSlide do nothing while dead, so if this is called then,
    /// Slide, OnSticky and OnWall keep their values. The bools set directly here are cleared
    /// regardless.
    /// </summary>
    public void ResetAnimationStates()
    {
        StopHang();
        StopPushing();
        StopSlide();
        StopSticky();
        StopWallSlide();
        animator.SetBool("aAttack", false);
        animator.SetBool("Attack", false);
        animator.SetBool("Jump", false);
        animator.SetBool("OnAir", false);
        animator.SetBool("Dead", false);
        animator.SetBool("Hitted", false);
        animator.SetBool("LongJump", false);
        animator.SetBool("Turn", false);
        animator.SetBool("JumpOnEmemy", false);
    }
    #endregion

    #region grunt function

    public void RunToGrunt()
    {
        mOnRunGrunt = true;
        animator.SetBool("RunToGrunt", true);
    }
    /// <summary>
    /// Hands playback to the legacy Animation. The Fight clip is frozen at speed 0 halfway through,
    /// and SetAttackFrame scrubs it from then on. The rigidbody is made kinematic so physics does
    /// not move the player.
    /// </summary>
    public void InitialzieGruntMode()
    {
        mOnRunGrunt = false;
        animator.SetBool("RunToGrunt", false);
        stopSounds();
        gruntMode = true;
        animator.enabled = false;
        basicAnimation.enabled = true;
        rigidbody.isKinematic = true;
        basicAnimation.Play("Fight");
        basicAnimation["Fight"].normalizedTime = 0.5f;
        basicAnimation["Fight"].speed = 0f;
    }
    /// <summary>
    /// Either coroutine decides when control returns. Only the losing branch ends with HitPlayer.
    /// </summary>
    public void EndGruntMode(bool win)
    {
        if (!win)
        {
            StartCoroutine(doLooseAnimation());
        }
        else
        {
            StartCoroutine(doWinanimation());
        }
    }
    /// <summary>
    /// Undoes InitialzieGruntMode: physics and the Animator are restored, and the bone and model
    /// are reset to the pose captured in Start before control is given back.
    /// </summary>
    public void disableGrunt()
    {
        cController.ChangeState(CharController.GameplayStates.Platforming);
        pPlayer.SetGrunt(false);
        gruntMode = false;
        rigidbody.isKinematic = false;
        animator.enabled = true;
        basicAnimation.enabled = false;
        bip.transform.localRotation = localRotationBip;
        bip.transform.localPosition = localPositionBip;
        animatedPlayerModel.localRotation = localRotation;

        cController.GiveControl();
    }

    /// <summary>
    /// Plays Win backwards from its last frame, then ends the level 3 s before the clip would
    /// finish. Example: a 5 s clip calls PrepareEndLevel after 2 s.
    /// </summary>
    IEnumerator doWinanimation()
    {
        basicAnimation["Win"].speed = -1;
        basicAnimation["Win"].time = basicAnimation["Win"].length;
        basicAnimation.Play("Win");

        yield return new WaitForSeconds(basicAnimation["Win"].length - 3);

        levelManager.PrepareEndLevel();
    }

    /// <summary>
    /// Unarmored: control returns and the hit is applied 4 s before Loose ends, and disableGrunt is
    /// not called here. Armored: LooserArmor plays to its end, then grunt mode is undone before the
    /// hit.
    /// </summary>
    IEnumerator doLooseAnimation()
    {
        if (!GameManager.Instance.Armored)
        {
            basicAnimation["Loose"].speed = 1f;
            basicAnimation.Play("Loose");
            yield return new WaitForSeconds(basicAnimation["Loose"].length - 4);

            cController.GiveControl();
            cController.HitPlayer("doLooseAnimation", Vector3.zero);
        }
        else
        {
            basicAnimation["LooserArmor"].speed = 1f;
            basicAnimation.Play("LooserArmor");
            yield return new WaitForSeconds(basicAnimation["LooserArmor"].length);

            disableGrunt();
            cController.GiveControl();
            cController.HitPlayer("doLooseAnimation", Vector3.zero);
            cController.GiveControl();
        }
    }
    /// <summary>
    /// points is the normalized time of the paused Fight clip, 0 at its start and 1 at its end.
    /// </summary>
    public void SetAttackFrame(float points)
    {
        basicAnimation["Fight"].normalizedTime = points;
    }
    #endregion

    #region final level animation

    /// <summary>
    /// Switches to the legacy Animation. In the code shown, only disableGrunt turns the Animator
    /// back on.
    /// </summary>
    public void PlayAnimation(string animName)
    {
        animator.enabled = false;
        basicAnimation.enabled = true;

        basicAnimation.Play(animName);
    }
    #endregion

    /// <summary>
    /// BodyAnimID 0 is held during dialog because Update resets it on transitions. EndDialog
    /// releases it with -1 and fades out the look-at.
    /// </summary>
    public void InitDialog(Transform npc)
    {
        SetLookAt(npc);
        animator.SetInteger("BodyAnimID", 0);
        onDialog = true;
    }
    public void EndDialog()
    {
        animator.SetInteger("BodyAnimID", -1);
        StopLooking();
        onDialog = false;
    }

    /// <summary>
    /// During dialog, Update overwrites this with 0 whenever layer 0 is in a transition.
    /// </summary>
    public void PlayAnimation(int id)
    {
        animator.SetInteger("BodyAnimID", id);
    }
    /// <summary>
    /// Random.Range with int bounds excludes the maximum, so fxIndex is 1, 2 or 3, and each picks a
    /// voice line with its matching UI phrase. Resetting actionCounter restarts the count toward
    /// actionsBeforeRandom.
    /// </summary>
    public void PlayRandomAttackFx()
    {
        actionCounter = 0;

        int fxIndex = UnityEngine.Random.Range(1, 4);
        switch (fxIndex)
        {
            case 1:
                GameManager.Instance.AudioManager.PlayFX(soundEmmiter, "VOAttack1");
                phraseManager.GetUI().ShowPhrase(1);
                break;
            case 2:
                GameManager.Instance.AudioManager.PlayFX(soundEmmiter, "VOAttack2");
                phraseManager.GetUI().ShowPhrase(2);
                break;
            case 3:
                GameManager.Instance.AudioManager.PlayFX(soundEmmiter, "VOAttack3");
                phraseManager.GetUI().ShowPhrase(3);
                break;
        }
    }
    /// <summary>
    /// Same draw of 1 to 3 as PlayRandomAttackFx, with voice only and no phrase shown.
    /// </summary>
    public void PlayRandomJumpFx()
    {
        actionCounter = 0;

        int fxIndex = UnityEngine.Random.Range(1, 4);
        switch (fxIndex)
        {
            case 1:
                GameManager.Instance.AudioManager.PlayFX(soundEmmiter, "VOJump1");
                break;
            case 2:
                GameManager.Instance.AudioManager.PlayFX(soundEmmiter, "VOJump2");
                break;
            case 3:
                GameManager.Instance.AudioManager.PlayFX(soundEmmiter, "VOJump3");
                break;
        }
    }
    /// <summary>
    /// Stops the four looping sounds this component can start, before grunt mode and on destroy.
    /// </summary>
    void stopSounds()
    {
        GameManager.Instance.AudioManager.StopFX(soundEmmiter, "Stept", true);
        GameManager.Instance.AudioManager.StopFX(soundEmmiter, "Slide", true);
        GameManager.Instance.AudioManager.StopFX(soundEmmiter, "Swing", true);
        GameManager.Instance.AudioManager.StopFX(soundEmmiter, "WallSlide", true);
    }
    /// <summary>
    /// Destroys the turn and hit dust instances, which are not parented to the player, and stops
    /// looping sounds.
    /// </summary>
    void OnDestroy()
    {
        if (turnDust)
        {
            Destroy(turnDust);
        }
        if (hitDust)
        {
            Destroy(hitDust);
        }
        stopSounds();
    }
    /// <summary>
    /// Assigned in Start. Read for IsPlayingSound before random voice lines, and for the phrase UI.
    /// </summary>
    PhraseManager phraseManager;
}
