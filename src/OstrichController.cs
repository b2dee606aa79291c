/*
 * Moves a player ostrich with Unity's CharacterController from gamepad input read through
 * InControl, and mirrors it on other Photon clients. On the owning client, each physics step turns
 * stick input into a camera-relative heading and smoothed speed, applies gravity and buffered
 * jumps, moves the controller, then picks an animation from the resulting state. Update handles
 * the buttons: head-down hiding, dancing, kicks and junk finds. OnTriggerStay turns food pickups
 * into rewards. Animations go through an RPC so every client plays them, and remote copies ease
 * toward transforms received in ChangePlayerPosition. The owner's Update and physics step rely on
 * the controller, particles and game manager that AttachPlayerComponent sets.
 */
using UnityEngine;
using System;
using System.Threading;
using InControl;

[RequireComponent(typeof (CharacterController))]
public class OstrichController : Photon.MonoBehaviour
{
	/// <summary>
	/// Movement and action state, set each step by the owner; remote copies derive Running,
	/// Trotting or Walking from the name of the animation they are told to play.
	/// </summary>
	public enum CharacterState
	{
		Idle = 0,
		Walking = 1,
		Trotting = 2,
		Running = 3,
		Jumping = 4,
		Kicking = 5
	}

	public float walkMaxAnimationSpeed = 0.75f;
	public float trotMaxAnimationSpeed = 1.0f;
	public float runMaxAnimationSpeed = 1.0f;
	public float jumpAnimationSpeed = 1.15f;
	public float landAnimationSpeed = 1.0f;
	public float danceAnimationSpeed = 1.0f;
	/// <summary>
	/// The hit message goes out kickHitDelay seconds after a kick starts; kickTargetHitted starts
	/// true so no hit fires before the first kick.
	/// </summary>
	private float kickAnimationSpeed = 1.5f;
	private float kickHitDelay = 0.8f;
	private bool kickTargetHitted = true;

	/// <summary>
	/// Multiplier on walk, trot and run speeds and on their animation speed caps: 1 normally and
	/// 0.25 while restricted, so a run speed of 6 becomes 1.5.
	/// </summary>
	private float speedRestrictedCoeff = 1f;
	
	public AnimationClip idleAnimation;
	public AnimationClip walkAnimation;
	public AnimationClip trottAnimation;
	public AnimationClip runAnimation;
	public AnimationClip jumpPoseAnimation;
	public AnimationClip kickAnimation;
	public AnimationClip headDownAnimation;
	public AnimationClip runAltAnimation;
	public AnimationClip danceAnimation;
	
	public float walkSpeed = 2.0f;
	public float trotSpeed = 4.0f;
	public float runSpeed = 6.0f;
	/// <summary>
	/// Playback speeds for the head-down and idle clips, passed to PlayAnimation.
	/// </summary>
	private float headDownSpeed = 5f;
	private float idleSpeed = 0.5f;
	
	public float inAirControlAcceleration = 3.0f;
	public float jumpHeight = 0.5f;
	public float gravity = 20.0f;
	public float speedSmoothing = 10.0f;
	public float rotateSpeed = 500.0f;
	public float trotAfterSeconds = 3.0f;
	
	public bool canJump = true;
	
	/// <summary>
	/// jumpRepeatTime blocks a new jump that soon after the last one; jumpTimeout is how long a
	/// jump press stays buffered; groundedTimeout is how long IsGroundedWithTimeout stays true
	/// after leaving the ground.
	/// </summary>
	private float jumpRepeatTime = 0.05f;
	private float jumpTimeout = 0.15f;
	private float groundedTimeout = 0.25f;

	private float kickHitStart;

	private Animation _animation;
	private CharacterState _characterState;
	
	// The camera doesnt start following the target immediately but waits for a split second to avoid too much waving around.
	private float lockCameraTimer;
	
	// The current move direction in x-z
	private Vector3 moveDirection = Vector3.zero;
	// The current vertical speed
	private float verticalSpeed = 0.0f;
	// The current x-z move speed
	private float moveSpeed = 0.0f;
	
	// Are we jumping? (Initiated with jump button and not grounded yet)
	private bool jumping = false;
	/// <summary>
	/// Only RestrictSpeed sets this; it scales jump height and jump animation speed by the
	/// restriction coefficient, and it stops RestrictSpeedNotJump from lifting the restriction.
	/// </summary>
	private bool jumpRestricted = false;
	private bool jumpingReachedApex = false;
	
	// Are we moving backwards (This locks the camera to not do a 180 degree spin)
	private bool movingBack = false;

	// Is moving (to force camera always going back to nearest view
	private bool isMoving;
	
	// Last time the jump button was clicked down
	private float lastJumpButtonTime = -10.0f;
	// Last time we performed a jump
	private float lastJumpTime = -1.0f;
	
	/// <summary>
	/// Horizontal velocity built up by steering in the air; it is added to every move and cleared
	/// on landing.
	/// </summary>
	private Vector3 inAirVelocity = Vector3.zero;

	/// <summary>
	/// Time the current stretch of movement began; trotting starts once this is trotAfterSeconds
	/// old.
	/// </summary>
	private float walkTimeStart = 0.0f;
	
	private bool isKicking = false;

	public bool speedRestricted {get;private set;}
	private CharacterController controller;
	private bool isControllable = true;
	
	private float lastGroundedTime = 0f;

	public AudioClip ScreamSound0;
	public AudioClip ScreamSound1;
	public AudioClip ScreamSound2;
	public AudioClip HeadDownSound;
	public AudioClip HeadUpSound;
	public AudioClip FoodSound;
	public GameObject Bug;


	/// <summary>
	/// Time at which the pending head-down or head-up sound plays; zero means nothing is pending.
	/// </summary>
	private float HeadDownStart;
	private float HeadDownDelay = 0.25f;
	private GameManagerGlobal gameManager;

	private Transform trans;
	/// <summary>
	/// Armed when the head goes down; it allows one junk roll once the head-down clip has played
	/// long enough.
	/// </summary>
	private bool canFindJunk;
	private ParticleSystem FeatherFX;

	void Awake()
	{
		steamManager = FindObjectOfType<SteamManager>();
		// Offline, every instance counts as local; online, only the owner's view drives input and
		// physics.
		IsMine = !PhotonNetwork.connected || photonView.isMine;
		_animation = GetComponent<Animation>();
		isNeedHeadDown = true;
		// ClampForever holds the lowered-head pose when the clip ends instead of looping it.
		headDownAnimation.wrapMode = WrapMode.ClampForever;
		
		// Outside the editor, hud is set only by OnLevelWasLoaded.
		if( Application.isEditor ) {
			GameObject hudObj = GameObject.Find( "HUDText" );
			if( hudObj != null ) {
				hud = hudObj.GetComponent< HUDText >();
			}
		}
		trans = transform;
	}

	/// <summary>
	/// On each level load this re-enables control, stops dancing and looks up the HUD again.
	/// </summary>
	void OnLevelWasLoaded()
	{
		isNeedDance = false;
		isControllable = true;
		GameObject hudObj = GameObject.Find( "HUDText" );
		if( hudObj != null ) {
			hud = hudObj.GetComponent< HUDText >();
		}
	}

	public void AttachPlayerComponent(GameManagerGlobal gmGlobal)
	{
		FeatherFX = gameObject.GetComponentInChildren<ParticleSystem>();
		Screen.lockCursor = true;
		Screen.showCursor = false;
		// The heading starts along the object's own forward, so the first LookRotation gets a
		// nonzero direction.
		moveDirection = trans.TransformDirection(Vector3.forward);
		
		_animation = GetComponent<Animation>();
		
		// If any required clip is missing, animation is switched off entirely, because FixedUpdate
		// only animates when _animation is set; the jump clip is required only when canJump is on.
		if(!idleAnimation) {
			_animation = null;
		}
		if(!walkAnimation) {
			_animation = null;
		}
		if(!runAnimation) {
			_animation = null;
		}
		if(!jumpPoseAnimation && canJump) {
			_animation = null;
		}
		
		controller = GetComponent<CharacterController>();
		gameManager = gmGlobal;
	}
	
	
	/// <summary>
	/// Converts left-stick input into moveDirection and moveSpeed relative to the main camera. On
	/// the ground it sets speed and character state; in the air it only adds steering to
	/// inAirVelocity. With no main camera it returns early and last step's values stay.
	/// </summary>
	void UpdateSmoothedMovementDirection ()
	{
		if (Camera.main == null)
			return;
		
		Transform cameraTransform = Camera.main.transform;
		bool grounded = controller.isGrounded;

		// Foward vector relative to the camera along the x-z plane	
		Vector3 forward = cameraTransform.TransformDirection(Vector3.forward);
		// Flattening and then normalizing keeps the heading horizontal and unit length even when
		// the camera looks down.
		forward.y = 0;
		forward = forward.normalized;

		// Right vector relative to the camera
		// Always orthogonal to the forward vector
		Vector3 right = new Vector3(forward.z, 0, -forward.x);

		float v = InputManager.ActiveDevice.LeftStickY;
		float h = InputManager.ActiveDevice.LeftStickX;
		
		// Are we not moving forwards
		if (v < -0.2f)
			movingBack = true;
		else
			movingBack = false;
		
		// Detects a switch between moving and standing so the camera lock timer can restart.
		bool wasMoving = isMoving;
		isMoving = Mathf.Abs (h) > 0.1f || Mathf.Abs (v) > 0.1f;			
		
		// Target direction relative to the camera
		Vector3 targetDirection = h * right + v * forward;
		
		if (grounded)
		{
			// Lock camera for short period when transitioning moving & standing still
			lockCameraTimer += Time.deltaTime;
			if (isMoving != wasMoving)
				lockCameraTimer = 0.0f;
			
			// We store speed and direction seperately,
			// so that when the character stands still we still have a valid forward direction
			// moveDirection is always normalized, and we only update it if there is user input.
			if (targetDirection != Vector3.zero)
			{
				// If we are really slow, just snap to the target direction
				if (moveSpeed < walkSpeed * speedRestrictedCoeff * 0.9f && grounded)
				{
					// Below 90% of walk speed (under 1.8 with the default 2) the heading snaps to
					// the stick; above that the bird turns at rotateSpeed degrees per second.
					moveDirection = targetDirection.normalized;
				}
				// Otherwise smoothly turn towards it
				else
				{
					moveDirection = Vector3.RotateTowards(moveDirection, targetDirection, rotateSpeed * Mathf.Deg2Rad * Time.deltaTime, 1000);

					// RotateTowards with a magnitude delta of 1000 can change the vector's length
					// toward targetDirection's, so the result is normalized again.
					moveDirection = moveDirection.normalized;
				}
			}
			
			// Smooth the speed based on the current target direction
			float curSmooth = speedSmoothing * Time.deltaTime;
			
			// Choose target speed
			//* We want to support analog input but make sure you cant walk faster diagonally than just forward or sideways
			float targetSpeed = Mathf.Min(targetDirection.magnitude, 1.0f);
			
			// Pick speed modifier
			if (!isKicking) {
				
				_characterState = CharacterState.Idle;

				// The run button wins over the trot timer. With the stick fully forward,
				// targetSpeed is 1 times 6 when running, 4 after three seconds of movement, and 2
				// otherwise. While kicking, no multiplier is applied, so targetSpeed stays at most
				// 1 and the bird slows toward it.
				if(InputManager.ActiveDevice.GetControl(GameManagerGlobal.InputControlRun).IsPressed) {
					targetSpeed *= runSpeed * speedRestrictedCoeff;
					_characterState = CharacterState.Running;
				}
				else if (Time.time - trotAfterSeconds > walkTimeStart)
				{
					targetSpeed *= trotSpeed * speedRestrictedCoeff;
					_characterState = CharacterState.Trotting;
				}
				else
				{
					targetSpeed *= walkSpeed * speedRestrictedCoeff;
					_characterState = CharacterState.Walking;
				}
			}
			
			// Each step the Lerp closes speedSmoothing*deltaTime of the gap; with a 0.02 step that
			// is 20%, so speed eases in and out.
			moveSpeed = Mathf.Lerp(moveSpeed, targetSpeed, curSmooth);
			
			// Reset walk time start when we slow down
			if (moveSpeed < walkSpeed * speedRestrictedCoeff * 0.3f)
				walkTimeStart = Time.time;
		}
		else
		{
			if (jumping) {
				lockCameraTimer = 0f;
			}
			if (isMoving) {
				// Air steering adds inAirControlAcceleration units per second for each second the
				// stick is held, in the stick's direction, until landing clears it.
				inAirVelocity += targetDirection.normalized * Time.deltaTime * inAirControlAcceleration;
			}
		}
	}	
	
	/// <summary>
	/// Drops horizontal speed to zero at once and bursts 7 to 14 feathers; FeatherFX must already
	/// be set by AttachPlayerComponent.
	/// </summary>
	public void FullStop() {
		moveSpeed = 0;
		
		int amount = UnityEngine.Random.Range(7, 15);
		FeatherFX.Emit(amount);
	}

	public bool IsFullSpeed {
		get {
			// The tolerance is needed because the Lerp approaches runSpeed without reaching it
			// exactly.
			return moveSpeed >= runSpeed - 0.01f;
		}
	}
	
	/// <summary>
	/// Runs the wall-bounce check first. It then starts a jump when a press made within jumpTimeout
	/// is pending, the controller is grounded and jumpRepeatTime has passed since the last jump.
	/// </summary>
	void ApplyJumping ()
	{
		// While airborne 0.15 to 0.3 above the ground (the down ray's reach), a steep rise ahead
		// turns the bird around and plays a scream.
		if( Terrain.activeTerrain != null ) {
			int layermask = 1024;
			RaycastHit hit;
			// The down ray starts 0.1 above the feet and reaches 0.4, so ground up to 0.3 below is
			// found; the forward ray starts 0.2 higher and looks 0.5 along the heading.
			Vector3 rayOrigin = trans.position + Vector3.up * 0.1f;
			bool groundFound = Physics.Raycast( rayOrigin, new Vector3( 0, -1, 0 ), out hit, 0.4f, layermask );
			Vector3 groundPos = hit.point;
			
			float distToGround = ( trans.position.y - groundPos.y );
			Vector3 origin = rayOrigin + Vector3.up * 0.2f;
			
			bool rampFound = Physics.Raycast( origin, moveDirection, out hit, 0.5f, layermask );
			
			if( groundFound && rampFound && !controller.isGrounded && distToGround > 0.15f ) {
				Vector3 rampPos = hit.point;				
				float rise = rampPos.y - groundPos.y;
				// The rise is set against a fixed run of 0.1, so the angle passes 80 degrees only
				// when the forward hit is more than about 0.57 above the ground hit.
				float slopeAngle = Mathf.Atan2( rise, 0.1f ) * 180f / Mathf.PI;
				
				if( rise > 0 && slopeAngle > 80f && !controller.isGrounded ) {
					moveDirection *= -1;
					// Integer Range excludes 4, giving indices 0 to 3; index 3 has no clip, so one
					// bounce in four is silent.
					int rndScreamIdx = UnityEngine.Random.Range( 0, 4 );
					AudioClip clip = null;
					if( rndScreamIdx == 0 ) clip = ScreamSound0;
					else if( rndScreamIdx == 1 ) clip = ScreamSound1;
					else if( rndScreamIdx == 2 ) clip = ScreamSound2;
					if( clip != null )
						audio.PlayOneShot( clip );
					
					if (!speedRestricted) {
						int amount = UnityEngine.Random.Range(5, 15);
						FeatherFX.Emit(amount);
					}
				}
			}
		}
		
		// Prevent jumping too fast after each other
		if (lastJumpTime + jumpRepeatTime > Time.time)
			return;
		
		
		if (controller.isGrounded && canJump && Time.time < lastJumpButtonTime + jumpTimeout) {
			// With the defaults, height 0.5 and gravity 20 give a launch speed of sqrt(20), about
			// 4.47; under restriction the height is 0.125 and the speed about 2.24.
			verticalSpeed = CalculateJumpVerticalSpeed (jumpHeight * ((jumpRestricted) ? speedRestrictedCoeff : 1f));
			DidJump ();
		}
		
		
	}

	public bool IsMine {get;protected set;}

	/// <summary>
	/// Only the controlling owner applies gravity. The apex is marked once vertical speed reaches
	/// zero, which makes the jump clip play backward. On the ground, vertical speed resets to zero
	/// each step.
	/// </summary>
	void ApplyGravity()
	{
		if( isControllable && IsMine ) {
			if (jumping && !jumpingReachedApex && verticalSpeed <= 0.0f)
			{
				jumpingReachedApex = true;
			}
			
			if (controller.isGrounded)
				verticalSpeed = 0.0f;
			else
				verticalSpeed -= gravity * Time.deltaTime;
		}
	}
	
	float CalculateJumpVerticalSpeed (float targetJumpHeight)
	{
		// From the jump height and gravity we deduce the upwards speed 
		// for the character to reach at the apex.
		return Mathf.Sqrt(2 * targetJumpHeight * gravity);
	}
	
	void DidJump ()
	{
		this.animation.Rewind(jumpPoseAnimation.name);
		
		jumping = true;
		jumpingReachedApex = false;
		lastJumpTime = Time.time;
		// Clearing the press time uses up the buffered press, so one press gives one jump.
		lastJumpButtonTime = -10;
		
		_characterState = CharacterState.Jumping;
	}
	
	void Update ()
	{ 
		// Remote copies and blocked players skip all button handling.
		if (!isControllable || !IsMine)
			return;

		if (InputManager.ActiveDevice.GetControl(GameManagerGlobal.InputControlDance).WasPressed)
			isNeedDance = true;

		if (InputManager.ActiveDevice.GetControl(GameManagerGlobal.InputControlHide).WasPressed) {
			if (!isKicking) {
				// The head can toggle only while almost stationary and not kicking. Lowering waits
				// HeadDownDelay before its sound; raising plays it on the next frame.
				if (controller.velocity.sqrMagnitude < 0.1f) {
					isNeedHeadDown = !isNeedHeadDown;
					HeadDownStart = Time.time + HeadDownDelay * ((isNeedHeadDown) ? 1f : 0f);
					canFindJunk = isNeedHeadDown;
				}
			}
			isNeedDance = false;
		} else {
			// Any stick movement while the head is down raises it again.
			if( isNeedHeadDown ) {
				if( Mathf.Abs( InputManager.ActiveDevice.Direction.Vector.magnitude ) > 0.1f ) {
					isNeedHeadDown = ! isNeedHeadDown;
					HeadDownStart = Time.time;
					isNeedDance = false;
				}
			}
		}

		// Fires once when the scheduled time passes. The feather burst happens on a roll of 3 or 4
		// out of 0 to 4, a two-in-five chance, and emits 0 to 4 feathers.
		if( HeadDownStart > 0f && HeadDownStart < Time.time ) {
			HeadDownStart = 0f;
			audio.PlayOneShot( (isNeedHeadDown ) ? HeadDownSound : HeadUpSound );
			int rnd = UnityEngine.Random.Range( 0, 5 );
			if( rnd > 2 && !speedRestricted ) {
				int amount = UnityEngine.Random.Range( 0, 5 );
				FeatherFX.Emit( amount );
			}
		}

		// One junk roll per lowering, once the clip's normalizedTime passes its length plus 0.75.
		// rndJunk is a percent chance that starts at 10 and shrinks by a tenth after each find:
		// 10, then 9, then 8.1.
		if( canFindJunk && _animation[ headDownAnimation.name ].normalizedTime > _animation[ headDownAnimation.name ].length + 0.75f ) {
			canFindJunk = false;
			float rndFindJunk = UnityEngine.Random.Range( 0f, 100f );
			if( rndJunk > rndFindJunk ) {
				rndJunk *= 0.9f;
				gameObject.audio.PlayOneShot( FoodSound );
				int junk = UnityEngine.Random.Range(0, junkList.Length);
				hud.Add(string.Format("You found {0}!", junkList[junk]), Color.yellow, 1.0f);
				
				gameManager.SetScore(5, true, false);
			}
		}

		// Only records the press time; ApplyJumping in the next physics steps decides whether it
		// becomes a jump.
		if( InputManager.ActiveDevice.GetControl(GameManagerGlobal.InputControlJump).WasPressed ) {
			lastJumpButtonTime = Time.time;
			isNeedDance = false;
		}


		if( InputManager.ActiveDevice.GetControl(GameManagerGlobal.InputControlHit).WasPressed) {
			// Kicks have a 1.5 second cooldown; a press during the cooldown still cancels dancing.
			if( Time.time - kickHitStart > 1.5f ) {
				kickTargetHitted = false;
				kickHitStart = Time.time;
				_characterState = CharacterState.Kicking;
				isKicking = true;
				PlayAnimation( kickAnimation.name, kickAnimationSpeed, -1 );
			}
			isNeedDance = false;
		}
		
		// A kick ends when its clip stops or when the hit fires, whichever comes first. HitObject
		// is sent through SendMessage on this object, at most once per kick.
		if (isKicking) {
			isKicking = _animation.IsPlaying(kickAnimation.name);
			if( !kickTargetHitted && Time.time - kickHitStart >= kickHitDelay ) {
				SendMessage( "HitObject" );
				kickTargetHitted = true;
				isKicking = false;

				int rnd = UnityEngine.Random.Range( 0, 5 );
				if( rnd > 2 && !speedRestricted ) {
					int amount = UnityEngine.Random.Range( 0, 5 );
					FeatherFX.Emit( amount );
				}
			}
		}

	}
	
	/// <summary>
	/// Three modes. While control is blocked outside game over and the grand finale, the body eases
	/// down onto whatever lies below. Remote copies ease toward the last received transform at 8
	/// times deltaTime per step. The owner runs full movement and animation.
	/// </summary>
	void FixedUpdate() 
	{
		if( !isControllable && !GameManagerGlobal.IsGameOver && !GameManagerGlobal.IsGrandFinale ) {
			RaycastHit hit;
			if( Physics.Raycast( trans.position, Vector3.down, out hit ) ) {
				trans.position = Vector3.Lerp( trans.position, hit.point, Time.deltaTime );
			}
			return;
		}
		
		if( !IsMine ) {
			if (multiplayerPosition != trans.position)
			{
				trans.position = Vector3.Lerp (trans.position, multiplayerPosition, Time.deltaTime * 8);
			}
			if (multiplayerRotation != trans.rotation)
			{
				trans.rotation = Quaternion.Lerp (trans.rotation, multiplayerRotation, Time.deltaTime * 8);
			}
			return;
		}

		// Gravity zeroes vertical speed when grounded, so the jump is applied after it; in the
		// other order the new jump speed would be cleared before Move.
		UpdateSmoothedMovementDirection();
		
		ApplyGravity ();
		ApplyJumping ();
		
		// Horizontal speed, vertical speed and air steering are summed as velocities and then
		// scaled to this step's displacement.
		Vector3 movement = moveDirection * moveSpeed + new Vector3 (0, verticalSpeed, 0) + inAirVelocity;
		movement *= Time.deltaTime;
		
		controller.Move(movement);	
		
		if ( _animation ) {	
			if (_characterState == CharacterState.Jumping) {
				if( ! jumpingReachedApex ) {
					float aspeed = jumpAnimationSpeed * ((jumpRestricted) ? speedRestrictedCoeff : 1f);
					PlayAnimation( jumpPoseAnimation.name, aspeed, (int)WrapMode.ClampForever);
				} else {
					// A negative speed plays the jump clip backward as the landing half.
					PlayAnimation( jumpPoseAnimation.name, -landAnimationSpeed, (int)WrapMode.ClampForever);
				}
			}
			else {
				// Standing still chooses head-down first, then dance, then idle. Any movement
				// cancels a pending dance.
				if ( !isKicking && controller.velocity.sqrMagnitude < 0.1f) {
					if( isNeedHeadDown ) {
						PlayAnimation( headDownAnimation.name, headDownSpeed, -1);
					} else {
						if( isNeedDance ) {
							PlayAnimation( danceAnimation.name, danceAnimationSpeed, -1 );
						} else {
							PlayAnimation(idleAnimation.name, idleSpeed, -1);
						}
					}
				}
				else {
					isNeedDance = false;
					if (_characterState == CharacterState.Running) {
						string animName = runAnimation.name;
						// Under speed restriction every gait uses runAltAnimation. Animation speed
						// follows the real controller speed, capped per gait: running at 5 with a
						// cap of 1.0 plays at 1.0.
						if( speedRestricted ) {
							animName = runAltAnimation.name;
						}
						float animSpeed = Mathf.Clamp( controller.velocity.magnitude, 0.0f, runMaxAnimationSpeed * speedRestrictedCoeff );
						PlayAnimation( animName, animSpeed, -1 );
					}
					else if (_characterState == CharacterState.Trotting) {
						string animName = trottAnimation.name;
						if( speedRestricted ) {
							animName = runAltAnimation.name;
						}
						float animSpeed = Mathf.Clamp( controller.velocity.magnitude, 0.0f, trotMaxAnimationSpeed * speedRestrictedCoeff );
						PlayAnimation( animName, animSpeed, -1 );
					}
					else if (_characterState == CharacterState.Walking) {
						string animName = walkAnimation.name;
						if( speedRestricted ) {
							animName = runAltAnimation.name;
						}
						float animSpeed = Mathf.Clamp( controller.velocity.magnitude, 0.0f, walkMaxAnimationSpeed * speedRestrictedCoeff );
						PlayAnimation( animName, animSpeed, -1 );
					}
				}
			}	
		}
		
		// We always want the character to face forward
		if (controller.isGrounded) {
			trans.rotation = Quaternion.LookRotation(moveDirection);
		} else {
			Vector3 airControlDirection = movement;
			airControlDirection.y = 0;
			// The threshold keeps LookRotation from getting a zero vector when airborne with no
			// horizontal movement.
			if (airControlDirection.sqrMagnitude > 0.001) {
				trans.rotation = Quaternion.LookRotation(airControlDirection);
			}
		}

		// Touching ground clears air steering and ends a jump, notifying any DidLand handler on
		// this object.
		if (controller.isGrounded) {
			lastGroundedTime = Time.time;
			inAirVelocity = Vector3.zero;
			
			if (jumping) {
				jumping = false;
				SendMessage("DidLand", SendMessageOptions.DontRequireReceiver);
			}
		}
	}

	/// <summary>
	/// Counts a food pickup only for the owner, and only while the head-down clip has run long
	/// enough. The food object is deactivated, at most one special item is granted, the game
	/// manager is told, and 1 to 3 bugs are dropped.
	/// </summary>
	void OnTriggerStay( Collider cc )
	{
		if( ! IsMine )
			return;

		if( cc.gameObject.tag == "Food" && _animation[ headDownAnimation.name ].normalizedTime > _animation[ headDownAnimation.name ].length + 0.75f ) {
			canFindJunk = false;
			gameObject.audio.PlayOneShot( FoodSound );
			cc.gameObject.SetActive( false );

			bool isSpecialFound = false;
			if (!hatFound) {
				// Seasonal items are checked against the local clock. The hat check comes first,
				// and a grant there skips the second check; hatFound stops further seasonal grants
				// from this instance.
				if (DateTime.Now.Month == 12 || DateTime.Now.Month == 1 && DateTime.Now.Day < 16) {
					if (!steamManager.IsAchieved(SteamManager.Achievement.SANTA_HAT)) {
						hud.Add("You found [00FF00]Santa's Hat[-]!\nVisit Nest to equip/unequip", Color.yellow, 3f);
						gameManager.DoReportEvent(SteamManager.Achievement.SANTA_HAT);
						hatFound = true;
						isSpecialFound = true;
					}
				}
			
				if (!isSpecialFound && (DateTime.Now.Month == 10 && DateTime.Now.Day > 9 || DateTime.Now.Month == 11 && DateTime.Now.Day < 11)) {
					if (!steamManager.IsAchieved(SteamManager.Achievement.PUMPKIN_HEAD)) {
						hud.Add("You found [00FF00]Pumpkin Head[-]!\nVisit Nest to equip/unequip", Color.yellow, 3f);
						gameManager.DoReportEvent(SteamManager.Achievement.PUMPKIN_HEAD);
						hatFound = true;
						isSpecialFound = true;
					}
				}
			}

			if (!isSpecialFound && !camFound && 
				!steamManager.IsAchieved(SteamManager.Achievement.CAMERA)
			    ) {
				// The camera is offered with an 8-in-10 chance when this pickup granted nothing
				// special and it is not yet achieved.
				int rndCamera = UnityEngine.Random.Range(0, 10);
				if (rndCamera < 8) {
					hud.Add("You found [00FF00]Photo Camera[-]!\nPress [" + InputManager.ActiveDevice.GetControl(GameManagerGlobal.InputControlPhoto).Handle + "] to shoot.", Color.yellow, 3f);
					gameManager.DoReportEvent(SteamManager.Achievement.CAMERA);
					gameManager.SetupPhotoCamera(25);
					camFound = true;
					isSpecialFound = true;
				}
			}
			
			gameManager.FoundFood( isSpecialFound );


			if( Bug != null ) {
				int amount = UnityEngine.Random.Range( 1, 4 );
				for( int i = 0; i < amount; ++ i ) {
					// Each bug lands at one of four diagonal corners, 0.6 away on x and z and 0.1
					// below the bird.
					float delta_x = 0.6f * ( ( UnityEngine.Random.Range(0, 2) == 0 ) ? -1: 1);
					float delta_z = 0.6f * ( ( UnityEngine.Random.Range(0, 2) == 0 ) ? -1: 1);
					Vector3 pos = trans.position + new Vector3( delta_x, -0.1f, delta_z );

					// Online, only the owner sends DropBugs to all clients; offline, the bug is
					// instantiated directly.
					if( PhotonNetwork.connected ) {
						if( photonView.isMine ){
							photonView.RPC("DropBugs", PhotonTargets.All, new object[] {101, pos});
						}
					} else {
						Instantiate( Bug, pos, Quaternion.identity );
					}

				}
			}
		}
	}

	float GetSpeed () {
		return moveSpeed; 
	}
	
	bool IsJumping () {
		return jumping;
	}
	
	Vector3 GetDirection () {
		return moveDirection; 
	}
	
	bool IsMovingBackwards () {
		return movingBack;
	}
	
	float GetLockCameraTimer () {
		return lockCameraTimer;
	}
	
	/// <summary>
	/// Reads the stick directly rather than the isMoving field set during physics.
	/// </summary>
	bool IsMoving ()  {
		return Mathf.Abs( InputManager.ActiveDevice.Direction.Vector.magnitude ) > 0.1f;
	}
	
	bool HasJumpReachedApex () {
		return jumpingReachedApex;
	}
	
	/// <summary>
	/// Stays true for groundedTimeout, 0.25 seconds, after the bird last touched ground.
	/// </summary>
	bool IsGroundedWithTimeout () {
		return lastGroundedTime + groundedTimeout > Time.time;
	}
	
	#region RESET TEST	
	/// <summary>
	/// Unity calls Reset in the editor when the component is added or reset, which tags the object
	/// Player.
	/// </summary>
	void Reset() {
		gameObject.tag = "Player";
	}

	public CharacterState CurrentState {
		get { return _characterState; }
	}

	/// <summary>
	/// Blocks control and stops every clip.
	/// </summary>
	void PauseGame () {
		isControllable = false;
		_animation.Stop();
	}

	/// <summary>
	/// Lowers the head and blocks control; the head-down sound follows after HeadDownDelay.
	/// </summary>
	void HeadDownAndBlock() {
		isNeedHeadDown = true;
		isControllable = false;
		HeadDownStart = Time.time + HeadDownDelay;
		PlayAnimation( headDownAnimation.name, headDownSpeed, -1 );
	}

	/// <summary>
	/// Restores control, raises the head and locks the cursor again.
	/// </summary>
	void ContinueGame() {
		isNeedHeadDown = false;
		isControllable = true;
		Screen.lockCursor = true;
		Screen.showCursor = false;
	}

	/// <summary>
	/// x above 0 turns the boost on, overwriting the configured run values. y above 10 together
	/// with the SPRINTER achievement adds 10%, so 7.2 becomes 7.92 and 4.2 becomes 4.62.
	/// </summary>
	void SuperSpeed( Vector2 activate ) {
		if( activate.x > 0f ) {
			runSpeed = 7.2f;
			runMaxAnimationSpeed = 4.2f;
		} else {
			runSpeed = 6f;
			runMaxAnimationSpeed = 3.5f;
		}
		if( activate.y > 10f && steamManager.IsAchieved( SteamManager.Achievement.SPRINTER ) ) {
			runSpeed *= 1.1f;
			runMaxAnimationSpeed *= 1.1f;
		}
	}

	/// <summary>
	/// At gravity 20, the boosted height of 1.5 gives a launch speed of sqrt(60), about 7.75, while
	/// 1.0 gives sqrt(40), about 6.32.
	/// </summary>
	void SuperJump( bool activate ) {
		if( activate ) {
			jumpHeight = 1.5f;
			jumpAnimationSpeed = 2f;
		} else {
			jumpHeight = 1.0f;
			jumpAnimationSpeed = 3.0f;
		}
	}

	/// <summary>
	/// Restricts or frees both speed and jump, and zeroes current speed so the bird restarts from
	/// rest at the new scale.
	/// </summary>
	public void RestrictSpeed( bool activate ) {
		speedRestrictedCoeff = ( activate ) ? 0.25f : 1f;
		moveSpeed = 0;
		speedRestricted = activate;
		jumpRestricted = activate;
	}


	/// <summary>
	/// Restricts speed only. A release is ignored while RestrictSpeed has also restricted the jump,
	/// so only RestrictSpeed(false) lifts that.
	/// </summary>
	public void RestrictSpeedNotJump( bool activate ) {
		if( ! activate && jumpRestricted )
			return;
		speedRestrictedCoeff = ( activate ) ? 0.25f : 1f;
		moveSpeed = 0;
		speedRestricted = activate;
	}
	#endregion RESET TEST
	
	
	/// <summary>
	/// Online, the RPC targets all clients including this one, so the local clip plays through the
	/// same path; a clampMode of -1 leaves the clip's wrap mode unchanged.
	/// </summary>
	void PlayAnimation( string animationName, float speed, int clampMode) {
		if( PhotonNetwork.connected ) {
			photonView.RPC("PlayAnimationRemotely", PhotonTargets.All, new object[] { animationName, speed, clampMode});
		} else {
			PlayAnimationRemotely( animationName, speed, clampMode );
		}
	}

	#region RPCs

	[RPC]
	void PlayAnimationRemotely(string animationName, float speed, int clampMode) {
		_animation[animationName].speed = speed;
		if( clampMode >= 0 ) {
			_animation[animationName].wrapMode = (WrapMode)clampMode;
		}
		_animation.CrossFade(animationName);
		// Remote copies rebuild their gait state from the clip name; any other clip leaves the
		// state as it was.
		if (!IsMine) {
			if (animationName == runAnimation.name) {
				_characterState = CharacterState.Running;
			}
			else if (animationName == trottAnimation.name) {
				_characterState = CharacterState.Trotting;
			}
			else if (animationName == walkAnimation.name) {
				_characterState = CharacterState.Walking;
			}
		}
	}

	[RPC]
	void ChangePlayerPosition(Vector3 newPosition, Quaternion newRotation)
	{
		if (!IsMine)
		{
			multiplayerPosition = newPosition;
			multiplayerRotation = newRotation;
			// A jump of more than 10 units teleports at once; smaller moves are eased in
			// FixedUpdate.
			if (Vector3.Distance (multiplayerPosition, trans.position) > 10f)
			{
				trans.position = multiplayerPosition;
			}
		}
	}
	
	/// <summary>
	/// Last transform received from the owner; remote copies move toward it each physics step.
	/// </summary>
	Vector3 multiplayerPosition;
	Quaternion multiplayerRotation;
#endregion RPCs

	/// <summary>
	/// Percent chance for the next junk find, reduced after each find.
	/// </summary>
	private float rndJunk = 10f;
	private string[] junkList = new string[]{
		"a piece of junk",
		"an empty can",
		"a gold coin",
		"a bottle of rum",
		"a shiny stone",
		"an unidentified object",
		"a pirate ear",
		"a poisoned jellyfish, yuck",
		"an old shoe",
		"a wooden leg",
		"a rotten egg"
	};

	private bool isNeedHeadDown;
	private bool isNeedDance;
	HUDText hud;
	private bool hatFound;
	private bool camFound;
	private SteamManager steamManager;
}
