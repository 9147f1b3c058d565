/*
 * Moves a rigidbody runner along a track with three lanes, blending physics forces with
 * root-motion deltas read from the Animator. While running, each physics step in FixedUpdate
 * resizes the capsule, checks the ground and feeds the animator, then branches on State. Lane
 * changes steer toward laneTrasversals through ApplyForces, which also adds jump impulses, extra
 * gravity and ground stickiness. The public Evade and Jump methods assert their Can checks, then
 * set targetLane, state and animator triggers. Messages sent with SendMessage, such as
 * OnObstacleHit, OnRainbowBridgeStart or OnWateringCanStart, switch to modes that bypass the lane
 * logic, and LateUpdate gathers the animator deltas that ApplyForces consumes and clears each
 * step.
 */
using UnityEngine;
using DALTETEC.Core;
using DALTETEC.Math;

[AddComponentMenu("TorroVex/Player/StrawberryCharacter")]
[RequireComponent(typeof(Rigidbody))]
[RequireComponent(typeof(CapsuleCollider))]
public class StrawberryCharacter : MonoBehaviour
{
	// Additional physics
	public const float lateralVelAtStart = 20f;
	/// <summary>
	/// In ApplyForces, x scales the lateral pull per unit of trasversal error, and y scales the
	/// correction of along-track speed toward linearVelocity times the player's speed factor.
	/// </summary>
	public Vector2 forces = new Vector2(2.0f, 2.0f);
	/// <summary>
	/// This is the fraction of speed lost per second along each local axis, made independent of the
	/// step size. With damping.x 0.1 and dt 0.02, each step removes about 0.21% of lateral speed,
	/// which compounds to keeping 90% after one second.
	/// </summary>
	public Vector2 damping = new Vector2(0.1f, 0.2f);
	/// <summary>
	/// ApplyForces clamps each local acceleration component to plus or minus these values after
	/// summing damping, steering and bounce terms.
	/// </summary>
	public Vector2 maxAccelerations = new Vector2(2.0f, 2.0f);
	/// <summary>
	/// Jump sets jumpImpulseCounter to this value, and ApplyForces spreads jumpPower over that many
	/// fixed steps.
	/// </summary>
	public int numJumpImpulses = 5; // in frames
	/// <summary>
	/// When crouched, the capsule height is originalHeight times this factor, and its centre sits
	/// at half of that height.
	/// </summary>
	public float crouchHeightFactor = 0.5f;

	public float jumpPower = 12.0f;
	/// <summary>
	/// While grounded, this downward acceleration is applied only when velocity points away from
	/// the ground normal.
	/// </summary>
	public float groundStickyEffect = 5.0f;
	public float runCycleLegOffset = 0.2f;
	public float animSpeedMultiplier = 1.0f;

	/// <summary>
	/// This is the target along-track speed before ApplyForces multiplies it by
	/// player.GetSpeedFactor().
	/// </summary>
	public float linearVelocity = 12.0f;
	/// <summary>
	/// An evade ends once the measured trasversal is within this distance of the target lane.
	/// </summary>
	protected const float trasversalEpsilon = 0.025f;
	/// <summary>
	/// This term is used when lateral velocity points away from the target, and it opposes that
	/// velocity.
	/// </summary>
	public float lateralBounce = 1.0f;
	/// <summary>
	/// This term is used when lateral velocity points toward the target, or when the velocity is
	/// zero.
	/// </summary>
	public float lateralRebound = 1.0f;
	public float startSceneInterval = 3.0f;

	/// <summary>
	/// These are indices into laneTrasversals and so stay between 0 and 2. CanEvadeLeft and
	/// CanEvadeRight keep them in range before a change.
	/// </summary>
	protected int prevTargetLane = 1;
	protected int targetLane = 1;
	/// <summary>
	/// These are the lane centres in trasversal units, where a unit is half the token width
	/// measured from the token centre.
	/// </summary>
	public static float[] laneTrasversals = new[] { -0.6f, 0f, 0.6f };

	// Cache hashes
	public static int runningState = Animator.StringToHash("Base Layer.Running");
	/// <summary>
	/// These are full-path state hashes, compared against AnimatorStateInfo.nameHash on layer 0.
	/// </summary>
	public static int evadeLeftState = Animator.StringToHash("Base Layer.EvadeLeft");
	public static int evadeRightState = Animator.StringToHash("Base Layer.EvadeRight");
	public static int evadeDownState = Animator.StringToHash("Base Layer.EvadeDown");
	public static int airborneState = Animator.StringToHash("Base Layer.Airborne");
	public static int obstacleHitState = Animator.StringToHash("Base Layer.ObstacleHit");
	public static int butterflyStartState = Animator.StringToHash("Base Layer.ButterflyStart");
	public static int butterflyLoopState = Animator.StringToHash("Base Layer.ButterflyLoop");
	public static int butterflyEndState = Animator.StringToHash("Base Layer.ButterflyEnd");
	/// <summary>
	/// These are hashes of parameter and trigger names, passed to SetBool, SetFloat, SetTrigger and
	/// ResetTrigger.
	/// </summary>
	public static int onGroundFlag = Animator.StringToHash("OnGround");
	public static int jumpLegValue = Animator.StringToHash("JumpLeg");
	public static int lateralMovementValue = Animator.StringToHash("LateralMovement");
	public static int flourishWeightValue = Animator.StringToHash("FlourishWeight");
	public static int startRunningTrigger = Animator.StringToHash("StartRunning");
	public static int evadeLeftTrigger = Animator.StringToHash("EvadeLeftTrigger");
	public static int evadeRightTrigger = Animator.StringToHash("EvadeRightTrigger");
	public static int evadeDownTrigger = Animator.StringToHash("EvadeDownTrigger");
	public static int obstacleHitTrigger = Animator.StringToHash("ObstacleHitTrigger");
	public static int jumpOnButterflyTrigger = Animator.StringToHash("JumpOnButterflyTrigger");
	public static int jumpOffButterflyTrigger = Animator.StringToHash("JumpOffButterflyTrigger");

	// Member data
	public LayerMask groundMask;
	/// <summary>
	/// This value is multiplied by extraGMult and the half speed factor, then applied along world
	/// up while airborne after the jump impulses finish.
	/// </summary>
	public float extraGravity;
	public Animator animator;
	protected Rigidbody rb;
	protected CapsuleCollider capsule;
	protected TrackData trackData;
	protected StrawberryPlayer player;
	/// <summary>
	/// These are root-motion deltas summed in LateUpdate and consumed, then reset, by
	/// ExtractVelocitiesFromAnimation on the next fixed step.
	/// </summary>
	protected Vector3 totalDeltaPos;
	protected Quaternion totalDeltaRot;
	protected float originalHeight;

	public enum State
	{
		Idle = 0,
		StartScene,
		RunningStraight,
		EvadingLeft,
		EvadingRight,
		EvadingDown,
		ObstacleHit,
		OnButterfly
	}
	protected bool isRunning;
	protected State state;
	protected bool onGround;
	/// <summary>
	/// A positive value counts the jump impulse steps still to apply. Zero means the impulses just
	/// finished, and -1 means no jump is in progress. GroundCheck only allows landing while the
	/// value is negative.
	/// </summary>
	protected int jumpImpulseCounter;
	protected float lastAirTime;
	protected bool jumped;
	protected float jumpHeight;
	/// <summary>
	/// These flags are set when an evade starts. FixedUpdate does not steer sideways until the
	/// animator reports the evade state or the crossfade finishes. The counters record how many
	/// fixed steps that took.
	/// </summary>
	protected bool waitForStateChange;
	protected int waitForStateChangeFC;
	protected bool waitForCrossFade;
	protected int waitForCrossFadeFC;
	public enum Evade
	{
		Left = 0,
		Right,
		Down,
		Up,
		Count
	}
	/// <summary>
	/// This holds Time.fixedTime of the last evade in each direction, indexed by Evade. Count sizes
	/// the array.
	/// </summary>
	protected float[] lastEvadePhysTime = new float[(int)Evade.Count];
	protected float lastEvadeTime;
	/// <summary>
	/// This is the evade progress from 0 to 1 taken from the animation curve. It only grows within
	/// one evade, so the lateral target never moves backwards.
	/// </summary>
	protected float prevLatMovement;
	protected Vector3 groundPosition;
	protected Vector3 groundNormal;
	protected Vector3 localGroundPos;
	/// <summary>
	/// This is true from a sideways evade until the character gets within 0.3 of the target lane,
	/// or until ResolveCollision or an undo clears it. It is never set while riding the butterfly.
	/// </summary>
	protected bool undoEvadeValid;
	/// <summary>
	/// This holds the rigidbody position at the start of each FixedUpdate and is used by
	/// GetInterpolationValue.
	/// </summary>
	protected Vector3 prevRbPos;
	protected bool onButterfly;
	protected bool onButterflyEnding;
	protected bool onButterflyEnabledInputs;
	protected bool extraExtraG;
	protected float extraGMult = 1.0f;
	protected float extraGVel;
	protected float jumpLeg;
	protected bool showStartScene;
	/// <summary>
	/// A negative value means no start scene is pending. Otherwise it holds the master clock time
	/// at which StartRunning began the scene.
	/// </summary>
	protected float startSceneTimer = -1f;
	protected bool startSceneTriggerSent;
	protected StrawberryRainbowBridge rainbowBridge;
	/// <summary>
	/// This is the distance travelled along the rainbow bridge curve, in the units taken by
	/// GetPositionAtSpace and GetLength.
	/// </summary>
	protected float bridgeSpace;
	protected StrawberrySpringFlower springFlower;
	/// <summary>
	/// This is the offset from the flower head, taken at OnWateringCanStart. FixedUpdate uses it to
	/// keep the character glued to the head until the jump.
	/// </summary>
	protected Vector3 springFlowerLocalPos;
	protected bool springFlowerJumped;
	/// <summary>
	/// This is the trasversal measured during the last ApplyForces call. Evade completion checks
	/// and GetTargetTrasversalDistance read it.
	/// </summary>
	protected float prevTrasversal;

	//---------------------------------------------------------------------------
	// Private member functions
	//---------------------------------------------------------------------------
	void ExtractVelocitiesFromAnimation(float oodt, out Vector3 animLinVel, out Vector3 animAngVel)
	{
		// Linear velocity (delta pos)
		animLinVel = totalDeltaPos * oodt;
		// Clearing the accumulator here means the next step only sees deltas gathered since this
		// call.
		totalDeltaPos = Vector3.zero;

		// Angular velocity (delta rot)
		float deltaAngle;
		Vector3 deltaAxis;
		totalDeltaRot.ToAngleAxis(out deltaAngle, out deltaAxis);
		totalDeltaRot = Quaternion.identity;

		// ToAngleAxis gives degrees, so the angle is converted to radians and divided by the step
		// time to give radians per second.
		animAngVel = deltaAxis * deltaAngle * Mathf.Deg2Rad * oodt;
	}

	void ApplyForces(float targetTrasversal, bool snapOnTarget)
	{
		// FixedUpdate returns early when the step is near zero, so oodt stays finite.
		float dt = Time.fixedDeltaTime;
		float oodt = 1f / dt;
		float trasversal = trackData.Trasversal;

		// Get velocities
		Vector3 animLinVel, animAngVel;
		ExtractVelocitiesFromAnimation(oodt, out animLinVel, out animAngVel);
		Vector3 vel = rb.velocity;

		// Compute useful directions
		Vector3 tangent = trackData.TokenTangent;
		Vector3 forward, right, biTangent;
		// With a horizontal tangent, "forward" is the horizontal axis across the track and "right"
		// points up. For example, a tangent of +z gives forward +x and right +y. biTangent runs
		// along the track in the ground plane, so localVel.x is lateral speed and localVel.y is
		// track speed.
		forward = Vector3.Cross(Vector3.up, tangent).normalized;
		right = Vector3.Cross(tangent, forward);
		biTangent = Vector3.Cross(forward, groundNormal).normalized;

		// Compute local-axis velocities
		Vector2 localVel = new Vector2(Vector3.Dot(vel, forward), Vector3.Dot(vel, biTangent));

		// Compute damping acceleration
		Vector2 a = Vector2.zero;

		// Damping
		trasversal += Vector3.Dot(rb.position - trackData.TokenPosition, forward) * 2f / trackData.Token.width;
		// The lateral offset from the token centre is converted to trasversal units before being
		// added. For example, with a token width of 4 and an offset of 1.2, the added value is 1.2
		// × 2 / 4 = 0.6, which is the right lane centre.
		a.x -= localVel.x * (1f - Mathf.Pow(1f - damping.x, dt)) * oodt;
		a.y -= localVel.y * (1f - Mathf.Pow(1f - damping.y, dt)) * oodt;

		if (state == State.ObstacleHit)
		{
			// After an obstacle hit, the along-track speed is only braked and no forward drive is
			// added.
			float targetError = targetTrasversal - trasversal;
			// A negative product means the body has crossed the target since the last step. For
			// example, with a target of 0.6, a previous value of 0.55 and a current value of 0.62,
			// the error is -0.02 against +0.05, which snaps the body: its lateral velocity is
			// cancelled and it is moved by error × width/2 onto the lane.
			if (snapOnTarget && targetError * (targetTrasversal - prevTrasversal) < 0f)
			{
				a.x = 0f;
				a.y -= localVel.y * forces.y;
				rb.AddForce(-localVel.x * forward, ForceMode.VelocityChange);
				trasversal = targetTrasversal;
				Vector3 pos = rb.position;
				pos += targetError * trackData.Token.width * 0.5f * forward;
				rb.MovePosition(pos);
			}
			else
			{
				a.x += targetError * forces.x;
				a.y -= localVel.y * forces.y;
				if (targetError * localVel.x >= 0f)
				{
					a.x -= lateralRebound * localVel.x;
				}
				else
				{
					a.x -= lateralBounce * localVel.x;
				}
			}
		}
		else
		{
			// Local-grid space position error
			float targetError = targetTrasversal - trasversal;
			// This uses the same overshoot snap as the obstacle branch. Here, though, track speed
			// is driven toward linearVelocity scaled by the player's speed factor.
			if (snapOnTarget && targetError * (targetTrasversal - prevTrasversal) < 0f)
			{
				a.x = 0f;
				a.y += (linearVelocity * player.GetSpeedFactor() - localVel.y) * forces.y;
				rb.AddForce(-localVel.x * forward, ForceMode.VelocityChange);
				trasversal = targetTrasversal;
				Vector3 pos = rb.position;
				pos += targetError * trackData.Token.width * 0.5f * forward;
				rb.MovePosition(pos);
			}
			else
			{
				// The lateral pull is proportional to the remaining error. A bounce or rebound
				// term then opposes lateral speed, and which one depends on whether the body moves
				// toward or away from the target.
				a.x += targetError * forces.x;
				a.y += (linearVelocity * player.GetSpeedFactor() - localVel.y) * forces.y;
				if (targetError * localVel.x >= 0f)
				{
					a.x -= lateralRebound * localVel.x;
				}
				else
				{
					a.x -= lateralBounce * localVel.x;
				}
			}
		}

		// This records the value after any snap, so the next step's crossing test and the evade
		// completion checks compare against where the body ended up.
		prevTrasversal = trasversal;

		// Clamping
		a.x = Mathf.Clamp(a.x, -maxAccelerations.x, maxAccelerations.x);
		a.y = Mathf.Clamp(a.y, -maxAccelerations.y, maxAccelerations.y);

		// Apply forces
		rb.AddForce(a.x * forward + a.y * biTangent, ForceMode.Acceleration);

		// Counter-effect of riding butterfly
		if (onButterfly)
		{
			// During the butterfly animations, the vertical velocity is replaced by the
			// animation's vertical root motion. The x and z components are left to the lane
			// forces.
			var currAnimState = animator.GetCurrentAnimatorStateInfo(0);
			int hash = currAnimState.nameHash;
			var nextAnimState = animator.GetNextAnimatorStateInfo(0);
			int nextHash = nextAnimState.nameHash;
			if (hash == butterflyStartState || nextHash == butterflyStartState ||
				hash == butterflyLoopState || hash == butterflyEndState)
			{
				var deltaVel = animLinVel - rb.velocity;
				deltaVel.x = deltaVel.z = 0.0f;
				rb.AddForce(deltaVel, ForceMode.VelocityChange);
			}
		}
		// Apply jumping acceleration
		else if (jumpImpulseCounter > 0)
		{
			// The total added speed is jumpPower along "right", whatever numJumpImpulses is. For
			// example, 12 spread over 5 steps of 0.02 s is 120 per second squared, which adds 2.4
			// per step.
			rb.AddForce(right * jumpPower / ((float)numJumpImpulses * Time.fixedDeltaTime), ForceMode.Acceleration);
			jumpImpulseCounter -= 1;
		}
		else if (!onGround || jumpImpulseCounter == 0)
		{
			// This branch is reached while airborne or on the step after the last impulse. Extra
			// gravity starts only once the counter is negative, and the counter is then fixed at
			// -1.
			if (!onGround && jumpImpulseCounter < 0)
			{
				if (extraExtraG)
				{
					// The height above the ground, clamped to 0–2, maps to a target multiplier
					// from 2 to 96. At a height of 1, the target is 49. SmoothDamp moves
					// extraGMult there quickly.
					float factor = Mathf.Clamp(rb.position.y - groundPosition.y, 0f, 2f) * 0.5f;
					extraGMult = Mathf.SmoothDamp(extraGMult, Mathf.Lerp(2f, 96f, factor), ref extraGVel, 0.01f, 200f, Time.fixedDeltaTime);
				}
				rb.AddForce(Vector3.up * extraGravity * extraGMult * player.GetHalfSpeedFactor(), ForceMode.Acceleration);
			}
			jumpImpulseCounter = -1;
		}
		else if (jumpImpulseCounter < 0 && Vector3.Dot(vel, groundNormal) > 0f)
		{
			// This is reached only while grounded with no jump active. It pushes down when
			// velocity leaves the ground plane, which keeps the body on slopes and edges.
			rb.AddForce(Vector3.up * player.GetHalfSpeedFactor() * -groundStickyEffect, ForceMode.Acceleration);
		}
	}

	/// <summary>
	/// The capsule shrinks toward the crouch size at 12 height units per second and moves its
	/// centre at 8. For example, with originalHeight 2 and factor 0.5, the height drops 0.24 per
	/// 0.02 s step and reaches 1 in about 5 steps.
	/// </summary>
	void ScaleCapsuleForCrouching()
	{
		// Progressively scale capsule height/center
		if ((onGround || onButterfly) && state == State.EvadingDown && capsule.height > originalHeight * crouchHeightFactor)
		{
			capsule.height = Mathf.MoveTowards(capsule.height, originalHeight * crouchHeightFactor, Time.fixedDeltaTime * 12f);
			capsule.center = Vector3.MoveTowards(capsule.center, Vector3.up * originalHeight * crouchHeightFactor * 0.5f, Time.fixedDeltaTime * 8f);
		}
		else if (!player.underObstacle)
		{
			// The capsule only grows back while player.underObstacle is false, so the character
			// stays crouched beneath an obstacle.
			if (capsule.height < originalHeight || capsule.center.y < originalHeight * 0.5f)
			{
				capsule.height = Mathf.MoveTowards(capsule.height, originalHeight, Time.fixedDeltaTime * 12f);
				capsule.center = Vector3.MoveTowards(capsule.center, Vector3.up * originalHeight * 0.5f, Time.fixedDeltaTime * 8f);
			}
		}
	}

	/// <summary>
	/// The ground pose defaults to the track token, with a normal perpendicular to the forward
	/// direction in the vertical plane. A downward ray from 0.1 above the body replaces it with the
	/// real hit. Grounding needs a hit within 0.5, which is 0.4 below the body, no active jump
	/// impulses, and a descent after a jump.
	/// </summary>
	void GroundCheck()
	{
		bool prevOnGround = onGround;
		onGround = false;
		rb.useGravity = true;
		groundPosition = trackData.TokenPosition;
		Vector3 forward = trackData.IsOnToken && isRunning ? trackData.TokenTangent : transform.forward;
		groundNormal = Vector3.Cross(forward, Vector3.Cross(Vector3.up, forward)).normalized;
		Ray ray = new Ray(rb.position + Vector3.up * 0.1f, -Vector3.up);
		RaycastHit hit = new RaycastHit();
		if (Physics.Raycast(ray, out hit, 10.0f, groundMask.value))
		{
			groundPosition = hit.point;
			groundNormal = hit.normal;

			if (hit.distance < 0.5f && jumpImpulseCounter < 0 && (!jumped || rb.velocity.y < 0.0f))
			{
				onGround = true;
				jumped = false;
				// Gravity is switched off while grounded, and groundStickyEffect in ApplyForces
				// holds the body down instead.
				rb.useGravity = false;
			}
		}

		// Update local ground position
		localGroundPos = Quaternion.Inverse(rb.rotation) * (groundPosition - rb.position);
		// The body-space offset is mapped back through the transform, and the remaining gap to
		// groundPosition is added in. This compensates for the transform pose differing from the
		// rigidbody pose.
		Vector3 newGroundGoalPos = transform.TransformPoint(localGroundPos);
		localGroundPos += transform.InverseTransformDirection(groundPosition - newGroundGoalPos);

		if (onGround != prevOnGround)
		{
			Debug.Log("onGround: " + onGround + ", " + rb.velocity.y);

			if (onGround)
			{
				animator.SetFloat(flourishWeightValue, 0.0f);

				// Landing after a watering-can jump ends that mode and notifies both this object
				// and the camera.
				if (springFlower != null && springFlowerJumped)
				{
					gameObject.SendMessage("OnWateringCanEnd");
					StrawberryGame.Instance.playerCamera.gameObject.SendMessage("OnWateringCanEnd");
					springFlower.Remove();
					springFlower = null;
				}
				extraExtraG = false;
				extraGMult = 1.0f;
				extraGVel = 0.0f;
				gameObject.SendMessage("OnLanding");

				// A value of -1 marks no jump being tracked. Jump records the start position so
				// the landing can log the distance covered.
				if (jumpStartTrackPos > 0.0f)
				{
					float jumpLen = trackData.TrackPosition - jumpStartTrackPos;
					Debug.Log("!!! jumpLen: " + jumpLen + ", jumpHeight: " + jumpHeight);
					jumpStartTrackPos = -1.0f;
				}
			}
		}

		if (!onGround)
		{
			lastAirTime = TimeManager.Instance.MasterSource.TotalTime;
			// This keeps the highest point above the ground seen since the jump started, and Jump
			// resets it to 0.
			jumpHeight = Mathf.Max(jumpHeight, rb.position.y - groundPosition.y);
		}
		
		if (onButterfly || rainbowBridge != null)
		{
			rb.useGravity = false;
		}
	}

	void UpdateAnimator()
	{
		// Set on ground
		if (null == rainbowBridge)
		{
			// The OnGround parameter is left unchanged while airborne during a crouch with no jump
			// impulses, and on the rainbow bridge, where OnRainbowBridgeStart forces it true.
			if (onGround || state != State.EvadingDown || jumpImpulseCounter > 0)
			{
				animator.SetBool(onGroundFlag, onGround);
			}
		}

		// Set jump leg parameter
		var stateInfo = animator.GetCurrentAnimatorStateInfo(0);
		if (stateInfo.nameHash == runningState)
		{
			// The run cycle phase is mapped to a value from -1 to 1. For example, with
			// normalizedTime 2.3 and an offset of 0.2, the phase is 0.5 and jumpLeg is 0. A phase
			// of 0 gives 1.
			float runCycle = Mathf.Repeat(stateInfo.normalizedTime + runCycleLegOffset, 1f);
			jumpLeg = -(runCycle * 2f - 1f);
			animator.SetFloat(jumpLegValue, jumpLeg);
		}

		// Set speed multiplier
		if (onGround && !onButterfly)
		{
			// On the ground, the animation rate follows the player's half speed factor. In the
			// air, and while riding the butterfly, it stays at 1.
			animator.speed = animSpeedMultiplier * player.GetHalfSpeedFactor();
		}
		else
		{
			animator.speed = 1.0f;
		}
	}

	void UpdateStartScene()
	{
		float currTime = TimeManager.Instance.MasterSource.TotalTime;
		// The running trigger is sent once, after startSceneInterval seconds of master clock time.
		// For example, a timer of 10 with an interval of 3 fires after 13. The scene ends when the
		// animator starts the transition into running, and OnEndStartScene then sets the timer
		// back to -1 so this stops.
		if (startSceneTimer >= 0.0f && (currTime - startSceneTimer) > startSceneInterval)
		{
			if (!startSceneTriggerSent)
			{
				animator.SetTrigger(startRunningTrigger);
				startSceneTriggerSent = true;
			}

			// Switch on first frame of running animation
			var stateInfo = animator.GetNextAnimatorStateInfo(0);
			if (stateInfo.nameHash == runningState)
			{
				gameObject.SendMessage("OnEndStartScene");
				if (player.puppy != null && player.puppy.gameObject.activeInHierarchy)
				{
					player.puppy.gameObject.SendMessage("OnEndStartScene");
				}
			}
		}
	}

	//---------------------------------------------------------------------------
	// Public member functions
	//---------------------------------------------------------------------------
	public State GetState()
	{
		return state;
	}

	public Vector3 GetGroundPosition()
	{
		return groundPosition;
	}

	public Vector3 GetGroundNormal()
	{
		return groundNormal;
	}

	public Vector3 GetLocalGroundPosition()
	{
		return localGroundPos;
	}

	public float GetLastEvadeTime(Evade evadeDir)
	{
		return lastEvadePhysTime[(int)evadeDir];
	}

	public float GetTargetTrasversalDistance()
	{
		// This measures the distance from the current target lane to the trasversal recorded in
		// the last ApplyForces call.
		float targetTrasversal = laneTrasversals[targetLane];
		return Mathf.Abs(targetTrasversal - prevTrasversal);
	}

	public bool CanEvadeLeft()
	{
		// Check interval since last evade
		float timeInterval = TimeManager.Instance.MasterSource.TotalTime - lastEvadeTime;
		// The cooldown is shared by every evade, the undo and lane bounces off a collision, since
		// they all update lastEvadeTime. The lane must also not already be the leftmost one.
		return targetLane > 0 && timeInterval >= 0.25f;
	}

	public bool IsEvadingLeftAndCanUndo()
	{
		return state == State.EvadingLeft && undoEvadeValid;
	}

	public bool CanEvadeRight()
	{
		// Check interval since last evade
		float timeInterval = TimeManager.Instance.MasterSource.TotalTime - lastEvadeTime;
		return targetLane < 2 && timeInterval >= 0.25f;
	}

	public bool IsEvadingRightAndCanUndo()
	{
		return state == State.EvadingRight && undoEvadeValid;
	}

	/// <summary>
	/// A next-state hash of 0 means no transition is in progress. Crouching is allowed from steady
	/// running on the ground in the running or sideways states, or from a settled evade animation
	/// even in the air.
	/// </summary>
	public bool CanEvadeDown()
	{
		var currStateInfo = animator.GetCurrentAnimatorStateInfo(0);
		var nextStateInfo = animator.GetNextAnimatorStateInfo(0);
		int currHash = currStateInfo.nameHash, nextHash = nextStateInfo.nameHash;
		return ((onGround && (state == State.RunningStraight || state == State.EvadingLeft || state == State.EvadingRight) && currHash == runningState && nextHash == 0) ||
				currHash == evadeRightState && nextHash == 0 || currHash == evadeLeftState && nextHash == 0);
	}

	public void EnableExtraExtraG()
	{
		Asserts.Assert(!onGround);
		// Extra-strong gravity is enabled only for jumps without the flourish, meaning the
		// flourish weight is effectively zero. GroundCheck turns it off on landing.
		extraExtraG = animator.GetFloat(flourishWeightValue) < DALTETECMath.Epsilon;
	}

	public bool CanJump()
	{
		return onGround;
	}

	public bool IsOnGround()
	{
		return onGround;
	}

	/// <summary>
	/// EvadeLeft requires CanEvadeLeft to hold.
	/// </summary>
	public void EvadeLeft()
	{
		Asserts.Assert(CanEvadeLeft());
		prevTargetLane = targetLane;
		--targetLane;

		state = State.EvadingLeft;

		prevLatMovement = 0f;
		var currState = animator.GetCurrentAnimatorStateInfo(0);
		var nextState = animator.GetNextAnimatorStateInfo(0);
		// The trigger is processed at once with Update(0), and FixedUpdate then waits with
		// waitForStateChange until the animator reports an evade state. Lateral steering starts
		// only after that.
		if ((currState.nameHash == runningState && nextState.nameHash == 0) || nextState.nameHash == runningState)
		{
			animator.SetTrigger(evadeLeftTrigger);
			animator.Update(0);
			waitForStateChange = true;
			waitForCrossFade = false;
			waitForStateChangeFC = 0;
		}
		if ((currState.nameHash == evadeDownState && nextState.nameHash == 0) || nextState.nameHash == evadeDownState)
		{
			animator.SetTrigger(evadeLeftTrigger);
			animator.Update(0);
			waitForStateChange = true;
			waitForCrossFade = false;
			waitForStateChangeFC = 0;
		}
		// If an evade clip is already playing with no transition, the new direction is crossfaded
		// in directly. The trigger is reset so it cannot fire again later.
		if (currState.nameHash == evadeRightState || currState.nameHash == evadeLeftState)
		{
			if (nextState.nameHash == 0)
			{
				animator.ResetTrigger(evadeLeftTrigger);
				animator.CrossFade(evadeLeftState, 0.066f, 0, 0f);
				waitForStateChange = false;
				waitForCrossFade = true;
				waitForCrossFadeFC = 0;
			}
		}

		lastEvadeTime = TimeManager.Instance.MasterSource.TotalTime;
		lastEvadePhysTime[(int)Evade.Left] = Time.fixedTime;
		if (!onButterfly)
		{
			undoEvadeValid = true;
		}

		var vel = rb.velocity;
		var tangent = trackData.TokenTangent;
		var biTangent = Vector3.Cross(Vector3.up, tangent).normalized;
		// Here biTangent is the horizontal axis across the track. The velocity's sideways part is
		// removed, then a kick of lateralVelAtStart times the half speed factor is added, scaled
		// by how much of the velocity runs along the tangent. For example, with speed aligned to
		// the track and a factor of 1, the kick is 20. A zero velocity gives no kick.
		vel -= biTangent * Vector3.Dot(vel, biTangent);
		vel -= biTangent * lateralVelAtStart * player.GetHalfSpeedFactor() * Mathf.Max(0.0f, Vector3.Dot(vel.normalized, tangent));
		rb.velocity = vel;

		gameObject.SendMessage("OnEvadeLeft");
		if (player.GetBigButterfly() != null)
		{
			player.GetBigButterfly().SendMessage("OnEvadeLeft");
		}
	}

	/// <summary>
	/// EvadeRight mirrors EvadeLeft. It raises targetLane, uses the right trigger and state, and
	/// pushes along +biTangent.
	/// </summary>
	public void EvadeRight()
	{
		Asserts.Assert(CanEvadeRight());
		prevTargetLane = targetLane;
		++targetLane;

		state = State.EvadingRight;

		prevLatMovement = 0f;
		var currState = animator.GetCurrentAnimatorStateInfo(0);
		var nextState = animator.GetNextAnimatorStateInfo(0);
		if ((currState.nameHash == runningState && nextState.nameHash == 0) || nextState.nameHash == runningState)
		{
			animator.SetTrigger(evadeRightTrigger);
			animator.Update(0);
			waitForStateChange = true;
			waitForCrossFade = false;
			waitForStateChangeFC = 0;
		}
		if ((currState.nameHash == evadeDownState && nextState.nameHash == 0) || nextState.nameHash == evadeDownState)
		{
			animator.SetTrigger(evadeRightTrigger);
			animator.Update(0);
			waitForStateChange = true;
			waitForCrossFade = false;
			waitForStateChangeFC = 0;
		}
		if (currState.nameHash == evadeRightState || currState.nameHash == evadeLeftState)
		{
			if (nextState.nameHash == 0)
			{
				animator.ResetTrigger(evadeRightTrigger);
				animator.CrossFade(evadeRightState, 0.066f, 0, 0f);
				waitForStateChange = false;
				waitForCrossFade = true;
				waitForCrossFadeFC = 0;
			}
		}

		lastEvadeTime = TimeManager.Instance.MasterSource.TotalTime;
		lastEvadePhysTime[(int)Evade.Right] = Time.fixedTime;
		if (!onButterfly)
		{
			undoEvadeValid = true;
		}

		var vel = rb.velocity;
		var tangent = trackData.TokenTangent;
		var biTangent = Vector3.Cross(Vector3.up, tangent).normalized;
		vel -= biTangent * Vector3.Dot(vel, biTangent);
		vel += biTangent * lateralVelAtStart * player.GetHalfSpeedFactor()* Mathf.Max(0.0f, Vector3.Dot(vel.normalized, tangent));
		rb.velocity = vel;

		gameObject.SendMessage("OnEvadeRight");
		if (player.GetBigButterfly() != null)
		{
			player.GetBigButterfly().SendMessage("OnEvadeRight");
		}
	}

	/// <summary>
	/// This swaps the target and previous lanes and flips the state and message to the opposite
	/// direction. It touches no animator trigger, so the evade animation continues while the
	/// lateral target reverses. It also restarts the evade cooldown.
	/// </summary>
	public void UndoEvadeLeftOrRight()
	{
		Asserts.Assert(state == State.EvadingLeft || State.EvadingRight == state);
		lastEvadeTime = TimeManager.Instance.MasterSource.TotalTime;
		undoEvadeValid = false;

		int temp = targetLane;
		targetLane = prevTargetLane;
		prevTargetLane = temp;

		if (state == State.EvadingLeft)
		{
			state = State.EvadingRight;
			gameObject.SendMessage("OnEvadeRight");
		}
		else
		{
			state = State.EvadingLeft;
			gameObject.SendMessage("OnEvadeLeft");
		}
	}

	public void EvadeDown()
	{
		Asserts.Assert(CanEvadeDown());
		// EvadeDown only sets the state and trigger. ScaleCapsuleForCrouching shrinks the capsule,
		// and FixedUpdate returns to running when the animator does.
		state = State.EvadingDown;
		lastEvadeTime = TimeManager.Instance.MasterSource.TotalTime;
		lastEvadePhysTime[(int)Evade.Down] = Time.fixedTime;
		animator.SetTrigger(evadeDownTrigger);
		gameObject.SendMessage("OnEvadeDown");
	}

	public void Jump(bool useFlourish, bool notifyPuppy)
	{
		Asserts.Assert(CanJump());
		lastEvadePhysTime[(int)Evade.Up] = Time.fixedTime;
		// Vertical speed is zeroed before the impulses, so the jump height does not depend on how
		// fast the body was moving vertically. onGround is cleared now so the next GroundCheck
		// cannot land at once.
		onGround = false;
		jumpImpulseCounter = numJumpImpulses;
		var vel = rb.velocity;
		vel.y = 0.0f;
		rb.velocity = vel;
		animator.SetFloat(flourishWeightValue, useFlourish ? 1.0f : 0.0f);
		jumped = true;
		gameObject.SendMessage("OnJump");
		if (notifyPuppy && player.puppy != null && player.puppy.gameObject.activeInHierarchy)
		{
			player.puppy.gameObject.SendMessage("OnPlayerJump");
		}
		if (useFlourish)
		{
			gameObject.SendMessage("OnFlourishJump");
		}
		jumpStartTrackPos = trackData.TrackPosition;
		jumpHeight = 0f;
	}

	protected float jumpStartTrackPos = -1f;

	public void Jump()
	{
		Jump(false, true);
	}

	public void JumpOnMushroom()
	{
		// onGround is forced true so the CanJump assertion in Jump passes in mid-air, and the
		// extra-gravity state is cleared first.
		onGround = true;
		extraExtraG = false;
		extraGMult = 1.0f;
		extraGVel = 0.0f;
		animator.SetBool(onGroundFlag, onGround);
		Jump(true, false);
	}

	public void ResolveCollision(Vector3 n, Vector3 relativeVelocity)
	{
		float dot3 = Mathf.Abs(Vector3.Dot(n, Vector3.right));
		Debug.Log("ResolveCollision: dot3 = " + dot3);

		// Only contact normals mostly along world x react, which is within about 37 degrees of
		// that axis.
		if (dot3 >= 0.8f)
		{
			float nv = Vector3.Dot(n, relativeVelocity);
			Debug.Log("ResolveCollision: nv = " + nv);
			if (nv > 0.0f)
			{
				// The impulse is applied only when the relative velocity has a positive component
				// along the normal.
				rb.AddForce(n * nv * 1f, ForceMode.Impulse);
			}

			if (state == State.EvadingLeft || state == State.EvadingRight)
			{
				int currHash = animator.GetCurrentAnimatorStateInfo(0).nameHash;
				int nextHash = animator.GetNextAnimatorStateInfo(0).nameHash;

				// A side hit during a sideways evade sends the character back the other way. The
				// lane moves one step in the opposite direction, the state flips, and the undo is
				// disabled. The evade animation is played directly unless the character is
				// airborne, and any pending wait flags are dropped.
				if (state == State.EvadingLeft)
				{
					Asserts.Assert(targetLane < 2);
					prevTargetLane = targetLane;
					++targetLane;
					state = State.EvadingRight;
					if (currHash != airborneState && nextHash != airborneState)
					{
						waitForStateChange = false;
						waitForCrossFade = false;
						animator.Play(evadeRightState);
					}
				}
				else
				{
					Asserts.Assert(targetLane > 0);
					prevTargetLane = targetLane;
					--targetLane;
					state = State.EvadingLeft;
					if (currHash != airborneState && nextHash != airborneState)
					{
						waitForStateChange = false;
						waitForCrossFade = false;
						animator.Play(evadeLeftState);
					}
				}
				undoEvadeValid = false;
				Debug.Log("ResolveCollision: changing lane " + prevTargetLane + " -> " + targetLane);
			}
		}
	}

	public float GetInterpolationValue()
	{
		// This gives the position of the rendered transform between the last two rigidbody
		// positions, as a fraction. For example, moving from x 0 to 1 with the transform at 0.25
		// gives 0.25. InverseLerp returns 0 for an axis that did not move, so the maximum picks a
		// moving axis.
		Vector3 prevPos = rb.position;
		Vector3 currPos = transform.position;
		float x = Mathf.InverseLerp(prevRbPos.x, prevPos.x, currPos.x);
		float y = Mathf.InverseLerp(prevRbPos.y, prevPos.y, currPos.y);
		float z = Mathf.InverseLerp(prevRbPos.z, prevPos.z, currPos.z);
		return Mathf.Max(x, Mathf.Max(y, z));
	}

	public bool IsOnButterfly()
	{
		return onButterfly;
	}

	public bool IsOnRainbowBridge()
	{
		return rainbowBridge != null;
	}

	public bool IsWateringCanActive()
	{
		return springFlower != null;
	}

	public bool IsJumpingFromWateringCan()
	{
		return springFlower != null && springFlowerJumped;
	}

	public Vector3 GetRainbowBridgeTangent()
	{
		// This may only be called while a rainbow bridge is active.
		return rainbowBridge.GetTangentAtSpace(bridgeSpace);
	}

	public float GetJumpLeg()
	{
		return jumpLeg;
	}

	public float GetBridgeSpace()
	{
		return bridgeSpace;
	}

	void StartGame(StrawberryGame.StartGameFlags flags)
	{
		showStartScene = (flags & StrawberryGame.StartGameFlags.ShowStartScene) == StrawberryGame.StartGameFlags.ShowStartScene;
	}

	void StartRunning()
	{
		// During a start scene, isRunning stays false, so FixedUpdate skips its logic and Update
		// drives the scene until OnEndStartScene sets isRunning to true.
		isRunning = !showStartScene;
		state = showStartScene ? State.StartScene : State.RunningStraight;
		rb.velocity = Vector3.zero;
		if (showStartScene)
		{
			startSceneTimer = TimeManager.Instance.MasterSource.TotalTime;
			startSceneTriggerSent = false;
		}
		prevTargetLane = targetLane = 1;
		onButterfly = false;
		onButterflyEnding = false;
		onButterflyEnabledInputs = false;
		jumped = false;
		extraExtraG = false;
		extraGMult = 1.0f;
		extraGVel = 0.0f;
		// GroundCheck runs before the animator is reset, so ground data and the OnGround state are
		// fresh for the first frame.
		GroundCheck();
		prevTrasversal = 0.0f;
		animator.ResetTrigger(obstacleHitTrigger);
		animator.ResetTrigger(evadeLeftTrigger);
		animator.ResetTrigger(evadeRightTrigger);
		animator.ResetTrigger(evadeDownTrigger);
		animator.ResetTrigger(jumpOnButterflyTrigger);
		animator.ResetTrigger(jumpOffButterflyTrigger);
		animator.ResetTrigger(startRunningTrigger);
		if (showStartScene)
		{
			// Update(0) is repeated until layer 0 reports the requested state, so the following
			// trigger or timer starts from a known state.
			animator.Play("StartScene1", 0, 0.0f);
			animator.Update(0);
			while (!animator.GetCurrentAnimatorStateInfo(0).IsName("StartScene1"))
			{
				animator.Update(0);
			}
		}
		else
		{
			animator.Play("Idle", 0, 0.0f);
			animator.Update(0);
			while (!animator.GetCurrentAnimatorStateInfo(0).IsName("Idle"))
			{
				animator.Update(0);
			}
			animator.SetTrigger(startRunningTrigger);
		}
	}

	void EndRunning()
	{
		state = State.Idle;
		rb.velocity = Vector3.zero;
		// The body is stopped and gravity turned off, and FixedUpdate does nothing until running
		// starts again.
		rb.useGravity = false;
		isRunning = false;
	}

	void QuitGame(StrawberryGame.QuitGameFlags flags)
	{
		// Any active bridge or watering-can mode is closed before resetting, so the helper objects
		// get their end messages.
		if (rainbowBridge != null)
		{
			rainbowBridge.gameObject.SendMessage("OnRainbowBridgeEnd");
			rainbowBridge = null;
		}
		if (springFlower != null)
		{
			gameObject.SendMessage("OnWateringCanEnd");
			springFlower.Remove();
			springFlower = null;
		}

		showStartScene = false;
		startSceneTimer = -1f;
		startSceneTriggerSent = false;
		jumped = false;
		rb.useGravity = false;
		state = State.Idle;
		rb.velocity = Vector3.zero;
		animator.ResetTrigger(obstacleHitTrigger);
		animator.ResetTrigger(evadeLeftTrigger);
		animator.ResetTrigger(evadeRightTrigger);
		animator.ResetTrigger(evadeDownTrigger);
		animator.ResetTrigger(jumpOnButterflyTrigger);
		animator.ResetTrigger(jumpOffButterflyTrigger);
		animator.ResetTrigger(startRunningTrigger);
		animator.Play("Idle", 0, 0.0f);
		// Slow motion is cleared and the master time rate restored, since the bridge and butterfly
		// modes queue slow motion.
		TimeManager.Instance.MasterSource.StopSloMo();
		TimeManager.Instance.MasterSource.TimeMultiplier = 1.0f;
	}

	void OnEndStartScene()
	{
		showStartScene = false;
		startSceneTimer = -1f;
		startSceneTriggerSent = false;
		state = State.RunningStraight;
		isRunning = true;

		StrawberryGame.Instance.playerCamera.FinishStartScene();
	}

	void OnObstacleHit(Vector3 hitPoint)
	{
		state = State.ObstacleHit;
		var vel = rb.velocity;
		// Only the world x and z velocity is removed, so the body can still fall. FixedUpdate
		// keeps doing this each step while in ObstacleHit.
		vel.x = vel.z = 0f;
		rb.velocity = vel;
		animator.SetTrigger(obstacleHitTrigger);
		if (player.puppy != null && player.puppy.gameObject.activeInHierarchy)
		{
			player.puppy.gameObject.SendMessage("OnPlayerObstacleHit");
		}
	}

	void OnRainbowBridgeStart(StrawberryRainbowBridge bridge)
	{
		rainbowBridge = bridge;
		bridgeSpace = 0f;

		Vector3 pos = rb.position;
		// The character is placed at height 0 to start the bridge, and from then on FixedUpdate
		// moves it along the bridge curve.
		pos.y = 0f;
		rb.position = pos;
		rb.velocity = Vector3.zero;
		rb.useGravity = false;

		animator.ResetTrigger(obstacleHitTrigger);
		animator.ResetTrigger(evadeLeftTrigger);
		animator.ResetTrigger(evadeRightTrigger);
		animator.ResetTrigger(evadeDownTrigger);
		animator.ResetTrigger(jumpOnButterflyTrigger);
		animator.ResetTrigger(jumpOffButterflyTrigger);
		animator.SetBool(onGroundFlag, true);
		animator.Play(runningState);

		// Slow motion is scaled inversely by the half speed factor. For example, a factor of 1.4
		// gives 0.5. It is then queued again and finally eased to 0.9.
		float slomo = 0.7f / player.GetHalfSpeedFactor();
		TimeManager.Instance.MasterSource.PlaySloMo(slomo, 0.1f);
		TimeManager.Instance.MasterSource.QueueSloMo(slomo, 0.25f);
		TimeManager.Instance.MasterSource.QueueSloMo(0.9f, 0.35f);
	}

	void OnRainbowBridgeEnd()
	{
		TimeManager.Instance.MasterSource.PlaySloMo(1.0f, 0.2f);
		rb.useGravity = true;
		// Gravity returns and the body leaves the bridge at the normal track speed along the token
		// tangent.
		rb.velocity = trackData.TokenTangent * linearVelocity * player.GetSpeedFactor();
	}

	void OnButterflyStart()
	{
		state = State.OnButterfly;
		onButterfly = true;
		onButterflyEnding = false;
	}

	void OnJumpsOnButterfly()
	{
		// Fully prepare to jumpOnButterfly
		onButterflyEnabledInputs = false;
		Vector3 pos = rb.position;
		pos.y = 0f;
		rb.position = pos;
		animator.CrossFade(butterflyStartState, 0.1f);

		float slomo = 0.9f / player.GetHalfSpeedFactor();
		TimeManager.Instance.MasterSource.PlaySloMo(slomo, 0.15f);
		TimeManager.Instance.MasterSource.QueueSloMo(slomo, 0.45f);
		TimeManager.Instance.MasterSource.QueueSloMo(1f, 0.5f);
	}

	void OnButterflyEnd()
	{
		animator.SetTrigger(jumpOffButterflyTrigger);
	}

	void OnSlidePlantJump(Vector3 jumpPosition)
	{
		// The body is teleported to the given point and marked grounded, so the flourish jump
		// passes its CanJump assertion.
		rb.position = jumpPosition;
		onGround = true;
		Jump(true, true);
	}

	void OnWateringCanStart(StrawberrySpringFlower spring)
	{
		springFlower = spring;
		springFlowerLocalPos = rb.position - spring.head.position;
		springFlowerJumped = false;
		// Only vertical movement is left free while riding the flower head. The jump or end
		// handlers restore rotation-only freezing.
		rb.constraints = RigidbodyConstraints.FreezeRotation | RigidbodyConstraints.FreezePositionX | RigidbodyConstraints.FreezePositionZ;
	}

	void OnWateringCanJump()
	{
		rb.constraints = RigidbodyConstraints.FreezeRotation;
		onGround = true;
		animator.SetBool(onGroundFlag, onGround);
		Jump(true, false);
		springFlowerJumped = true;
	}

	void OnWateringCanEnd()
	{
		rb.constraints = RigidbodyConstraints.FreezeRotation;
	}

	//---------------------------------------------------------------------------
	// MonoBehaviour
	//---------------------------------------------------------------------------
	void Awake()
	{
		rb = GetComponent<Rigidbody>();
		capsule = gameObject.GetComponent<CapsuleCollider>();
		trackData = gameObject.GetComponent<TrackData>();
		player = gameObject.GetComponent<StrawberryPlayer>();
		totalDeltaPos = Vector3.zero;
		totalDeltaRot = Quaternion.identity;
		// This is the standing capsule height, used as the target when ScaleCapsuleForCrouching
		// restores the capsule.
		originalHeight = capsule.height;
	}

	void Update()
	{
		// The start scene is polled here because FixedUpdate does nothing while isRunning is
		// false.
		UpdateStartScene();

		// Update local ground position
		localGroundPos = Quaternion.Inverse(rb.rotation) * (groundPosition - rb.position);
		Vector3 newGroundGoalPos = transform.TransformPoint(localGroundPos);
		// This mirrors the correction in GroundCheck but keeps only the vertical part of the gap,
		// so the per-frame value follows the rendered transform's height.
		localGroundPos += transform.InverseTransformDirection(Vector3.Project(groundPosition - newGroundGoalPos, Vector3.up));
	}
	
	void LateUpdate()
	{
		if (null == animator)
		{
			return;
		}
		// Accumulate these deltas
		totalDeltaPos += animator.deltaPosition;
		totalDeltaRot *= animator.deltaRotation;
	}

	void FixedUpdate()
	{
		// Skipping a zero step avoids an infinite oodt in ApplyForces.
		if (Time.fixedDeltaTime < float.Epsilon)
		{
			return;
		}
		// This is recorded before the running check, so GetInterpolationValue has a fresh start
		// point even when the rest is skipped.
		prevRbPos = rb.position;

		if (!isRunning || !trackData.IsOnTrack || !trackData.IsOnToken)
		{
			return;
		}

		ScaleCapsuleForCrouching();
		GroundCheck();
		UpdateAnimator();

		// Rainbow bridge logic!
		if (rainbowBridge != null)
		{
			Vector3 bridgeTan = GetRainbowBridgeTangent();
			// Forward distance is converted into curve space using the tangent's z component. For
			// example, a speed of 10, dt 0.02 and tan.z 0.5 gives 0.4. The position is kept at
			// least 0.03 above the ground hit.
			float deltaSpace = player.GetSpeed() * Time.fixedDeltaTime / bridgeTan.z;
			bridgeSpace += deltaSpace;

			Vector3 pos = rainbowBridge.GetPositionAtSpace(bridgeSpace);
			pos.y = Mathf.Max(pos.y, groundPosition.y + 0.03f);
			rb.MovePosition(pos);

			// At the end of the bridge, the three listeners are notified and the normal state
			// logic below runs in the same step. Otherwise, the bridge fully controls this step.
			if (bridgeSpace >= rainbowBridge.GetLength())
			{
				gameObject.SendMessage("OnRainbowBridgeEnd");
				StrawberryGame.Instance.playerCamera.gameObject.SendMessage("OnRainbowBridgeEnd");
				rainbowBridge.gameObject.SendMessage("OnRainbowBridgeEnd");
				rainbowBridge = null;
			}
			else
			{
				return;
			}
		}

		if (springFlower != null && !springFlowerJumped)
		{
			// Follow the flower head
			rb.position = springFlower.head.position + springFlowerLocalPos;
			return;
		}

		switch (state)
		{
			case State.Idle:
				break;
			case State.StartScene:
				// Disable speed and remove column forces
				rb.velocity = Vector3.zero;
				break;
			case State.RunningStraight:
				// Compute target trasversal in the current frame
				ApplyForces(laneTrasversals[targetLane], true);
				break;
			case State.ObstacleHit:
				// Disable speed and remove column forces
				var hitVel = rb.velocity;
				hitVel.x = hitVel.z = 0f;
				rb.velocity = hitVel;
				break;
			case State.EvadingLeft:
			case State.EvadingRight:
				var currState = animator.GetCurrentAnimatorStateInfo(0);
				var nextState = animator.GetNextAnimatorStateInfo(0);
				// Lateral steering waits until the animator has entered the evade state or
				// finished the crossfade started in EvadeLeft or EvadeRight.
				if (!waitForStateChange && !waitForCrossFade)
				{
					if ((currState.nameHash == evadeLeftState || currState.nameHash == evadeRightState) &&
						nextState.nameHash != runningState ||
						nextState.nameHash == evadeLeftState || nextState.nameHash == evadeRightState)
					{
					#region UseMetas
						// Retrieve lateral movement based on meta animations
						float latMovement = animator.GetFloat(lateralMovementValue);
						// The LateralMovement curve value is divided by the blending clip's weight
						// to undo the blend. For example, 0.3 at a weight of 0.5 gives 0.6. A zero
						// weight gives 0.
						if (nextState.nameHash == evadeLeftState || nextState.nameHash == evadeRightState)
						{
							float nextWeight = animator.GetNextAnimationClipState(0)[0].weight;
							if (nextWeight > 0f)
							{
								latMovement /= nextWeight;
							}
							else
							{
								latMovement = 0f;
							}
						}
						else
						{
							float currWeight = animator.GetCurrentAnimationClipState(0)[0].weight;
							if (currWeight > 0f)
							{
								latMovement /= currWeight;
							}
							else
							{
								latMovement = 0f;
							}
						}
						prevLatMovement = Mathf.Max(prevLatMovement, Mathf.Clamp01(latMovement));

						// Check trasversal distance and cancel evade backwards if needed
						if (undoEvadeValid && 
							Mathf.Abs(laneTrasversals[targetLane] - prevTrasversal) < 0.3f)
						{
							undoEvadeValid = false;
						}

						// Compute target trasversal in the current frame
						float targetTrasversal = Mathf.Lerp(laneTrasversals[prevTargetLane], laneTrasversals[targetLane], prevLatMovement);
						ApplyForces(targetTrasversal, false);
					#endregion
					}
					else
					{
						if (currState.nameHash == airborneState || nextState.nameHash == airborneState|| onButterfly)
						{
						#region NoMetas_FixedTime
							float evadePhysTime = lastEvadePhysTime[state == State.EvadingLeft ? (int)Evade.Left : (int)Evade.Right];
							// Without curve data, progress is time-based: 8 × speed factor per
							// second, which is 0.125 s at a factor of 1. Snapping is enabled once
							// progress reaches 1.
							float lerpFactor = (Time.fixedTime - evadePhysTime) * 8f * player.GetSpeedFactor();
							float targetTrasversal = Mathf.Lerp(laneTrasversals[prevTargetLane], laneTrasversals[targetLane], Mathf.Clamp01(lerpFactor));
							ApplyForces(targetTrasversal, lerpFactor >= 1f);

							// Check if reached target and change to normal mode
							if (lerpFactor >= 1f && 
								Mathf.Abs(targetTrasversal - prevTrasversal) < trasversalEpsilon)
							{
								state = onButterfly ? State.OnButterfly : State.RunningStraight;
							}
						#endregion
						}
						else
						{
						#region NoMetas_FixedTime_Else
							// This fallback steers straight to the target lane and ends the evade
							// within trasversalEpsilon.
							ApplyForces(laneTrasversals[targetLane], true);

							if (Mathf.Abs(laneTrasversals[targetLane] - prevTrasversal) < trasversalEpsilon)
							{
								state = onButterfly ? State.OnButterfly : State.RunningStraight;
							}
						#endregion
						}
					}
				}
				else if (waitForStateChange)
				{
					// The step count is logged once the animator reaches an evade state matching
					// the direction, or any evade as the next state.
					if (nextState.nameHash == evadeLeftState || nextState.nameHash == evadeRightState ||
					    currState.nameHash == evadeLeftState && state == State.EvadingLeft ||
					    currState.nameHash == evadeRightState && state == State.EvadingRight)
					{
						Debug.Log("!!! Steps latency: " + waitForStateChangeFC);
						waitForStateChange = false;
					}
					else
					{
						++waitForStateChangeFC;
					}
				}
				else if (waitForCrossFade)
				{
					if ((currState.nameHash == evadeLeftState || currState.nameHash == evadeRightState) &&
						nextState.nameHash == 0)
					{
						Debug.Log("!!! Steps latency: " + waitForCrossFadeFC);
						waitForCrossFade = false;
					}
					else
					{
						++waitForCrossFadeFC;
					}
				}
				break;
			case State.EvadingDown:
				ApplyForces(laneTrasversals[targetLane], true);

				var stateInfo = animator.GetCurrentAnimatorStateInfo(0);
				var stateInfoNext = animator.GetNextAnimatorStateInfo(0);
				// The crouch ends when the animator is transitioning to running, or is settled in
				// it. ScaleCapsuleForCrouching then starts restoring the capsule.
				if (stateInfoNext.nameHash == runningState ||
					(stateInfo.nameHash == runningState && stateInfoNext.nameHash == 0))
				{
					state = State.RunningStraight;
				}
				break;
			case State.OnButterfly:
				ApplyForces(laneTrasversals[targetLane], true);

				var stateInfoCurrent = animator.GetCurrentAnimatorStateInfo(0);
				// Lane inputs are turned on once the butterfly loop plays and off when the end
				// clip starts. The rider returns to normal running once running plays again after
				// the end.
				if (!onButterflyEnabledInputs && stateInfoCurrent.nameHash == butterflyLoopState)
				{
					onButterflyEnabledInputs = true;
					player.EnableLeftRightInputs();
				}

				if (!onButterflyEnding && stateInfoCurrent.nameHash == butterflyEndState)
				{
					onButterflyEnding = true;
					player.DisableLeftRightInputs();
				}

				if (onButterflyEnding && stateInfoCurrent.nameHash == runningState)
				{
					state = State.RunningStraight;
					onButterfly = false;
					player.EnableLeftRightInputs();
				}
				break;
		}
	}
}
