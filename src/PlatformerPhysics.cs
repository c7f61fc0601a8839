/*
 * Drives a rigidbody character each physics step. Walk, Jump, Hit, the HitPlayer variants and the
 * hang and jumper calls set flags and velocities, and the next FixedUpdate reads them. FixedUpdate
 * does one of three things: it zeroes motion when control is withheld, pins the body under a
 * hanger while hanging, or runs the wall, ground, jump, gravity and friction passes in that order.
 * It then advances any ledge climb. State is shared through private flags plus climb and elevator
 * target positions, where Vector3.zero means no target. Start fetches the animation and character
 * controllers that nearly every other method calls, so it must run first.
 */
using UnityEngine;

//a simple platformer physics component that supports wall sliding nad jumping
public class PlatformerPhysics : MonoBehaviour
{

	//===Adjustable parameteres, changes how everything behaves===

	public float _airAttackCooldown;
	/// <summary>
	/// Set by Hit when an air attack starts; while true, FixedUpdate counts airAttackCooldown down
	/// and clears both once it reaches zero or the character touches ground or a wall.
	/// </summary>
	[HideInInspector]
	public bool activate_air_cooldown = false;
	/// <summary>
	/// Gravity multiplier ApplyGravity uses during a hurt air attack while airAttacked is still 0.
	/// </summary>
	public float airAttackFirstGravity;
	//The acceleration of the character when walking, lowering it makes the character more loose and sliddery
	[HideInInspector]
	public float accelerationWalking = 35.0f;

	//The acceleration of the character when using sprint, same as above.
	[HideInInspector]
	public float accelerationSprinting = 60.0f;

	//walk speed of the character (m/s)
	public float SpeedWalking = 4.5f;

	/// <summary>
	/// Downward speed limit while wall sliding: ApplyGravity clamps velocity.y to minus this value
	/// instead of adding more gravity.
	/// </summary>
	public float SpeedWallSlide = 3.5f;
	
	/// <summary>
	/// Horizontal speed cap in ApplyMovementFriction while sliding, and also while sprinting.
	/// </summary>
	public float SpeedSliding = 4.5f;

	//minimum speed to start an attack
	[HideInInspector]
	public float minSpeedAttacking = 1.5f;

	//the closer this is to 1 the faster you will slow down when not accelerating
	[HideInInspector]
	public float moveFriction = 0.9f;

	/// <summary>
	/// Replaces moveFriction in the ground damping lerp while sliding, so with no input a slide
	/// keeps only 10% of its forward speed per step.
	/// </summary>
	[HideInInspector]
	public float slideFriction = 0.1f;

	/// <summary>
	/// Gravity multiplier added each step while wall sliding below the SpeedWallSlide limit.
	/// </summary>
	[HideInInspector]
	public float wallSlideFriction = 0.8f;

	//the speed the player will decelerate at, the lower, the more chance of sliding
	[HideInInspector]
	public float speedToStopAt = 5.0f;

	//the closer this is to 1 the less air resistance you will have
	[HideInInspector]
	public float airFriction = 0.98f;

	//the maximum sloope in degrees that the character will try to run up
	public float maxGroundWalkingAngle = 60.0f;

	//the force of the characters jump, applied nromal to the walking direction of the ground
	public float jumpVelocity = 2;
	
	//the angle the character will jump at
	public float jumpAngle = 43.5f;

	/// <summary>
	/// Used when jumping with almost no horizontal speed, or when touching wall and ground at once.
	/// The code rotates by 90 minus this angle, so 90 gives a straight-up jump.
	/// </summary>
	public float stuckJumpAngle = 90.0f;
	
	/// <summary>
	/// With the defaults the stuck jump is straight up at 1.25*1.41*4.5, about 7.93 m/s.
	/// </summary>
	public float stuckJumpVelocity = 1.25f;
	
	/// <summary>
	/// Speed of the purely horizontal push away from the wall on the step a wall jump starts, and
	/// the length of the angled vector in the steps that follow.
	/// </summary>
	public float wallJumpVelocity = 6.5f;
	
	/// <summary>
	/// With the defaults the sustained wall jump vector is (6.5*cos65, 6.5*sin65), about (2.75,
	/// 5.89) before its x sign is set.
	/// </summary>
	public float wallJumpAngle = 65.0f;

	/// <summary>
	/// Used instead of the wall jump values while isInWallJumping is set; with the defaults, about
	/// (6.83, 1.52) before the x sign.
	/// </summary>
	public float wallSpeedJumpVelocity = 7.0f;
	
	public float wallSpeedJumpAngle = 12.5f;

	/// <summary>
	/// Horizontal speed set when letting go of a hanger, and the base length of the sustained swing
	/// jump.
	/// </summary>
	public float SwingJumpVelocty = 2.5f;
	
	/// <summary>
	/// Starting value of currentSwingJumpAngle each time Hang is called.
	/// </summary>
	public float SwingJumpAngle = 26.0f;

	public float LowSwingAngleFactor = 0.5f;

	public float LowSwingJumpFactor = 0.5f;
	
	/// <summary>
	/// The sustained slide jump uses 90 minus this angle, like the normal jump.
	/// </summary>
	public float SlideJumpAngle = 45.0f;

	/// <summary>
	/// Jumping out of a slide first sets horizontal speed to plus or minus this value, then uses it
	/// as the base of the sustained slide jump.
	/// </summary>
	public float SlideJumpVelocity = 5.0f;

	/// <summary>
	/// Knockback angle and speed used by both HitPlayer variants; a 35 degree rotation of a 12 m/s
	/// vector gives about 9.83 m/s sideways and 6.88 m/s up.
	/// </summary>
	public float hitjumpAngle = 35.0f;
	public float hitJumpVelocity = 12.0f;
	
	/// <summary>
	/// Bounce used by JumpAttack; equal to the default jump values, so both produce the same
	/// launch.
	/// </summary>
	public float enemyJumpAngle = 43.5f;
	public float enemyJumpVelocity = 2.0f;

	/// <summary>
	/// Seconds of air time after which UpdateJumping starts the long-jump animation and
	/// ApplyGravity switches to falling gravity even while rising.
	/// </summary>
	public float TimeToRoll = 1f; //tiempo necesario para activar la roll

	//whether this character can jump off walls
	private bool canWallJump = true;

	//wheteher the playe can climb into a platform infront
	private bool canClimb = true;

	//how long the character will still be able to jump after leaving the wall
	//allows for leeway when the player is close to the wall but pressed the jump key a bit too late
	private float wallStickyness = 0.5f;

	/// <summary>
	/// Number of physics steps a jump keeps being sustained; Jump and Hang preset mJumpFramesLeft
	/// to this, and UpdateJumping counts it down by one per step.
	/// </summary>
	[HideInInspector]
	public int jumpTimeFrames = 15;

	//upwards gravity multiplier, lower means floatier jumps
	//higher means more tight jumps: (frames in air = 1/2+sqroot(1/4+2*height*gravity)
	[HideInInspector]
	public float gravityMultiplier = 3.5f;

	/// <summary>
	/// Extra multiplier on top of gravityMultiplier when falling or after TimeToRoll: 3.5*3 gives
	/// 10.5 times gravity, against 3.5 times while rising.
	/// </summary>
	[HideInInspector]
	public float FallingGravity = 3f;

	public float HangSpeed = 400f;

	/// <summary>
	/// Local-space target for riding an elevator wall; zero means none. Update moves toward it at 1
	/// unit per second while on a wall.
	/// </summary>
	private Vector3 elevator_objective_position = Vector3.zero;

	/// <summary>
	/// Gravity multiplier during a hurt air attack once airAttacked is above 1.
	/// </summary>
	public float airAttackSecondGravity = 3f;

	/// <summary>
	/// World position a ledge climb moves toward; zero means not climbing. While set, landing
	/// momentum and the loss-of-ground reset are suspended.
	/// </summary>
	private Vector3 climb_objective_position = Vector3.zero;
	//===User inputs===
	private bool mOnGround = false; // true if the character is within 
	private bool mSprinting = false; //true if the character should be sprinting
	private bool mInJump = false; // true if the character has started to jump, but may not have released jump yet
	/// <summary>
	/// Set while launched by Jumper; cleared on landing, wall contact, hanging, hits and air
	/// attacks. While set, the speed cap is lifted and cController.capado stays true.
	/// </summary>
	private bool mInJumper = false;
	private bool mJumpPressed = false; // true if jump has been pressed yet

	//===Private Variables==-==
	private int mJumpFramesLeft = 0; // how long the jump will continue for if the user continues sustaining it
	
	//the direction the character will walk when pressing a direction-key
	private Vector3 mGroundDirection = Vector3.right;

	/// <summary>
	/// While true, FixedUpdate calls UpdateHanging instead of the normal passes.
	/// </summary>
	private bool mHang = false;
	

	/// <summary>
	/// While true, FixedUpdate skips the normal physics passes; while dead, it also stops the
	/// zeroing of velocity.
	/// </summary>
	[HideInInspector]
	public bool mGrunt = false;

	/// <summary>
	/// While true, FixedUpdate skips the normal physics passes.
	/// </summary>
	private bool mTeletransport = false;

	/// <summary>
	/// Set in HitGround on ground tagged Slideable; cleared by jumping, leaving the ground or
	/// landing on other ground.
	/// </summary>
	private bool mSlide = false;

	/// <summary>
	/// Set only by HitWall for airborne contact with a wall not tagged NoSlideable; selects the
	/// wall slide branch in ApplyGravity.
	/// </summary>
	private bool mWallSlide = false; 
	/// <summary>
	/// Set on touching a StickyWall; ApplyGravity then zeroes velocity instead of applying gravity,
	/// until Jump, a hit or losing the wall clears it.
	/// </summary>
	private bool mStickyWall = false;

	/// <summary>
	/// Set by StartClimbing; UpdateClinbInfo moves the body only when this and
	/// climb_objective_position are both set.
	/// </summary>
	private bool mClimb = false;
	
	private bool mOnWall = false; // whether the character is stuck on a wall

	private bool mWallIsOnRightSide = false; //whether the wall is on the right (character may switch sides during jump)
	private float mWallStickynessLeft = 0f; //how long the character will still be able to jump for

	private bool mGoingRight = true; //whether the character is facing to the right or to the left

	/// <summary>
	/// A value from 0 to 1, not a bool: Walk sets it to 1 minus the input size, and
	/// ApplyMovementFriction resets it to 1, so 1 means no input this step.
	/// </summary>
	private float mStoppingForce = 0; //whether the character is decelerating

	private float mCharacterHeight = 0f; //the computed height of the character
	private float mCharacterWidth = 0f; //the computed width of the character
	private Vector3 mStartPosition; //the position where this character started at

	/// <summary>
	/// Reset turns this into a number for cController.ForceDirection.
	/// </summary>
	private Direction_ mStartDirection = Direction_.Right;

	/// <summary>
	/// Lets Hit start an air attack even while wall sliding.
	/// </summary>
	[HideInInspector]
	public bool isOnDoor;
	//===Return Stats===

	private float currentSwingJumpAngle;
	/// <summary>
	/// Seconds spent in the air; reset whenever the character is on ground or wall and at each
	/// jump, hang release or jumper launch.
	/// </summary>
	private float currentJumpTime;

	/// <summary>
	/// Fetched in Start; almost every state change in this class is reported to it.
	/// </summary>
	AnimationController aController;
	CharController cController;
	Hanger hanger;

	/// <summary>
	/// Picked from the hanger's jump direction when letting go, and decides the sign of the release
	/// speed.
	/// </summary>
	bool jumpLeft;

	/// <summary>
	/// Switches the sustained wall jump to the wallSpeedJump values and lifts the horizontal speed
	/// cap.
	/// </summary>
	[HideInInspector]
	public bool isInWallJumping;
	/// <summary>
	/// Last x used to accumulate walked distance; Walk adds the absolute x change to
	/// cController.distance each call while grounded and off any wall.
	/// </summary>
	private float original_x; //start x position for walking
	/// <summary>
	/// Same as original_x, but for cController.distance_slide; reset where a slide starts.
	/// </summary>
	private float original_x_slide; //start x position for walking

	/// <summary>
	/// Checks the components the raycasts and forces depend on, records the respawn point, caches
	/// the collider size, fetches the two controllers, and resets the walked distance and the
	/// landing momentum counter.
	/// </summary>
	public void Start()
	{

		// A negative cooldown means no air-attack cooldown is running.
		airAttackCooldown = -1f;

		//check if rigidbody is present
		if( !rigidbody )
		{
			Debug.LogError( "The PlatformerPhysics component requires a rigidbody." );
			this.enabled = false;
		}
		//check if collider is present
		if( !collider || collider.GetType() != typeof(BoxCollider) )
		{
			Debug.LogError( "The PlatformerPhysics component requires a box collider." );
			this.enabled = false;
		}
		//check that the user has set up the rigidbody correctly
		if( rigidbody.useGravity )
		{
			Debug.LogWarning( "You should turn off 'use gravity' on the platformer rigidbody. This will give strange behaviour." );
		}

		// Reset teleports back here; SetRespawnPoint can replace it.
		mStartPosition = transform.position;

		// Must come before any physics step, because every ray offset is derived from the cached
		// height and width.
		RecalcBounds();

		// Looked up by type name; later code assumes both controllers are present.
		aController = this.GetComponent("AnimationController") as AnimationController;
		cController = this.GetComponent("CharController") as CharController;
		original_x = transform.position.x;
		cController.distance = 0f;

		// Arms the landing momentum counter so the first landing preserves velocity for the full
		// count.
		currentVelFrameCount = preserveVelFrameCount;
	}

	//Reset is called when the player is in editor and resets the component, useful for repeated testing
	public void Reset()
	{
		rigidbody.isKinematic = false;
		// Released before mInJumper is cleared below; afterwards the condition could no longer be
		// tested.
		if(mInJumper)
			cController.capado = false;

		isOnDoor = false;

		mOnGround = false;
		mSprinting = false;
		mGroundDirection = Vector3.right;
		mInJump = false;
		mInJumper = false;
		mJumpPressed = false;
		mJumpFramesLeft = 0;
		mOnWall = false;
		mStickyWall = false;
		mWallIsOnRightSide = false;
		mStoppingForce = 0;
		transform.position = mStartPosition;
		rigidbody.velocity = Vector3.zero;
		mGoingRight = true;
		
		airAttackCooldown = -1f;
		isInWallJumping = false;
		playerHitted = false;

		float newDirection = 0;
		// The enum value is cast to a number; 0 becomes -1, the value ForceDirection receives for
		// left elsewhere in this class, and any other value is passed unchanged.
		newDirection = (int)mStartDirection;

		if(newDirection == 0)
		{
			newDirection = -1;
		}
		cController.ForceDirection(newDirection);
		mHang = false;
	}

	/// <summary>
	/// Rides an elevator wall: while on a wall with a target set, it moves toward the target and
	/// signals arrival once; leaving the wall drops the target.
	/// </summary>
	void Update()
	{
		if(IsOnWall() && elevator_objective_position != Vector3.zero)
		{
			// Moves in local space, so the motion follows the parent wall the character was
			// attached to in HitWall.
			transform.localPosition = Vector3.MoveTowards(transform.localPosition, elevator_objective_position, Time.deltaTime * 1f);

			// Exact equality works because MoveTowards returns the target itself once it is within
			// one step.
			if(transform.localPosition == elevator_objective_position)
			{
				aController.ElevatorReached();
				elevator_objective_position = Vector3.zero;
			}
		}
		else
		{
			elevator_objective_position = Vector3.zero;
		}
	}

	public void UpdateIKInfo()
	{
	}
	/// <summary>
	/// Factor read from the animation controller and multiplied by SpeedWalking to give the
	/// horizontal lunge speed during attacks and star running.
	/// </summary>
	private float currentAttackAccel;

	/// <summary>
	/// Air attacks since last touching ground or wall. ApplyGravity picks the first gravity at 0,
	/// normal gravity at 1 and the second gravity above that. FixedUpdate and JumpAttack reset it
	/// to 0.
	/// </summary>
	[HideInInspector]
	public int airAttacked = 0;
	/// <summary>
	/// Set on landing; for a few steps FixedUpdate restores the previous step's x velocity, clamped
	/// to SpeedWalking. Landing at 6 m/s keeps 4.5 m/s for 3 steps.
	/// </summary>
	private bool preserveVelocity = false;
	//how many frames the character will be able to preserve their velocities after landing, by using momentum
	private int currentVelFrameCount;
	private int preserveVelFrameCount = 3;
	/// <summary>
	/// Velocity at the end of the previous FixedUpdate, read back while preserveVelocity is set.
	/// </summary>
	private Vector3 prevVelocity;

	
	
	/// <summary>
	/// Moves the climb along: the fraction is elapsed seconds times 9.2 divided by the
	/// start-to-target distance. For a 1.5 unit climb, 0.1 s gives 0.61. Each step slerps from the
	/// current position by that fraction, so motion speeds up, and FinishClimb runs once the
	/// fraction reaches 1.
	/// </summary>
	void UpdateClinbInfo()
	{
		if(climb_objective_position != Vector3.zero && mClimb)
		{
			climbLength = Vector3.Distance(climbStartPos, climb_objective_position);

			float distCovered = (Time.time - climbStartTime) * 9.2f;
			float fracJourney = distCovered / climbLength; 
			transform.position = Vector3.Slerp(transform.position, climb_objective_position, fracJourney);
			if(fracJourney >= 1.0f)
			{
				FinishClimb();
			}
	
		}
		else if(mClimb)
		{
			climb_objective_position = Vector3.zero;
		}

	}

	/// <summary>
	/// Runs once per physics step; the order of the passes below matters, since each reads flags
	/// the one before it set.
	/// </summary>
	void FixedUpdate()
	{
		// Momentum is not restored while a climb target is set, so the climb path is not pushed
		// sideways.
		if(preserveVelocity && climb_objective_position == Vector3.zero)
		{
			Vector3 newVelocity = rigidbody.velocity;
			newVelocity.x = prevVelocity.x;

			newVelocity.x = Mathf.Clamp(newVelocity.x, -SpeedWalking, SpeedWalking);

			rigidbody.velocity = newVelocity;

			currentVelFrameCount--;

			if(currentVelFrameCount <= 0)
			{
				preserveVelocity = false;
				currentVelFrameCount = preserveVelFrameCount;
			}
		}

		// Any ground or wall contact re-arms air attacks.
		if(!IsOnAir() || IsOnGround() || IsOnWall())
		{
			airAttacked = 0;
		}

		if(activate_air_cooldown)
		{
			airAttackCooldown -= Time.deltaTime;

			// The cooldown also ends at once on touching ground or a wall, not only when its time
			// runs out.
			if(airAttackCooldown <= 0f || !IsOnAir() || IsOnGround() || IsOnWall())
			{
				airAttackCooldown = -1f;
				activate_air_cooldown = false;
			}
		}

		// Lets a hang, jump, jumper launch or finished hit during a slide end the hit state early.
		if(playerHitted)
		{
			checkHittedState();
		}
		// No control and not being hit, or dead and not grunting: motion is stopped and none of
		// the passes run.
		if((!cController.HasControl() && !cController.IsDead() && !playerHitted) || (cController.IsDead() && !mGrunt))
		{
			//zero inputs:
			Vector3 og_velocity = rigidbody.velocity;

			og_velocity.x = 0f;
			og_velocity.y = 0f;
			// Velocity writes are skipped on a kinematic body.
			if(!rigidbody.isKinematic)
				rigidbody.velocity = og_velocity;
			if(!cController.IsDead())
				aController.SetMovementVelocity( new Vector2( Mathf.Abs(og_velocity.x), og_velocity.y ) );
		}
		else if((!IsHanging() && !mGrunt) && !mTeletransport)
		{
			if(canWallJump)
				UpdateWallInfo();
			UpdateGroundInfo();
			UpdateJumping();
			ApplyGravity();
			ApplyMovementFriction();
		}
		else if(IsHanging())
		{
			UpdateHanging();
		}

		// Recorded after all passes so that landing momentum restores the velocity the previous
		// step ended with.
		prevVelocity = rigidbody.velocity;

		// Runs in every branch, so a climb keeps moving even while control is withheld.
		UpdateClinbInfo();
	}

	private Vector3 climbStartPos;
	private float climbStartTime;
	private float climbLength;
	/// <summary>
	/// Starts the climb timer; the climb only moves once UpdateWallInfo has also set
	/// climb_objective_position.
	/// </summary>
	public void StartClimbing()
	{
		mClimb = true;
		climbStartPos = transform.position;
		climbStartTime = Time.time;
	}

	/// <summary>
	/// Hanging, any jump or jumper launch, or a slide whose hit animation has finished ends the hit
	/// state and gives control back.
	/// </summary>
	private void checkHittedState()
	{
		if(mHang || mInJump || mInJumper || (mSlide && aController.HittedOver()))
		{
			playerHitted = false;
			cController.GiveControl();
		}
	}

	/// <summary>
	/// Called with a signed input where the sign picks left or right and the size scales
	/// acceleration. It accumulates walked and slid distance, handles stepping off a sticky wall,
	/// accelerates along the ground, turns the character, and then lets attack lunges and run
	/// grunts override horizontal speed.
	/// </summary>
	public void Walk( float direction )
	{
		if(mOnGround && !mOnWall)
		{
			cController.distance += Mathf.Abs(original_x - transform.position.x);
			original_x = transform.position.x;
		}


		if(mOnGround && !mOnWall && mSlide)
		{
			cController.distance_slide += Mathf.Abs(original_x_slide - transform.position.x);
			original_x_slide = transform.position.x;
		}
		// While stuck to a wall, pushing away drains stickiness by one fixed step per call: with
		// 0.5 s and a 0.02 s step, that takes 25 calls. Returning early keeps the input from
		// accelerating the body meanwhile.
		if( mOnWall && mWallStickynessLeft > 0 ) //stuck to the wall, check to see if user is stepping off
		{

			if( (mWallIsOnRightSide && direction < 0 ) || (!mWallIsOnRightSide && direction > 0 ) )
			{
				mWallStickynessLeft -= Time.fixedDeltaTime;
			}

			if( mWallStickynessLeft <= 0 ) //started to fall off
			{
				SendAnimMessage( "ReleasedWall" );
			}

			return;
		}

		
		float accel = accelerationWalking;
		
		if( mSprinting ) {
			accel = accelerationSprinting;
		}

		// Force along the ground direction, so on a slope the push follows the slope. An input of
		// 0.3 leaves a stopping force of 0.7 for the friction pass.
		rigidbody.AddForce(mGroundDirection*direction*accel, ForceMode.Acceleration);
		mStoppingForce = 1-Mathf.Abs( direction );
		
		// Turns only on a sign change; a slide ends its turn animation, and during a hit the
		// facing is forced instead of sent as a message.
		if(direction < 0 && mGoingRight) {
			mGoingRight = false;
			if(mSlide)
				aController.EndTurn(cController.GetWalkDirection());
			else if(!playerHitted)
				SendAnimMessage ("GoLeft");
			else
				aController.ForceLeft();
		}
		if(direction > 0 && !mGoingRight) {
			mGoingRight = true;
			
			if(mSlide)
				aController.EndTurn(cController.GetWalkDirection());
			else if(!playerHitted)
				SendAnimMessage ("GoRight");
			else
				aController.ForceRight();
		}

		// Attack lunge overwrites horizontal speed. It is skipped while hanging, during a repeated
		// air attack, during any jump or jumper launch, or while capado is set.
		if(aController.getHitting() || aController.IsHurting())
		{
			if(!mHang && !(aController.IsInAirAttackState() && airAttacked>0))
			{
				if(!mInJump && !mInJumper && !cController.capado)
				{
					mInJumper = false;
					currentAttackAccel = aController.GetAttackAccel();
					Vector3 current_velocity = rigidbody.velocity;
					current_velocity.x = SpeedWalking*currentAttackAccel*cController.GetWalkDirection();
					rigidbody.velocity = current_velocity;
				}
			}
		}

		// The sign of the run grunt speed comes only from GetGruntAccel; the walk direction is not
		// used.
		if(aController.mOnRunGrunt)
		{
			Vector3 current_velocity = rigidbody.velocity;
			current_velocity.x = SpeedWalking*aController.GetGruntAccel();
			rigidbody.velocity = current_velocity;
		}
		

	}

	/// <summary>
	/// Launch by an external jumper: clears air-attack and momentum state, faces the target
	/// direction, teleports to new_position and sets velocity to the rotated upward force. A -90
	/// degree rotation about forward turns (0, 5, 0) into (5, 0, 0), a horizontal launch.
	/// </summary>
	public void Jumper(Quaternion rotation, float jump_force, Direction_ targetDirection, Vector3 new_position)
	{
		mInJumper = true;
		// Stays set until landing, wall contact, a hit, an air attack, JumpAttack or Reset
		// releases it.
		cController.capado = true;
		currentJumpTime = 0f;
		airAttackCooldown = -1f;
		activate_air_cooldown = false;

		airAttacked = 0;
		preserveVelocity = false;
		rigidbody.velocity = Vector3.zero;
		aController.CancelAttack();
		aController.StartedJump(true);

	

		if(targetDirection == Direction_.Right)
		{
			cController.ForceDirection(1f);
			aController.ForceRight();

		}
		else
		{
			cController.ForceDirection(-1f);
			aController.ForceLeft();
		}

		Vector3 final_force = rotation * new Vector3(0f, jump_force, 0f);

		// A launch pointing downward starts one collider height lower.
		if(final_force.y >= 0)
		{
			this.rigidbody.transform.position = new_position;
		}
		else
		{
			this.rigidbody.transform.position = new_position - new Vector3(0f, this.rigidbody.collider.bounds.size.y, 0f);
		}

		rigidbody.velocity = final_force;
	}


	/// <summary>
	/// On the ground and off any wall this starts a ground attack. Otherwise only the first air
	/// attack since touching ground or wall counts: it sets airAttacked to 1 even when the
	/// animation does not start.
	/// </summary>
	public void Hit()
	{
		if(!IsHanging() && !mSlide)
		{
			
			if(IsOnGround() && !IsWallSliding())
			{
				aController.PlayerAttack();
				
			}
			else if(airAttacked < 1)
			{
				airAttacked = 1;
				mInJumper = false;
				// Reads as (no cooldown running and not wall sliding) or (wall sliding on a door);
				// it zeroes vertical speed so the attack starts level.
				if(airAttackCooldown <= 0f && !activate_air_cooldown && !IsWallSliding() || (IsWallSliding() && isOnDoor))
				{
					activate_air_cooldown = true;
					airAttackCooldown = _airAttackCooldown;
					Vector3 current_velocity = rigidbody.velocity;
					current_velocity.y = 0f;
					rigidbody.velocity = current_velocity;
					aController.PlayerAirAttack();
				}
				
			}
		
		
		}

		// The attack request is consumed on every call, whether or not an attack started.
		cController.DoAttack = false;
		
	
	}

	public void HitPlayer()
	{
		HitPlayer(true);
	}

	/// <summary>
	/// Backward knockback. When keepSticky is true the wall flags are cleared first, so the
	/// turn-around below only happens when it is false. The knockback is reapplied even if already
	/// hit. Facing right gives about (-9.83, 6.88), facing left about (9.83, 6.88).
	/// </summary>
	public void HitPlayer(bool keepSticky)
	{
		if(!playerHitted)
		{
			if(keepSticky)
			{
				mStickyWall = false;
				mOnWall = false;
			}

			if(IsClimbing())
			{
				FinishClimb();
			}

			// Detaches from any elevator or sticky wall and resumes physics before the knockback
			// velocity is set.
			transform.parent = null;
			rigidbody.isKinematic = false;

			if(mOnWall)
			{
				cController.mustChangeDirection = true;
				cController.InverseDirection();
			}

			if(mInJumper)
			{
				cController.capado = false;
			}
			mInJumper = false;
			playerHitted = true;
			preserveVelocity = false;
			climb_objective_position = Vector3.zero;
			ThinksquirrelSoftware.Utilities.CameraShake.Shake();
		}

		if(!cController.inVoid)
		{
			
			Quaternion finalrot = Quaternion.AngleAxis(hitjumpAngle*cController.GetWalkDirection(), Vector3.back);
			Vector3 finalforce = finalrot * new Vector3(-hitJumpVelocity*cController.GetWalkDirection(), 0f, 0f);

			rigidbody.velocity = finalforce;
		}

	}

	/// <summary>
	/// Forward knockback: like HitPlayer, but it keeps the current parent and, when still on a
	/// wall, also flips the animation and mGoingRight. Facing right gives about (9.83, 6.88).
	/// </summary>
	public void HitPlayerForward(bool KeepSticky)
	{
		if(!playerHitted)
		{
			if(KeepSticky)
			{
				mStickyWall = false;
				mOnWall = false;
			}

			if(IsClimbing())
			{
				FinishClimb();
			}

			rigidbody.isKinematic = false;

			if(mOnWall)
			{
				cController.mustChangeDirection = false;
				cController.InverseDirection();
				aController.ForceInverseDirection();
				mGoingRight = !mGoingRight;
			}

			if(mInJumper)
			{
				cController.capado = false;
			}
			mInJumper = false;
			playerHitted = true;
			preserveVelocity = false;

			ThinksquirrelSoftware.Utilities.CameraShake.Shake();
		}
		

	
		if(!cController.inVoid)
		{
			Quaternion finalrot = Quaternion.AngleAxis(hitjumpAngle*cController.GetWalkDirection(), Vector3.forward);
			Vector3 finalforce = finalrot * new Vector3(hitJumpVelocity*cController.GetWalkDirection(), 0f, 0f);

			rigidbody.velocity = finalforce;
		}

	}

	public void HitPlayerForward()
	{
		HitPlayerForward( true );
	}

	/// <summary>
	/// Starts hanging. Presetting mJumpFramesLeft makes the next Jump skip the ground-jump start
	/// and go straight to the sustained branch, where mHang selects the swing jump.
	/// </summary>
	public void Hang(Hanger hanger)
	{
		mHang = true;
		mInJumper = false;
		
		mJumpFramesLeft = jumpTimeFrames;
		
		this.hanger = hanger;
		// The lerp rate UpdateHanging uses; starts at 5 on every hang.
		CurrentHangSpeed = hangSpeed;
		currentSwingJumpAngle = SwingJumpAngle;
		aController.StartHang();
		rigidbody.isKinematic = true;
	}

	/// <summary>
	/// Reads the hanger stored by Hang; before any hang there is none.
	/// </summary>
	public Transform GetHangerTransform()
	{
		return hanger.transform;
	}
	
	/// <summary>
	/// Eases the body toward the point one collider height below the grab point; at rate 5 with a
	/// 0.02 s step it covers 10% of the remaining distance each step.
	/// </summary>
	private void UpdateHanging()
	{
		Vector3 finalPos;

		Bounds bounds = hanger.collider.bounds;
		Vector3 newCenter = bounds.center;
		
		newCenter.Set(hanger.GrabPoint.localPosition.x, hanger.GrabPoint.localPosition.y, hanger.GrabPoint.localPosition.z);
		
		hanger.collider.bounds.center.Set (5f,5f,5f);

		finalPos = new Vector3 (hanger.GrabPoint.position.x, hanger.GrabPoint.position.y - collider.bounds.size.y, hanger.GrabPoint.position.z);
		transform.position = Vector3.Lerp(transform.position, finalPos, Time.deltaTime * CurrentHangSpeed);
		
	}
	
	/// <summary>
	/// Called for a press or a held jump. It first ends a slide or releases a hanger, then starts a
	/// jump from ground or wall if none is running. While jump frames remain it sets velocity
	/// outright for the current case. Finally it clears the hang, press and sticky flags and
	/// detaches from any parent.
	/// </summary>
	public void Jump()
	{
		//set jump flag
		mJumpPressed = true;
		//start jump

		if(mSlide && !mOnWall)
		{
			aController.StopSlide();
			mSlide = false;
			// Zero horizontal speed counts as right.
			if(rigidbody.velocity.x >= 0)
				rigidbody.velocity = new Vector3(SlideJumpVelocity, rigidbody.velocity.y, rigidbody.velocity.z);
			else
				rigidbody.velocity = new Vector3(-SlideJumpVelocity, rigidbody.velocity.y, rigidbody.velocity.z);
		}

		if(mHang)
		{
			mOnWall = false;
			currentJumpTime = 0f;
			// A positive hanger direction jumps right; zero or negative jumps left.
			if(hanger.GetJumpDirection() > 0)
			{
				jumpLeft = false;
			}
			else
			{
				jumpLeft = true;
			}

			// currentSwingJumpAngle takes the hanger's GetJumpVelocity value and is used as the
			// swing angle below.
			currentSwingJumpAngle = hanger.GetJumpVelocity();
			aController.StopHang();
			hanger.StopSwinging();
			rigidbody.isKinematic = false;

			// Snaps to the grab point one collider height below before the release speed is
			// applied.
			Vector3 finalPos = new Vector3 (hanger.GrabPoint.position.x, hanger.GrabPoint.position.y - collider.bounds.size.y, hanger.GrabPoint.position.z);
			transform.position = finalPos;

			if(jumpLeft)
			{
				rigidbody.velocity = SwingJumpVelocty*Vector3.left;
				cController.ForceDirection(-1);
			}
			else
			{
				cController.ForceDirection(1);
				rigidbody.velocity = SwingJumpVelocty*Vector3.right;
			}
			aController.StartedJump(false);
			
		}
		// A new jump starts only when no frames remain, no jump is running, and the wall contact
		// is not one without wall sliding.
		if(mJumpFramesLeft == 0 && !mInJump && !IsOnInvisibleWall())
		{
			//we may press to jump
			currentJumpTime = 0f;
			if(mOnGround || mOnWall)
			{
				// A kinematic body here means riding an elevator; physics resumes and the elevator
				// is told it has been left.
				if(rigidbody.isKinematic) {
					rigidbody.isKinematic = false;
					aController.ElevatorReached ();
				}

				mJumpFramesLeft = jumpTimeFrames;
				mInJump = true;
				//wall jump is different to normal jump
				if(mOnWall && !mOnGround)
				{
					if(mWallIsOnRightSide)
					{
						rigidbody.velocity = wallJumpVelocity * Vector3.left;
					}
					else
					{
						rigidbody.velocity = wallJumpVelocity * Vector3.right;
					}
					
					cController.ChangeDirection();
					aController.StartedJump(false);
					MissionsManager.Instance.Setter_Perform_X_wall_jumps();
				}
				else
				{
					// A plain ground jump starts with walking speed in the walk direction before
					// the sustained branch replaces it.
					if(mOnGround && !mOnWall)
					{
						rigidbody.velocity = SpeedWalking *  Vector3.right * cController.GetWalkDirection();
					}
					
					aController.StartedJump(false);
					MissionsManager.Instance.Setter_Jump_X_times ();
					MissionsManager.Instance.Setter_Jump_X_times_over_a_level(1);
				}
			}
		}
		
		// Each branch sets velocity outright. For the default jump, 2*1.41 rotated by 46.5 degrees
		// gives (-2.05, 1.94); with the x sign opposite the walk direction and times 4.5, walking
		// right gives about (9.21, 8.73). Being hit flips x.
		if(mJumpFramesLeft != 0)
		{
			//we accelerate upwards while we can
			float speedScale = 4.5f;
			Vector3 finalforces;
			if(mOnWall && !mOnGround)
			{
				if (isInWallJumping)
				{
					Quaternion finalrot = Quaternion.AngleAxis(wallSpeedJumpAngle, Vector3.forward);
					finalforces =  finalrot * new Vector3(wallSpeedJumpVelocity, 0f, 0f);
					finalforces.x = finalforces.x*(-cController.GetWalkDirection());
					
				}
				else
				{
					Quaternion finalrot = Quaternion.AngleAxis(wallJumpAngle, Vector3.forward);
					finalforces =  finalrot * new Vector3(wallJumpVelocity, 0f, 0f);
					finalforces.x = finalforces.x*(-cController.GetWalkDirection());
				}

				rigidbody.velocity = finalforces;

			}
			else if(mOnWall && mOnGround || (rigidbody.velocity.x < 0.1 && rigidbody.velocity.x > -0.1))
			{
				
				Quaternion finalrot = Quaternion.AngleAxis(90-stuckJumpAngle, Vector3.forward);
				finalforces =  finalrot * new Vector3(0f, stuckJumpVelocity*1.41f, 0f);
				
				rigidbody.velocity = finalforces*speedScale;
			}
			else if(mHang)
			{
				
				Quaternion finalrot = Quaternion.AngleAxis(90-currentSwingJumpAngle, Vector3.forward);
				
				finalforces =  finalrot * (new Vector3(0f, SwingJumpVelocty*1.41f, 0f));

				finalforces.x = finalforces.x*((playerHitted)?-1:1)*(-cController.GetWalkDirection());
				rigidbody.velocity = finalforces * speedScale;

			}
			else if(mSlide && !mOnWall)
			{
				Quaternion finalrot = Quaternion.AngleAxis(90-SlideJumpAngle, Vector3.forward);
				
				finalforces =  finalrot * (new Vector3(0f, SlideJumpVelocity*1.41f, 0f));
				
				finalforces.x = finalforces.x*((playerHitted)?-1:1)*(-cController.GetWalkDirection());
				rigidbody.velocity = finalforces * speedScale;
			}
			else
			{
				Quaternion finalrot = Quaternion.AngleAxis(90-jumpAngle, Vector3.forward);
				
				finalforces =  finalrot * new Vector3(0f, jumpVelocity*1.41f, 0f);
				
				finalforces.x = finalforces.x*((playerHitted)?-1:1)*(-cController.GetWalkDirection());
				rigidbody.velocity = finalforces * speedScale;
			}
			
		}


		// Cleared after the velocity is chosen, so a hang or sticky wall only affects this call.
		mHang = false;
		mJumpPressed = false;
		mStickyWall = false;

		//jump off platform if jumped on one
		if(transform.parent != null) //dettach from objects when jumping
		{
			Elevator elevator = transform.parent.parent.GetComponentInChildren<Elevator>();

			if(elevator != null)
			{
				elevator.DoReturn();
			}
			rigidbody.isKinematic = false;

			transform.parent = null;
		}

	}

	/// <summary>
	/// A fixed launch that ignores facing: 3.666 rotated 55 degrees gives (-3.00, 2.10), times 4.5
	/// about (-13.5, 9.5), always leftward and up.
	/// </summary>
	public void Impulse()
	{
		Quaternion finalrot = Quaternion.AngleAxis(55, Vector3.forward);
				
		Vector3 finalforces =  finalrot * (new Vector3(0f, 3.666f, 0f));

		rigidbody.velocity = finalforces*4.5f;

	}
	
	/// <summary>
	/// Bounce off an enemy: resets jump, jumper and air-attack state as for a fresh jump with full
	/// frames, then launches like a default jump, about (9.21, 8.73) when walking right. Unlike
	/// Jump, being hit does not flip x.
	/// </summary>
	public void JumpAttack()
	{
		if(mInJumper)
			cController.capado = false;

		mJumpPressed = false;
		mInJump = true;
		mJumpFramesLeft =  jumpTimeFrames;
		mInJumper = false;
		cController.fromJumper = false;

		aController.CancelAttack();
		aController.mAttacking = false;

		airAttackCooldown = -1f;
		
		isInWallJumping = false;
		airAttacked = 0;
		currentJumpTime = 0f;
		aController.DoubleJump();

		
		Quaternion finalrot = Quaternion.AngleAxis(90-enemyJumpAngle, Vector3.forward);
		
		Vector3 finalforces = finalrot * (new Vector3(0f, enemyJumpVelocity*1.41f, 0f));
		
		finalforces.x = finalforces.x*(-cController.GetWalkDirection());
		rigidbody.velocity = finalforces * 4.5f;
	}
	
	/// <summary>
	/// The message goes to any component on this object that has a method of that name.
	/// </summary>
	public void StartSprint()
	{
		mSprinting = true;
		SendAnimMessage( "StartedSprinting" );
	}
	
	public void StopSprint()
	{
		mSprinting = false;
		SendAnimMessage( "StoppedSprinting" );
	}

	/// <summary>
	/// Gravity for this step. A sticky wall zeroes velocity; the ground applies 3.5 times gravity
	/// so the body stays pressed to slopes; a hurt air attack uses the airAttacked level. With the
	/// default 9.81, rising in the air adds about 34.3 m/s² and falling or rolling about 103 m/s².
	/// </summary>
	private void ApplyGravity()
	{
		//apply gravity accel
		if(!mStickyWall)
		{
			if( mOnGround )
			{
				rigidbody.AddForce( Physics.gravity * gravityMultiplier, ForceMode.Acceleration );
			}
			//node: you could do something like: ( if falling then gravity = 2*normal gravity ) to make the character ' drop like a stone'.
			if(IsOnAir() && aController.IsHurting() && aController.IsInAirAttackState() && !mInJumper)
			{
				if(airAttacked == 0)
					rigidbody.AddForce( Physics.gravity * airAttackFirstGravity, ForceMode.Acceleration );
				else if(airAttacked == 1)
					rigidbody.AddForce( Physics.gravity, ForceMode.Acceleration );
				else
					rigidbody.AddForce( Physics.gravity * airAttackSecondGravity, ForceMode.Acceleration );
			}
			else if(!mOnGround && !mWallSlide)
			{
				if (currentJumpTime >= TimeToRoll)
				{
					rigidbody.AddForce (Physics.gravity * gravityMultiplier * FallingGravity, ForceMode.Acceleration);
				}
				else
				{
					if (rigidbody.velocity.y >= 0)
					{
						rigidbody.AddForce (Physics.gravity * gravityMultiplier, ForceMode.Acceleration);
					}
					else
					{
						rigidbody.AddForce (Physics.gravity * gravityMultiplier * FallingGravity, ForceMode.Acceleration);
					}
				}
			}
			
			// Wall slide speed is held at -SpeedWallSlide once reached; below that, gravity times
			// wallSlideFriction is added.
			if( mWallSlide && !rigidbody.isKinematic)
			{
				if (rigidbody.velocity.y <=-SpeedWallSlide)
				{
					Vector3 vel = rigidbody.velocity;
					vel.y = (-SpeedWallSlide);
					rigidbody.velocity = vel;
				}
				else
				{
					rigidbody.AddForce( Physics.gravity * wallSlideFriction, ForceMode.Acceleration );

				}
			}
		}
		else if(!rigidbody.isKinematic)
		{
			rigidbody.velocity = Vector3.zero;
		}
	}

	/// <summary>
	/// Jump clears mJumpPressed at its end, so when a jump is in progress here its frames are
	/// zeroed and mInJump cleared, letting a later Jump start anew. It also runs the air timer and
	/// the long-jump animation switch.
	/// </summary>
	private void UpdateJumping()
	{
		if( !mJumpPressed && mInJump )
		{
			mJumpFramesLeft = 0;
			mInJump = false;
		}
		if( mJumpFramesLeft != 0 )
		{
			mJumpFramesLeft--;
		}

		// The air timer pauses while an attack is hitting.
		if(IsOnAir() && !aController.getHitting())
		{
			currentJumpTime+=Time.deltaTime;
		}

		if(currentJumpTime >= TimeToRoll)
		{
			aController.LongJump();
		}
		else
		{
			aController.CancelLongJump();
		}

		if(!IsOnAir())
		{
			currentJumpTime = 0f;
		}

		
	}
	
	/// <summary>
	/// Final velocity pass: ends a finished hit, damps forward speed on the ground, applies air
	/// friction, caps speed, snaps to a stop, writes the velocity, and resets mStoppingForce so a
	/// step without Walk counts as no input.
	/// </summary>
	private void ApplyMovementFriction()
	{
		Vector3 velocity = rigidbody.velocity;

		if(playerHitted)
		{
			// A finished hit gives control back and restarts at half walking speed in the walk
			// direction, 2.25 m/s by default; until then, rising speed is capped at 8.
			if(aController.HittedOver())
			{
				playerHitted = false;
				cController.GiveControl();
				velocity.x = SpeedWalking/2*cController.GetWalkDirection();
				rigidbody.velocity = velocity;
			}
			else
			{
				if(velocity.y > 8f)
				{
					velocity.y = 8f;
				}
			}
		}

		// Only the component along the ground is damped: with no input and moveFriction 0.9,
		// forward speed goes from 4 to 3.6 in one step.
		if( mOnGround && mStoppingForce > 0 )
		{
			Vector3 actualForce = Vector3.Dot ( velocity, mGroundDirection ) * mGroundDirection; //forwards velocity

			Vector3 dampingForce;
			if(!mSlide)
				dampingForce = actualForce * Mathf.Lerp( 1.0f, moveFriction, mStoppingForce );
			else
				dampingForce = actualForce * Mathf.Lerp( 1.0f, slideFriction, mStoppingForce );

			velocity -= (actualForce - dampingForce);

		}

		// Applies to the whole velocity, vertical included, on the ground as well as in the air.
		velocity*=airFriction;
		
		float speed = Mathf.Abs(velocity.x);
		
		// A speed of 6 against the 4.5 cap scales x by 0.75. Jumper launches, run grunts and wall
		// speed jumps lift the cap to 100000.
		float maxSpeed = SpeedWalking;
		
		if( mSprinting ) {
			maxSpeed = SpeedSliding;
		}
		if(mSlide) {
			maxSpeed = SpeedSliding;
		}
		if(mInJumper || aController.mOnRunGrunt || isInWallJumping) {
			maxSpeed = 100000f;
		}
		
		if(!playerHitted)
		{
			if( speed > maxSpeed )
			{
				velocity.x *= maxSpeed / speed; //cap speed
			}
			
			// With the defaults the capped speed is at most 4.5, below the stop speed of 5, so any
			// step on the ground without input stops horizontal motion.
			if( speed < speedToStopAt && mStoppingForce == 1 && !IsOnAir() ) {
				velocity.x = 0; //acually stop now
			}
		}
		
		if(!rigidbody.isKinematic)
			rigidbody.velocity = velocity;
		
		mStoppingForce = 1;
		if(!cController.IsDead())
			aController.SetMovementVelocity(new Vector2( Mathf.Abs(velocity.x), velocity.y ));
	}

	/// <summary>
	/// Three downward rays start a quarter of the height above the feet at the right edge, left
	/// edge and middle. The first one that reaches ground within that quarter plus 0.2 wins. With
	/// height 2 the rays start 0.5 up and accept ground up to 0.2 below the feet.
	/// </summary>
	private void UpdateGroundInfo()
	{
		//a vertical ray is used to detect the ground
		//detection is more reliable if a few rays are used, hence bottom left and right
		float collisionOffset = 0.2f; 	//how high above the ground will we start 
		//our rays in automatic/low chance cases


		//calculate ray begin positions
		float playerOffsetH = mCharacterHeight * 0.25f; //this is the height we assume feet to be on
		// The rays start just inside the collider edges.
		float playerOffsetW = mCharacterWidth * 0.49f;
		
		Vector3 rayBeginPosRight = GetBottomCenter() + Vector3.right * playerOffsetW + Vector3.up * playerOffsetH;
		Vector3 rayBeginPosLeft = GetBottomCenter() + Vector3.left * playerOffsetW + Vector3.up * playerOffsetH;
		Vector3 rayBeginPosMid = GetBottomCenter() + Vector3.up * playerOffsetH;

		//we scan from bottom of chracter
		Vector3 rayDirection = Vector3.down;

		//cast rays
		RaycastHit info;
		if( Physics.Raycast( rayBeginPosRight, rayDirection, out info ) && info.distance < playerOffsetH+collisionOffset ) 
		{
			HitGround(rayBeginPosRight, info);
		}
		else if( Physics.Raycast( rayBeginPosLeft, rayDirection, out info) && info.distance < playerOffsetH+collisionOffset )
		{
			HitGround(rayBeginPosLeft, info);
		}
		else if( Physics.Raycast( rayBeginPosMid, rayDirection, out info) && info.distance < playerOffsetH+collisionOffset ) 
		{
			HitGround(rayBeginPosMid, info);
		}
		else
		{
			//didn't find ground, inform model that we are now in air state
			if(climb_objective_position == Vector3.zero)
			{
				mOnGround = false;
				aController.StartOnAir ();

				if(!mOnWall)
				{
					aController.StopWallSlide();
					mWallSlide = false;
				}
				
				if(mSlide)
				{
					aController.StopSlide();
					mSlide = false;
				}
				mGroundDirection = Vector3.right;
			}
		}

		// Star running overrides horizontal speed every step, as an attack lunge does.
		if(aController.IsInStarRunningState() && !rigidbody.isKinematic)
		{
			currentAttackAccel = aController.GetAttackAccel();
			Vector3 current_velocity = rigidbody.velocity;
			current_velocity.x = SpeedWalking*currentAttackAccel*cController.GetWalkDirection();
			rigidbody.velocity = current_velocity;
		}
	}

	/// <summary>
	/// Ends a climb: clears the target, resumes physics, releases capado and pushes forward at half
	/// walking speed.
	/// </summary>
	private void FinishClimb()
	{
		mClimb = false;
		aController.FinishClimb ();
		climb_objective_position = Vector3.zero;

		rigidbody.isKinematic = false;
		cController.capado = false;
		Vector3 finalForce = new Vector3(SpeedWalking*0.5f*cController.GetWalkDirection(), 0f, 0f);
		rigidbody.velocity = finalForce;
	}

	/// <summary>
	/// The ground direction is the hit normal turned a quarter turn: a flat normal (0, 1) gives (1,
	/// 0), and a 45 degree normal (-0.707, 0.707) gives (0.707, 0.707). The angle to its horizontal
	/// part is the slope angle. Steeper slopes change the ground direction but nothing else.
	/// </summary>
	private void HitGround(Vector3 origin, RaycastHit hit)
	{
		//we found the ground, work out the direction of the ground surface
		//Node: this assumes simple floors and walls with 90 degree angles or less
		mGroundDirection = new Vector3 ( hit.normal.y, -hit.normal.x, 0 );
		float angleNormal = Vector3.Angle(mGroundDirection, new Vector3(mGroundDirection.x,0f,0f)); //in degrees
		
		if( angleNormal <= maxGroundWalkingAngle ) //a walkable slope
		{	
			aController.SetOnAir(false);
			// Landing transitions run only on the step where mOnGround changes to true.
			if(!mOnGround)
			{
				//handle initial state changes
				aController.LandedOnGround();
				//Only preserve velocity if we are walking
				if(climb_objective_position == Vector3.zero)
					preserveVelocity = true;
				if(mOnWall)
				{
					aController.StopWallSlide();
					aController.Push();
					mWallSlide = false;	
				}
				
			}
			if(mInJumper)
				cController.capado = false;

			
			Debug.DrawLine(hit.point+Vector3.up, hit.point, Color.green);
			Debug.DrawLine(hit.point, hit.point+mGroundDirection, Color.magenta);
			mOnGround = true;

			mInJumper = false;

			
			// On Slideable ground, a slide starts when the angle between the walk direction and
			// the vector to the hit point is over 90 degrees, and stops when it is under 90. A
			// point exactly at 90 leaves the slide state as it is.
			if(hit.transform.tag == "Slideable" && mOnGround && !mOnWall)
			{
				if(cController.mustChangeDirection)
				{
					cController.mustChangeDirection = false;
					cController.InverseDirection();
				}
				
				Vector3 toHitPoint = hit.point - aController.transform.position;
				float angle = Vector3.Angle(new Vector3(cController.GetWalkDirection(), 0f, 0f),toHitPoint);
				if (!mSlide && !IsOnAir() && angle > 90f) {
					aController.StartSlide (mGroundDirection);
					mSlide = true;
					original_x_slide = transform.position.x;
				}
				else if (angle < 90f) {
					aController.StopSlide ();
					mSlide = false;
				}

			}
			else
			{
				// Other ground ends any slide and restarts walked distance from here.
				aController.StopSlide();
				mSlide = false;
				original_x = transform.position.x;
			}
			
		}
		
	}   

	/// <summary>
	/// Casts right first, then left, from 35% of the height, reaching half the width plus 0.06,
	/// which is 0.56 for width 1. A hit pushes the body out so its edge meets the wall, and may
	/// start a ledge climb or signal an elevator. No hit releases the wall and drops any parent.
	/// </summary>
	private void UpdateWallInfo()
	{
		//two rays are used to the edge of the character to scan for walls
		//two rays are used instead of one, so we can also wall jump gaps a bit and make the detection more reliable
		float playerOffsetW = (mCharacterWidth * 0.5f); //how far from our center the rays start at
		float collisionOffset = 0.06f; //extended distance for wall checks

		Vector3 rayBeginPos = GetBottomCenter() + Vector3.up * mCharacterHeight * 0.35f;
		Vector3 rayBeginPos2 = GetBottomCenter() + Vector3.up * mCharacterHeight * 0.2f;
		Vector3 rayBeginPos3 = GetBottomCenter() + Vector3.up * mCharacterHeight * 0.8f;

		RaycastHit info;
		
		// A wall on the side already recorded is ignored while walking away from it, unless being
		// hit, so the character can step off.
		if( Physics.Raycast( rayBeginPos, Vector3.right, out info ) && info.distance < playerOffsetW+collisionOffset
		   && !(IsWallOnRightSide() && cController.GetWalkDirection() == -1 && !playerHitted) ) 
		{
			// With half width 0.5 and a hit at 0.45 the body moves 0.05 away from the wall.
			transform.position += Vector3.left * ( playerOffsetW - info.distance);
			HitWall( true, info );
			Debug.DrawLine(rayBeginPos, info.point, Color.yellow);

			if(!mOnGround)
			{
				// A ledge climb is checked only when not rising, facing the wall, allowed to climb
				// and not being hit.
				if(rigidbody.velocity.y <= 0 && cController.GetWalkDirection() > 0 && canClimb && !playerHitted)
				{
					//climb through chec
					Vector3 rayBeginPos4 = GetBottomCenter() + Vector3.up * mCharacterHeight * mCharacterHeight * 0.6f ;


					// No wall at the probe height means there is a ledge to climb onto.
					if(!Physics.Raycast(rayBeginPos4, Vector3.right, out info)|| info.distance > playerOffsetW+collisionOffset)
					{
						if(transform.parent == null && climb_objective_position == Vector3.zero)
						{
							// Aims from the 80% ray origin toward a point 1.25 widths ahead at 35%
							// height, slanting down to find the top surface within 4 units.
							Vector3 direction = rayBeginPos + Vector3.right * mCharacterWidth*1.25f - rayBeginPos3;
							
							if( Physics.Raycast( rayBeginPos4, direction, out info, 4f ))
							{
								climb_objective_position = new Vector3(transform.position.x + 0.8f, info.point.y + collisionOffset, transform.position.z);
							}
							else
							{
								climb_objective_position = transform.position + new Vector3(1f, mCharacterHeight*0.75f, 0f);
							}

							Debug.DrawLine(rayBeginPos3, info.point, Color.red);
							// Physics is paused for the climb, and the early return skips the
							// elevator checks this step.
							rigidbody.isKinematic = true;
							preserveVelocity = false;
							aController.Climb();
							return;
						}
						else
						{
							Debug.DrawLine(rayBeginPos4, climb_objective_position, Color.red);
						}
					}
					else
					{
						Debug.DrawLine(rayBeginPos4, info.point, Color.green);
					}
					
				}
			}
			
			// On an elevator piece, losing the wall at 80% height signals down and losing it at
			// 20% height signals up.
			if(Physics.Raycast( rayBeginPos3, Vector3.right, out info ) && info.distance < playerOffsetW+collisionOffset)
			{
				Debug.DrawLine(rayBeginPos3, info.point, Color.red);
			}
			else if(transform.parent != null && transform.parent.name == "Piece" && transform.localPosition != elevator_objective_position)
			{
				aController.ElevatorIsDown();
			}
			
			if(Physics.Raycast( rayBeginPos2, Vector3.right, out info ) && info.distance < playerOffsetW+collisionOffset)
			{
				Debug.DrawLine(rayBeginPos2, info.point, Color.red);
			}
			else if(transform.parent != null && transform.parent.name == "Piece" && transform.localPosition != elevator_objective_position)
			{
				aController.ElevatorIsUp();
			}
		}
		else if(Physics.Raycast( rayBeginPos, Vector3.left, out info ) && info.distance < playerOffsetW+collisionOffset
		        && !(!IsWallOnRightSide() && cController.GetWalkDirection() == 1 && !playerHitted) ) 
		{
			transform.position += Vector3.right * ( playerOffsetW - info.distance);
			HitWall( false, info );
			Debug.DrawLine(rayBeginPos, info.point, Color.yellow);
			
			if(!mOnGround)
			{
				
				if(rigidbody.velocity.y <= 0 && cController.GetWalkDirection() < 0 && canClimb && !playerHitted)
				{
					//climb through chec
					Vector3 rayBeginPos4 = GetBottomCenter() + Vector3.up * mCharacterHeight * mCharacterHeight * 0.6f ;

					if(!Physics.Raycast(rayBeginPos4, Vector3.left, out info) || info.distance > playerOffsetW+collisionOffset)
					{
						if(transform.parent == null && climb_objective_position == Vector3.zero)
						{
							Vector3 direction = rayBeginPos + Vector3.left * mCharacterWidth*1.25f - rayBeginPos3;

							if( Physics.Raycast( rayBeginPos4, direction, out info, 4f ))
							{
								Debug.DrawLine(rayBeginPos, info.point, Color.magenta);
								climb_objective_position = new Vector3(transform.position.x - 0.8f, info.point.y + collisionOffset, transform.position.z);
							}
							else
							{
								climb_objective_position = transform.position + new Vector3(-1f, mCharacterHeight*0.75f, 0f);
								Debug.DrawLine(rayBeginPos, info.point, Color.gray);
							}

							Debug.DrawLine(rayBeginPos3, info.point, Color.red);
							rigidbody.isKinematic = true;
							aController.Climb();
							return;
						}
					}
					
				}
			}
			
			if(Physics.Raycast( rayBeginPos3, Vector3.left, out info ) && info.distance < playerOffsetW+collisionOffset)
			{
				Debug.DrawLine(rayBeginPos3, info.point, Color.red);
			}
			else if(transform.parent != null && transform.parent.name == "Piece")
			{
				aController.ElevatorIsDown();
			}
			
			if(Physics.Raycast( rayBeginPos2, Vector3.left, out info ) && info.distance < playerOffsetW+collisionOffset)
			{
				Debug.DrawLine(rayBeginPos2, info.point, Color.red);
			}
			else if(transform.parent != null && transform.parent.name == "Piece")
			{
				aController.ElevatorIsUp();
			}
		}
		else
		{
			if(mOnWall)
			{
				SendAnimMessage( "ReleasedWall" );
				aController.StopPushing();
			}
			mWallStickynessLeft = 0f;
			mOnWall = false;
			mStickyWall = false;
			transform.parent = null;

			aController.StopSticky();
		}
		
		
	}
	
	/// <summary>
	/// Records the wall side and turns to face it. On first contact it stops horizontal motion,
	/// starts the stickiness timer and may recover from a hit. A StickyWall attaches the body, and
	/// an elevator wall also sets a ride target. Airborne contact with a slideable wall starts a
	/// wall slide.
	/// </summary>
	private void HitWall( bool onRightSide, RaycastHit wall )
	{
		mWallIsOnRightSide = onRightSide;

		if(mGoingRight != mWallIsOnRightSide)
		{
			mGoingRight = mWallIsOnRightSide;

			if(mGoingRight) {
				aController.ForceRight();
			} else {
				aController.ForceLeft();
			}
		}

		if(mOnGround) {
			aController.Push();
		}

		if(!mOnWall)
		{
			// Horizontal motion stops on first contact; airborne contact stops vertical motion as
			// well.
			rigidbody.velocity = new Vector3(0f, rigidbody.velocity.y, 0f);

			if(mInJumper)
				cController.capado = false;

			mWallStickynessLeft = wallStickyness;
			mOnWall = true;
			mInJumper = false;
			//When a player hit us while we're on the wall, we're going to made them turn to the opposite direction
			if(aController.OnHit())
			{
				// Ground info is refreshed first so the turn decision below sees the current
				// ground state.
				UpdateGroundInfo();
				if(!mOnGround)
				{
					// A hit character facing away from the wall is turned around.
					if((IsWallOnRightSide() && cController.GetWalkDirection() < 0) || (!IsWallOnRightSide() && cController.GetWalkDirection() > 0))
					{
						aController.rotatePerseo();
						cController.InverseDirection();
					}
				}

				if(aController.IsInTurn())
				{
					aController.EndTurn(cController.GetWalkDirection());

				}

				playerHitted = false;
				cController.GiveControl();
			}

			if(!mOnGround)
				rigidbody.velocity = Vector3.zero;
			
			
			if(wall.transform.tag == "StickyWall")
			{
				if(playerHitted)
				{
					playerHitted = false;
					cController.GiveControl();
				}

				transform.parent = wall.transform;

				// A wall whose parent is named Logic or Piece is an elevator: the body goes
				// kinematic, and the target keeps local x and z and sets local y to -0.92.
				if(wall.transform.parent.name == "Logic" ||
				   wall.transform.parent.name == "Piece")
				{
					rigidbody.isKinematic = true;
					elevator_objective_position = Vector3.right * transform.localPosition.x + Vector3.up * -0.92f + Vector3.forward *  transform.localPosition.z;

				}
				mStickyWall = true;
			}
		}
		
		if(!mOnGround && wall.transform.tag != "NoSlideable")
		{
			// EndJump is sent only on the step a wall slide begins.
			if (!mWallSlide) 
			{
				aController.EndJump();
			}
			mWallSlide = true;
			if(wall.transform.tag == "StickyWall")
				aController.StartSticky();
			else
				aController.StartWallSlide();
		}

		mOnWall = true;

	}

	//this sends the message to the animation component
	private void SendAnimMessage( string message )
	{
		// Calls the named method on every component of this object that has one;
		// DontRequireReceiver means no error when none does.
		SendMessage( message, SendMessageOptions.DontRequireReceiver );
	}

	/// <summary>
	/// Bounds are in world space, so scale is included; rerun after any collider resize, since all
	/// ray offsets use these values.
	/// </summary>
	private void RecalcBounds()
	{
		mCharacterHeight = collider.bounds.size.y;
		mCharacterWidth = collider.bounds.size.x;
	}

	/// <summary>
	/// Reset reads both values, so the next Reset teleports here and faces this way.
	/// </summary>
	public void SetRespawnPoint(Vector3 spawnPoint, Direction_ direction)
	{
		mStartPosition = spawnPoint;
		mStartDirection = direction;
	}

	/// <summary>
	/// World position of the middle of the collider's bottom face; every ray origin is measured
	/// from it.
	/// </summary>
	public Vector3 GetBottomCenter()
	{
		return collider.bounds.center + (collider.bounds.extents.y * Vector3.down);
		
	}   

	public void OnCollisionEnter( Collision collision )
	{

	}

	/// <summary>
	/// Sets the collider width to 2 or back to 1, keeps height and depth from the current bounds,
	/// and re-caches the size. A width of 2 makes the wall rays reach 1.06.
	/// </summary>
	private void setColliderOnAttack(bool increase)
	{
		//defaul state
			float collider_size_x = 1f;
		//increased state
			float increased_collider_x = 2f;
		//getting bounds
			Vector3 colliderSize = this.GetComponent<Rigidbody>().collider.bounds.size;
		//taking the state
		if(increase)
			colliderSize.x =  increased_collider_x;
		else
			colliderSize.x =  collider_size_x;
		//saving state
		BoxCollider boxCollider = GetComponent(typeof(BoxCollider)) as BoxCollider;
		boxCollider.size = colliderSize;
		//refreshing character height and width
		RecalcBounds();
	}

	/// <summary>
	/// A width of 1.17 makes the wall rays reach about 0.645.
	/// </summary>
	private void setColliderOnPush(bool increase)
	{
		float collider_size_x = 1f;
		float increased_collider_x = 1.17f;
		Vector3 colliderSize = this.GetComponent<Rigidbody>().collider.bounds.size;

		if(increase)
			colliderSize.x =  increased_collider_x;
		else
			colliderSize.x =  collider_size_x;

		BoxCollider boxCollider = GetComponent(typeof(BoxCollider)) as BoxCollider;
		boxCollider.size = colliderSize;
		RecalcBounds();
	}

	/// <summary>
	/// Passing true here narrows the collider to 0.8, so the wall rays reach 0.46.
	/// </summary>
	private void setColliderOnJump(bool increase)
	{
		float collider_size_x = 1f;
		float increased_collider_x = 0.8f;
		Vector3 colliderSize = this.GetComponent<Rigidbody>().collider.bounds.size;
		
		if(increase)
			colliderSize.x =  increased_collider_x;
		else
			colliderSize.x =  collider_size_x;
		
		BoxCollider boxCollider = GetComponent(typeof(BoxCollider)) as BoxCollider;
		boxCollider.size = colliderSize;
		RecalcBounds();
	}

	public bool IsWallOnRightSide()
	{
		return mWallIsOnRightSide;
	}

	public bool IsOnWall()
	{
		return mOnWall;
	}

	public bool IsOnGround()
	{
		return mOnGround;
	}

	public bool IsSprinting()
	{
		return mSprinting;
	}
	/// <summary>
	/// Lerp rate read by UpdateHanging; reset to hangSpeed by each Hang, and public so it can be
	/// changed during a hang.
	/// </summary>
	[HideInInspector]
	public float CurrentHangSpeed;
	private float hangSpeed = 5f;

	/// <summary>
	/// Lets go of the hanger without a jump: physics resumes and the air timer restarts.
	/// </summary>
	public void StopHanging()
	{
		mHang = false;
		aController.StopHang();
		hanger.StopSwinging();
		rigidbody.isKinematic = false;
		currentJumpTime = 0f;
	}

	/// <summary>
	/// Seconds left on the air-attack cooldown; Start sets it to -1, and a negative value means
	/// idle.
	/// </summary>
	private float airAttackCooldown = -0.2f;

	/// <summary>
	/// In the scene view, marks the climb target and the ledge probe origin while a climb target is
	/// set.
	/// </summary>
	private void OnDrawGizmos()
	{
		if(climb_objective_position != Vector3.zero)
		{
			Gizmos.DrawSphere(climb_objective_position, 0.25f);
			Gizmos.DrawSphere(GetBottomCenter() + Vector3.up * mCharacterHeight * mCharacterHeight * 0.6f, 0.25f);
		}
	}

	/// <summary>
	/// canClimb only gates ledge-climb detection in UpdateWallInfo.
	/// </summary>
	public void ToggleClimb()
	{
		canClimb = !canClimb;
	}

	public void SetClimb(bool climb)
	{
		canClimb = climb;
	}

	/// <summary>
	/// Based on the target, not mClimb, so this is true from ledge detection until FinishClimb,
	/// even before StartClimbing.
	/// </summary>
	public bool IsClimbing()
	{
		return climb_objective_position != Vector3.zero;
	}

	/// <summary>
	/// Neither on ground nor on a wall; wall contact counts as not in the air.
	/// </summary>
	public bool IsOnAir()
	{
		return !mOnGround && !mOnWall;
	}

	public bool IsHanging()
	{
		return mHang;
	}

	/// <summary>
	/// Wall contact without ground, whether or not the wall slide flag is set.
	/// </summary>
	public bool IsWallSliding()
	{
		return mOnWall && ! mOnGround;
	}

	/// <summary>
	/// Wall contact without ground and without a wall slide, as against a NoSlideable wall; Jump
	/// refuses to start a jump from here.
	/// </summary>
	public bool IsOnInvisibleWall()
	{
		return mOnWall && !mOnGround && !mWallSlide;
	}

	public bool IsGoingRight()
	{
		return mGoingRight;
	}

	/// <summary>
	/// Set by the HitPlayer variants. While set, the speed cap and stop snap are skipped and jump x
	/// is flipped. It is cleared by checkHittedState, the friction pass or wall contact.
	/// </summary>
	private bool playerHitted = false;

	public bool IsBeingHitted()
	{
		return playerHitted;
	}

	/// <summary>
	/// Forwards the animation controller's hit state.
	/// </summary>
	public bool OnHit()
	{

		return aController.OnHit();
	}

	public bool IsSliding()
	{
		return mSlide;
	}

	/// <summary>
	/// While set, FixedUpdate skips the normal physics passes.
	/// </summary>
	public void SetGrunt(bool state)
	{
		mGrunt = state;
	}

	/// <summary>
	/// While set, FixedUpdate skips the normal physics passes.
	/// </summary>
	public void SetTeletransport(bool state)
	{
		mTeletransport = state;
	}
}
