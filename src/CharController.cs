/*
 * Drives an auto-running hero. In the Platforming state, each physics step walks the hero in
 * walk_direction and moves the attack box to that side. The same step acts on jump, attack and
 * turn requests that other code sets through DoJump, DoAttack and mustChangeDirection. Damage
 * comes in through HitPlayer or HitPlayerForward and goes to SetHit. An armored hero loses the
 * armor, which shatters into physics pieces, and an unarmored hero goes through KillPlayer into
 * the PlayerDeath coroutine. PrepareStartLevel restores armor and life flags, and GiveControl and
 * RemoveControl decide whether queued input is acted on.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

public class CharController : MonoBehaviour
{
    public enum GameplayStates
    {
        Platforming,
        GruntCombat,
    }

    public float GruntTapThreshold = 1f;
    public bool fromJumper;
    public float distance;
    public float distance_slide;
    /// <summary>
    /// Backs capado; while true, jump and attack requests are refused and dropped. PrepareEndLevel
    /// sets it.
    /// </summary>
    [HideInInspector]
    private bool isCapado;
    /// <summary>
    /// When true, PlayerDeath skips its second 0.4 s wait.
    /// </summary>
    [HideInInspector]
    public bool inVoid;
    /// <summary>
    /// While true, DoJump and DoAttack are neither acted on nor cleared, so they stay pending.
    /// </summary>
    [HideInInspector]
    public bool inJumper;
    [HideInInspector]
    public bool DoJump;
    /// <summary>
    /// Attack request; this class clears it only when it is refused or when the hero lacks control.
    /// </summary>
    [HideInInspector]
    public bool DoAttack;
    [HideInInspector]
    public bool Tapping;

    /// <summary>
    /// Starts as Platforming, the enum's zero value; FixedUpdate does nothing in any other state.
    /// </summary>
    private GameplayStates currentGPstate;
    private LevelManager levelManager;
    /// <summary>
    /// Scale of the random force and torque applied to each armor piece when the armor breaks.
    /// </summary>
    private float armorForce = 400f;
    private PlatformerPhysics mPlayer;
    public AnimationController aController;
    public GameObject AttackBox;
    /// <summary>
    /// False from Awake until GiveControl. While false, queued input is discarded and the hero
    /// walks only at level end.
    /// </summary>
    private bool mHasControl;
    [HideInInspector]
    public bool mustChangeDirection;
    public Transform armor;
    public Transform armorBreakable;
    public Transform armorEffect;
    /// <summary>
    /// InverseDirection flips its sign, while ForceDirection sets it outright. AttackBox's x
    /// follows its sign.
    /// </summary>
    private float walk_direction = 1f;
    /// <summary>
    /// dead is set only after PlayerDeath's waits finish, while onDeadAnimation is set at its
    /// start. Both block GiveControl and KillPlayer.
    /// </summary>
    private bool dead;
    private bool onDeadAnimation;
    public bool IsInChangeDirection;

    public CharController()
    {
    }

    public GameplayStates CurrentGPState
    {
        get
        {
            return this.currentGPstate;
        }
    }

    public bool capado
    {
        get
        {
            return this.isCapado;
        }
        set
        {
            this.isCapado = value;
        }
    }

    /// <summary>
    /// The broken-armor pieces start hidden until a hit reveals them.
    /// </summary>
    private void Awake()
    {
        this.mHasControl = false;
        this.aController = base.GetComponent("AnimationController") as AnimationController;
        this.mPlayer = base.GetComponent(typeof(PlatformerPhysics)) as PlatformerPhysics;
        this.levelManager = FindObjectOfType(typeof(LevelManager)) as LevelManager;
        if ((this.armorBreakable != null))
        {
            this.armorBreakable.gameObject.SetActive(false);
        }
    }

    private void Start()
    {
    }

    /// <summary>
    /// Platform control runs at physics rate, and not at all during GruntCombat.
    /// </summary>
    private void FixedUpdate()
    {
        if (this.CurrentGPState != GameplayStates.Platforming)
        {
            return;
        }
        this.updatePlatformControl();
    }

    public void ChangeState(GameplayStates newState)
    {
        this.currentGPstate = newState;
    }

    private void updatePlatformControl()
    {
        if ((this.mPlayer && this.mHasControl))
        {
            this.mPlayer.Walk(this.walk_direction);
            // Keeps AttackBox on the facing side: x becomes |x| * walk_direction. For example, x
            // 0.8 while facing -1 becomes -0.8.
            this.AttackBox.transform.localPosition = new Vector3((Mathf.Abs(this.AttackBox.transform.localPosition.x) * this.walk_direction), this.AttackBox.transform.localPosition.y, this.AttackBox.transform.localPosition.z);
            // A jump is dropped, not deferred, when a turn is pending, the hero is being hit or
            // capado is set. Inside a jumper it waits.
            if ((this.DoJump && !this.inJumper))
            {
                if (((!this.mustChangeDirection && !this.aController.OnHit()) && !this.capado))
                {
                    this.mPlayer.Jump();
                    this.DoJump = false;
                }
                else
                {
                    this.DoJump = false;
                }
            }
            if ((this.DoAttack && !this.inJumper))
            {
                // An attack is refused while a turn is pending, while sliding or while capado is
                // set.
                if (((!this.mustChangeDirection && !this.mPlayer.IsSliding()) && !this.capado))
                {
                    this.mPlayer.Hit();
                }
                else
                {
                    this.DoAttack = false;
                }
            }
        }
        else
        {
            // Without control, the hero keeps walking out at level end. Otherwise queued input is
            // cleared so it cannot fire when control returns.
            if (GameManager.Instance.LevelManager.EndLevel)
            {
                this.mPlayer.Walk(this.walk_direction);
            }
            else
            {
                this.DoAttack = false;
                this.DoJump = false;
            }
        }
        // Turns are delayed until the hero is grounded, not climbing and not mid-attack, unless the
        // turn follows a jumper or comes while the hero is being hit.
        if ((((!this.mPlayer.IsOnAir() && !this.mPlayer.IsClimbing()) && this.mustChangeDirection) && !this.aController.getHitting()))
        {
            // Clearing the request before InverseDirection makes each request flip the direction
            // exactly once.
            this.fromJumper = false;
            this.mustChangeDirection = false;
            this.InverseDirection();
        }
        else
        {
            if ((((this.fromJumper && this.mustChangeDirection) || (this.mustChangeDirection && !this.aController.HittedOver()))))
            {
                this.fromJumper = false;
                this.mustChangeDirection = false;
                this.InverseDirection();
            }
        }
    }

    /// <summary>
    /// Shared by both hit entry points. backwards picks the knockback direction, and KeepSticky is
    /// passed on to PlatformerPhysics.
    /// </summary>
    private void SetHit(string name, Vector3 position, bool backwards, bool KeepSticky)
    {
        if ((GameManager.Instance.LevelManager.EndLevel || (this.dead || this.onDeadAnimation)))
        {
            return;
        }
        // Every hit, armored or not, clears the level's Intact score flag and swaps the first
        // in-game medal sprite.
        this.levelManager.Score.Intact = false;
        if (GameManager.Instance.MenuManager)
        {
            GameManager.Instance.MenuManager.InGameMedals[0].spriteName = "medalla-corazon-black";
            GameManager.Instance.MenuManager.InGameMedalsFx[0].SetActive(true);
        }
        // Control stays removed until something calls GiveControl again.
        this.RemoveControl();
        this.aController.PlayerHitted();
        // The armor absorbs this hit: the hero survives, Armored is cleared and the event reports
        // Killed as false.
        if (GameManager.Instance.Armored)
        {
            MissionsManager.Instance.Setter_Get_naked_X_times();
            GameManager.Instance.Armored = false;
            if (backwards)
            {
                this.mPlayer.HitPlayer(KeepSticky);
            }
            else
            {
                this.mPlayer.HitPlayerForward(KeepSticky);
            }
            Dictionary<string, string> hitParams = new Dictionary<string, string>();
            hitParams.Add("Actor", name);
            hitParams.Add("Position", position.ToString());
            hitParams.Add("Killed", "false");
            GameManager.Instance.flurryManager.SendEvent("PLAYER HITTED", hitParams);
            this.armor.parent = null;
            this.armor.gameObject.SetActive(false);
            this.armorBreakable.gameObject.SetActive(true);
            // armorEffect is unparented so it stays where the hit happened instead of following
            // the hero.
            this.armorEffect.parent = null;
            // Each piece with a rigidbody becomes non-kinematic and gets the same random vector as
            // force and torque. x and y fall in [-1,1] but z only in [-0.2,0.2], so pieces scatter
            // mostly in the play plane, scaled by 400.
            int i = 0;
            while ((i < this.armorBreakable.childCount))
            {
                if ((this.armorBreakable.GetChild(i).rigidbody != null))
                {
                    this.armorBreakable.GetChild(i).rigidbody.isKinematic = false;
                    Vector3 forceDir = new Vector3(UnityEngine.Random.Range(-1f, 1f), UnityEngine.Random.Range(-1f, 1f), UnityEngine.Random.Range(-0.2f, 0.2f));
                    this.armorBreakable.GetChild(i).rigidbody.AddForce((forceDir * this.armorForce));
                    this.armorBreakable.GetChild(i).rigidbody.AddTorque((forceDir * this.armorForce));
                }
                i++;
            }
        }
        else
        {
            // Without armor the same hit kills, keeping the knockback direction.
            this.KillPlayer(name, position, false, backwards);
        }
    }

    /// <summary>
    /// A backward hit is ignored after level end, during the death animation, or when aController
    /// reports the hero as not vulnerable.
    /// </summary>
    public void HitPlayer(string name, Vector3 position, bool keepSticky)
    {
        if ((GameManager.Instance.LevelManager.EndLevel || this.onDeadAnimation))
        {
            return;
        }
        if (this.aController.IsVulnerable)
        {
            this.SetHit(name, position, true, keepSticky);
        }
    }

    /// <summary>
    /// keepSticky defaults to true.
    /// </summary>
    public void HitPlayer(string name, Vector3 position)
    {
        this.HitPlayer(name, position, true);
    }

    /// <summary>
    /// Forward counterpart of HitPlayer; it also ignores hits once dead is set.
    /// </summary>
    public void HitPlayerForward(string name, Vector3 position, bool KeepSticky)
    {
        if ((GameManager.Instance.LevelManager.EndLevel || (this.dead || this.onDeadAnimation)))
        {
            return;
        }
        if (this.aController.IsVulnerable)
        {
            this.SetHit(name, position, false, KeepSticky);
        }
    }

    public void HitPlayerForward(string name, Vector3 position)
    {
        this.HitPlayerForward(name, position, true);
    }

    /// <summary>
    /// Kills regardless of armor or vulnerability. It cancels climbing and applies knockback before
    /// PlayerDeath starts, and inmediate skips every wait there.
    /// </summary>
    public void KillPlayer(string name, Vector3 position, bool inmediate, bool backWards)
    {
        if ((GameManager.Instance.LevelManager.EndLevel || (this.dead || this.onDeadAnimation)))
        {
            return;
        }
        this.mPlayer.SetClimb(false);
        this.aController.PlayerHitted();
        if (backWards)
        {
            this.mPlayer.HitPlayer();
        }
        else
        {
            this.mPlayer.HitPlayerForward();
        }
        Dictionary<string, string> hitParams = new Dictionary<string, string>();
        hitParams.Add("Actor", name);
        hitParams.Add("Position", position.ToString());
        hitParams.Add("Killed", "true");
        GameManager.Instance.flurryManager.SendEvent("PLAYER HITTED", hitParams);
        base.StartCoroutine(this.PlayerDeath(inmediate));
    }

    /// <summary>
    /// Knockback defaults to backwards.
    /// </summary>
    public void KillPlayer(string name, Vector3 position, bool inmediate)
    {
        this.KillPlayer(name, position, inmediate, true);
    }

    /// <summary>
    /// Unless levelManager.zeus_used is set, deactivates every Enemy-tagged object named exactly
    /// "JumperEnemy".
    /// </summary>
    public void StartRunning()
    {
        if (!this.levelManager.zeus_used)
        {
            GameObject[] enemies = GameObject.FindGameObjectsWithTag("Enemy");
            int i = 0;
            while ((i < enemies.Length))
            {
                if ((enemies[i].name == "JumperEnemy"))
                {
                    enemies[i].SetActive(false);
                }
                i++;
            }
        }
    }

    /// <summary>
    /// A normal platforming death waits 0.4 + 0.4 + 1 = 1.8 s before dead is set, and the camera is
    /// told after 0.8 s. With inmdiate, nothing yields, so it all completes inside StartCoroutine.
    /// </summary>
    public IEnumerator PlayerDeath(bool inmdiate)
    {
        this.onDeadAnimation = true;
        this.RemoveControl();
        this.aController.PlayerDied();
        this.levelManager.PlayerDied();
        if (!inmdiate)
        {
            yield return new WaitForSeconds(0.4f);
        }
        if ((this.CurrentGPState == GameplayStates.Platforming) && (!inmdiate && !this.inVoid))
        {
            yield return new WaitForSeconds(0.4f);
        }
        CameraController mainCamera = FindObjectOfType(typeof(CameraController)) as CameraController;
        mainCamera.SetPerseus_is_dead(true);
        if (!inmdiate)
        {
            yield return new WaitForSeconds(1f);
        }
        this.dead = true;
    }

    /// <summary>
    /// Undoes an armor break or death: armor is shown, and pieces are hidden and reset to their
    /// parent's origin with zero velocity. Control is left unchanged; GiveControl grants it.
    /// </summary>
    public void PrepareStartLevel()
    {
        this.armor.gameObject.SetActive(true);
        this.armorBreakable.gameObject.SetActive(false);
        this.dead = false;
        this.onDeadAnimation = false;
        this.inVoid = false;
        this.aController.ResetAnimationStates();
        int i = 0;
        while ((i < this.armorBreakable.childCount))
        {
            if ((this.armorBreakable.GetChild(i).rigidbody != null))
            {
                this.armorBreakable.GetChild(i).rigidbody.velocity = Vector3.zero;
                this.armorBreakable.GetChild(i).transform.localPosition = Vector3.zero;
                this.armorBreakable.GetChild(i).rigidbody.isKinematic = false;
            }
            i++;
        }
    }

    public void PrepareEndLevel()
    {
        // Makes updatePlatformControl refuse any further jumps and attacks.
        this.capado = true;
    }

    public void PrepareGruntGameplay(Transform combatTransform)
    {
        // Places the animated model at the combat spot; switching to GruntCombat stops
        // FixedUpdate's platform control.
        this.aController.animatedPlayerModel.position = combatTransform.position;
        this.ChangeState(GameplayStates.GruntCombat);
        this.aController.InitialzieGruntMode();
        this.mPlayer.SetGrunt(true);
    }

    /// <summary>
    /// Moves the hero to the target and sets the teleport flag on both animation and physics.
    /// EndTeleport clears both flags.
    /// </summary>
    public void StartTeleport(Transform _trans)
    {
        this.transform.position = _trans.position;
        this.aController.teletransport = true;
        this.mPlayer.SetTeletransport(true);
    }

    public void EndTeleport()
    {
        this.aController.teletransport = false;
        this.mPlayer.SetTeletransport(false);
    }

    public void ChangeDirection()
    {
        // Only queues the turn; updatePlatformControl performs it once its conditions allow.
        this.mustChangeDirection = true;
    }

    public float GetWalkDirection()
    {
        return this.walk_direction;
    }

    /// <summary>
    /// Refused while dying or dead. The rigidbody becomes non-kinematic only when the hero has no
    /// parent transform.
    /// </summary>
    public void GiveControl()
    {
        if (!this.dead && !this.onDeadAnimation)
        {
            this.mHasControl = true;
            if ((transform.parent == null))
            {
                this.rigidbody.isKinematic = false;
            }
        }
    }

    public void RemoveControl()
    {
        this.mHasControl = false;
    }

    public bool HasControl()
    {
        return this.mHasControl;
    }

    public void ForceDirection(float dir)
    {
        // Also cancels any queued turn, so a pending ChangeDirection cannot invert the forced
        // direction.
        this.walk_direction = dir;
        this.mustChangeDirection = false;
    }

    public void InverseDirection()
    {
        this.walk_direction *= -1;
    }

    public bool IsDead()
    {
        return this.dead;
    }

    public bool OnDeadAnimation()
    {
        return this.onDeadAnimation;
    }
}
