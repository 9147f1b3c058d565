/*
 * Drives a chase camera that follows the player along the track. It sits at a source offset and
 * looks at a target offset, both turned by a damped rotation around a smoothed pivot. Each
 * rendered frame, OnPreRender calls UpdateTransform, which lowers the view while the player evades
 * down or is down, and adds a fading random shake. Gameplay handlers switch between offset pairs
 * through InterpolateTo, and GetSourceAndTarget blends toward the new pair, committing it when the
 * blend ends. StartRunning resets pivot, rotation, velocity and offsets for a new run and may
 * begin the start-scene move.
 */
using UnityEngine;
using DALTETEC.Core;
using DALTETEC.Cloud;
using DALTETEC.Math;

[AddComponentMenu("TorroVex/StrawberryCamera")]
public class StrawberryCamera : MonoBehaviour {

	/// <summary>
	/// Camera position relative to the pivot in the rotation frame; Start copies it as the default,
	/// and GetSourceAndTarget overwrites it when a blend finishes.
	/// </summary>
	public Vector3 sourceOffset = new Vector3(0f, 2.5f, -4.0f);
	public Vector3 targetOffset = new Vector3(0f, 2.0f, 0.25f);

	public Vector3 butterflySourceOffset = new Vector3(0f, 7f, -10.0f);
	public Vector3 butterflyTargetOffset = new Vector3(0f, 0f, 6.0f);

	public Vector3 rainbowBridgeSourceOffset = new Vector3(0f, 2f, -4.0f);
	public Vector3 rainbowBridgeTargetOffset = new Vector3(0f, 1f, 4f);

	public Vector3 wateringCanSourceOffset = new Vector3 (0f, 2f, -4f);
	public Vector3 wateringCanTargetOffset = new Vector3 (0f, 1f, 4f);

	public Vector3 startSceneSourceOffset = new Vector3(-2f, 2f, -4.5f);
	public Vector3 startSceneTargetOffset = new Vector3(2f, 0f, 6f);
	/// <summary>
	/// Second start-scene pair, which StartRunning blends toward over 1.5 seconds after opening at
	/// the first pair.
	/// </summary>
	public Vector3 startSceneSourceOffset2 = new Vector3(-2f, 2f, -4.5f);
	public Vector3 startSceneTargetOffset2 = new Vector3(2f, 0f, 6f);

	/// <summary>
	/// Both limits are in degrees, scaled by the player's speed factor, and converted to radians in
	/// UpdateTransform: maxVelocity caps angular speed per second, and maxAcceleration caps its
	/// change per second.
	/// </summary>
	public float maxAcceleration = 10.0f;
	public float maxVelocity = 30.0f;

	public float pitchMult = 0.1f;
	/// <summary>
	/// Height the camera sinks, through SmoothDamp, while the player evades down or is down.
	/// </summary>
	public float evadeDownOffset = 1.5f;

	public StrawberryPlayer player;

	protected Vector3 prevSource;
	protected Vector3 prevTarget;
	/// <summary>
	/// Damped camera rotation, integrated each step from the angular velocity w rather than set
	/// directly.
	/// </summary>
	protected Quaternion prevRotation;
	/// <summary>
	/// Pivot smoothed in the coordinates of the player's camera frame, so smoothing follows the
	/// frame as it moves.
	/// </summary>
	protected Vector3 prevLocalPivot;
	/// <summary>
	/// Angular velocity in radians per second about world axes.
	/// </summary>
	protected Vector3 w;
	protected float heightOffset = 0f;
	protected float heightVel = 0f;
	protected float noiseStrength = 0f;
	protected float noiseStrengthVel = 0f;
	protected float noiseTarget = 0f;
	protected Vector3 noise = Vector3.zero;
	/// <summary>
	/// A value of -1 marks that no shake has started; EndNoise tests for it.
	/// </summary>
	protected float noiseEndTime = -1f;

	/// <summary>
	/// Blend state: t0 and t1 are master-clock times, r0 and r1 turn the old source-to-target
	/// vector v0 toward the new one, and m0 and m1 scale its length.
	/// </summary>
	protected bool interpolating = false;
	protected float t0 = 0.0f;
	protected float t1 = 0.0f;
	protected Quaternion r0, r1;
	protected float m0, m1;
	protected Vector3 v0;
	protected Vector3 defaultSourceOffset;
	protected Vector3 interpSource;
	protected Vector3 defaultTargetOffset;
	protected Vector3 interpTarget;
	protected Vector3 lastSourceOffset;
	protected Vector3 sourceOffsetAtInterpBegin;
	protected Vector3 lastTargetOffset;

	/// <summary>
	/// FOV authored on the camera, treated as the value for a 2:3 frame.
	/// </summary>
	protected float baseFov;
	protected CameraDustEffect dustFx;

	/// <summary>
	/// Passed by reference to the player's GetCameraFrame, which updates them; GetCameraPivot reads
	/// currTrasv.
	/// </summary>
	protected float currTrasv = 0f;
	protected float trasvVel = 0f;

	protected StrawberryCharacter character;
	protected bool showStartScene = false;

	protected void UpdateFieldOfView() {
		float aspect = (float)this.camera.pixelWidth / this.camera.pixelHeight;
		// Keeps the horizontal view of a 2:3 frame: a wider aspect narrows the vertical FOV, whose
		// half-angle tangent is tan(fov/2)·(2/3)/aspect.
		if (Mathf.Abs(aspect - (2f/3f)) > 0.001f) {
			// Example: baseFov 60 at aspect 1 gives tan(30°)·0.667 = 0.385, atan 21.05°, so the
			// FOV becomes about 42.1°.
			float ft = Mathf.Tan(baseFov * 0.5f * Mathf.Deg2Rad) * (2f/3f) / aspect;
			this.camera.fieldOfView = 2f * Mathf.Atan(ft) * Mathf.Rad2Deg;
		}
	}
	/// <summary>
	/// Starts a blend from the offsets now in use to a new pair. It lerps the source, and rotates
	/// and rescales the source-to-target vector from its old direction and length to the new ones.
	/// Example: default vector (0,-0.5,4.25) has length 4.28; the butterfly vector (0,-7,16) has
	/// length 17.46, so m1 ≈ 4.08.
	/// </summary>
	protected void InterpolateTo(Vector3 newSource, Vector3 newTarget, float duration) {
		interpolating = true;
		interpSource = newSource;
		interpTarget = newTarget;
		t0 = TimeManager.Instance.MasterSource.TotalTime;
		t1 = t0 + duration;
		// Uses the offsets GetSourceAndTarget returned last frame, so a blend started during
		// another blend continues from the current point.
		sourceOffsetAtInterpBegin = lastSourceOffset;
		v0 = lastTargetOffset - lastSourceOffset;
		Vector3 v1 = newTarget - newSource;
		r0 = Quaternion.identity;
		r1 = Quaternion.FromToRotation(v0, v1);
		m0 = 1.0f;
		m1 = v1.magnitude / v0.magnitude;
	}
	protected void GetSourceAndTarget(out Vector3 source, out Vector3 target) {
		if (interpolating) {
			float t = TimeManager.Instance.MasterSource.TotalTime;
			float s = (t - t0) / (t1 - t0);
			// Reaching the end commits the new pair as the fixed offsets and stops the blend; this
			// frame still uses the clamped s = 1 result.
			if (s >= 1f) {
				sourceOffset = interpSource;
				targetOffset = interpTarget;
				interpolating = false;
			}
			s = Mathf.Clamp01(s);
			Quaternion r = Quaternion.Slerp(r0, r1, s);
			float m = m0 + (m1 - m0) * s;
			source = Vector3.Lerp(sourceOffsetAtInterpBegin, interpSource, s);
			// At s = 1, r·v0 points along v1 and m = |v1|/|v0|, so the target lands exactly on
			// interpTarget.
			target = source + r * v0 * m;
		} else {
			source = sourceOffset;
			target = targetOffset;
		}
	}
	/// <summary>
	/// Advances the camera by dt seconds. It smooths the pivot, turns the damped rotation toward
	/// the track direction under speed and acceleration caps, and places source and target from the
	/// current offsets. Then it applies the height drop and the shake.
	/// </summary>
	protected void UpdateTransform(float dt) {

		// Skips when there is no player or when dt is zero, which also keeps the divisions by dt
		// below finite.
		if (null == this.player || dt < float.Epsilon)
			return;

		// Get current local to global and global to local matrices
		Matrix4x4 currLocalToGlobal = player.GetCameraFrame(ref currTrasv, ref trasvVel, dt);
		Vector3 pivot = player.GetCameraPivot(currTrasv);
		
		// Transform the pivots into local coordinates
		Vector3 currLocalPivot = currLocalToGlobal.GetFastInverse().MultiplyPoint3x4(pivot);
		
		// Interpolate local pivot to damp movement
		float smootherAmt = 1;
		
		// A larger factor catches up faster: at dt 0.02, factor 6 and speed factor 1, the pivot
		// closes 0.12 of the gap per frame.
		if(character.IsOnRainbowBridge())
			smootherAmt = 6f;
		else if(character.IsOnButterfly())
			smootherAmt = 6f;
		else if(character.IsWateringCanActive())
			smootherAmt = 3f;
		
		// Vector3.Lerp clamps the weight to 1, so a long step snaps straight to the current pivot.
		prevLocalPivot = Vector3.Lerp(prevLocalPivot, currLocalPivot, dt * smootherAmt * player.GetSpeedFactor());
		
		// Transform the pivots into global coordinates
		pivot = currLocalToGlobal.MultiplyPoint3x4(prevLocalPivot);
		
		// Get camera rotation
		Vector3 tangent = player.gameObject.GetComponent<TrackData>().TokenTangent;
		if (tangent.sqrMagnitude < DALTETECMath.SqrEpsilon) {					// Fallback to player forward
			tangent = player.transform.forward;
		}
		Vector3 tangentFlat = new Vector3(tangent.x, 0f, tangent.z);
		tangent.Normalize();
		tangentFlat.Normalize();

		// Scaling quaternion which represents fraction between angle in XZ plane and total angle 
		// Want camera to tilt less extreme in vertical direction than horizontal
		Quaternion scaleR = Quaternion.FromToRotation(tangentFlat, tangent);
		// pitchMult scales only w and the quaternion is left unnormalized, so rotating the flat
		// direction by it tilts the tangent by about pitchMult of the track's pitch.
		if (Quaternion.Dot(scaleR, scaleR) > float.Epsilon) {
			scaleR.w = scaleR.w * pitchMult;
			tangent = scaleR * tangentFlat;
		}

		Quaternion lookR = Quaternion.LookRotation(tangent, Vector3.up);
		// velR is the rotation still needed to get from the current damped rotation to the desired
		// one.
		Quaternion velR = lookR * Quaternion.Inverse(prevRotation);
		float velAngle;
		Vector3 velAxis;
		velR.ToAngleAxis(out velAngle, out velAxis);
		
		// Needed velocity change: the angle left, covered in one step but capped at maxVelocity,
		// about the remaining axis, in radians per second, minus the current w.
		Vector3 w1 = (velAxis * Mathf.Min(maxVelocity * player.GetSpeedFactor(), velAngle / dt) * Mathf.Deg2Rad - w);
		
		// Per axis, when the change opposes the current spin, that spin component is dropped at
		// once: with w.x = 2 and a desired -1, w1.x goes from -3 to -1 and w.x becomes 0.
		if (w1.x * w.x < 0f) {
			w1.x += w.x;
			w.x = 0f;
		}
		if (w1.y * w.y < 0f) {
			w1.y += w.y;
			w.y = 0f;
		}
		if (w1.z * w.z < 0f) {
			w1.z += w.z;
			w.z = 0f;
		}
		
		w1 /= dt;
		
		float wMag = w1.NormalizeRetMag(ref w1);
		// The acceleration is capped, e.g. maxAcceleration 10 gives 0.1745 rad/s², so w moves at
		// most 0.1745·dt per step toward the needed velocity.
		float a = Mathf.Min(maxAcceleration * player.GetSpeedFactor() * Mathf.Deg2Rad, wMag);
		Vector3 aVec = w1 * a * dt;

		w += aVec;
		
		// Follows the first-order quaternion update q += ½·dt·(0,w)·q, then renormalizes so the
		// rotation stays unit length.
		Quaternion newRot = new Quaternion(w.x, w.y, w.z, 0f) * prevRotation;
		newRot.ScaleBy(0.5f * dt, ref newRot);
		prevRotation.Add(newRot, ref prevRotation);
		prevRotation.Normalize(ref prevRotation);
		
		// Reads through GetSourceAndTarget so any running blend applies, and stores the result for
		// the next InterpolateTo to start from.
		GetSourceAndTarget(out lastSourceOffset, out lastTargetOffset);
		
		prevSource = pivot + prevRotation * lastSourceOffset;
		prevTarget = pivot + prevRotation * lastTargetOffset; 


		// height offset
		if (player.IsEvadingDown() || player.IsDown()) { // when evading or sliding
			// Being down uses 0.4 s smoothing and evading uses 0.2 s, both capped at 8 units per
			// second.
			heightOffset = Mathf.SmoothDamp (heightOffset, evadeDownOffset, ref heightVel, 
			                                 player.IsDown() ? 0.4f : 0.2f, 8f, dt);
		}
		else {
			heightOffset = Mathf.SmoothDamp (heightOffset, 0f, ref heightVel, 
			                                 0.2f, 8f, dt);
		}
		
		// Both points drop by the same amount, so the look direction is unchanged.
		prevSource.y -= heightOffset;
		prevTarget.y -= heightOffset;

		// noise
		float time = TimeManager.Instance.MasterSource.TotalTime;
		// During a shake the strength rises quickly toward its target; afterwards it fades more
		// slowly toward zero.
		if (time <= noiseEndTime) {
			noiseStrength = Mathf.SmoothDamp (noiseStrength, noiseTarget, ref noiseStrengthVel,
			                                  0.15f, 6f, dt);
		}
		else {
			noiseStrength = Mathf.SmoothDamp (noiseStrength, 0f, ref noiseStrengthVel,
			                                  0.3f, 3f, dt);
		}
		if (noiseStrength > 0f) {	// noise
			Vector3 ntarget = Random.onUnitSphere;
			// Each frame noise moves 8·dt of the way toward a random unit direction (0.16 at dt
			// 0.02); while 8·dt stays below 1, it stays within the unit sphere.
			noise += 8f * dt * (ntarget - noise);
		}
		else {						// zero noise
			noise = Vector3.zero;
		}
		
		// Synchronize transform
		this.transform.position = prevSource + noise * noiseStrength;
		this.transform.LookAt (prevTarget, Vector3.up);
	}

	public void StartNoise(float strength, float duration) {
		// Overlapping shakes keep the strongest target, and the latest call sets the end time; a
		// shake after the last one ended takes its own strength.
		float time = TimeManager.Instance.MasterSource.TotalTime;
		noiseTarget = (time <= noiseEndTime) ? Mathf.Max (noiseTarget, strength) : strength;
		noiseEndTime = time + duration;
	}

	/// <summary>
	/// Moving the end time to now makes the shake fade from the next update; the check leaves the
	/// -1 "never started" value alone.
	/// </summary>
	public void EndNoise() {
		if (noiseEndTime > 0f) {
			noiseEndTime = TimeManager.Instance.MasterSource.TotalTime;
		}
	}

	/// <summary>
	/// Blends back to the default offsets over one second.
	/// </summary>
	public void FinishStartScene() {
		InterpolateTo(defaultSourceOffset, defaultTargetOffset, 1f);
	}

	private void StartGame(StrawberryGame.StartGameFlags flags) {
		showStartScene = ((flags & StrawberryGame.StartGameFlags.ShowStartScene) == StrawberryGame.StartGameFlags.ShowStartScene);
	}

	/// <summary>
	/// Snaps the camera for a new run: the pivot is unsmoothed, the rotation is set straight from
	/// the frame's Z axis, and angular velocity, height drop and shake are cleared.
	/// </summary>
	private void StartRunning() {

		Matrix4x4 currLocalToGlobal = player.GetCameraFrame(ref currTrasv, ref trasvVel);
		Vector3 pivot = player.GetCameraPivot(currTrasv);
		Vector3 currLocalPivot = currLocalToGlobal.GetFastInverse().MultiplyPoint3x4(pivot);
		this.prevLocalPivot = currLocalPivot;
		pivot = currLocalToGlobal.MultiplyPoint3x4(prevLocalPivot);

		Quaternion lookR = Quaternion.LookRotation(currLocalToGlobal.GetZAxis(), Vector3.up);

		this.sourceOffset = this.lastSourceOffset = showStartScene ? startSceneSourceOffset : defaultSourceOffset;
		this.targetOffset = this.lastTargetOffset = showStartScene ? startSceneTargetOffset : defaultTargetOffset;
		// Without an active puppy, the start-scene offsets are centred by zeroing their x.
		if (showStartScene && !player.puppy.gameObject.activeInHierarchy) {
			this.sourceOffset.x = this.targetOffset.x = 0f;
			this.lastSourceOffset.x = this.lastTargetOffset.x = 0f;
		}

		this.prevSource = pivot + lookR * sourceOffset;
		this.prevTarget = pivot + lookR * targetOffset;
		this.heightOffset = 0f;
		this.prevRotation = lookR;
		this.noiseStrength = 0f;
		this.w.Set(0f, 0f, 0f);

		// Synchronize transform
		this.transform.position = prevSource + noise * noiseStrength;
		this.transform.LookAt(prevTarget, Vector3.up);

		// PlayDust runs while the transform sits at the default gameplay view; the start pose set
		// above is then restored.
		dustFx = this.gameObject.GetComponent<CameraDustEffect>();
		if (dustFx != null) {
			Vector3 origPos = this.transform.position;
			Quaternion origRot = this.transform.rotation;
			transform.position = pivot + (lookR * defaultSourceOffset);
			transform.LookAt(pivot + (lookR * defaultTargetOffset), Vector3.up);
			dustFx.PlayDust(StrawberryTrack.Instance.GetRootBranchData().currentEnvData.dustType);
			transform.position = origPos;
			transform.rotation = origRot;
		}

		if (showStartScene) {
			Vector3 startSourceOffset = this.startSceneSourceOffset2;
			Vector3 startTargetOffset = this.startSceneTargetOffset2;
			if (!player.puppy.gameObject.activeInHierarchy) {
				startSourceOffset.x = startTargetOffset.x = 0f;
			}
			InterpolateTo(startSourceOffset, startTargetOffset, 1.5f);
		}
		else {
			// Clears any blend left from an earlier run, so the fixed offsets set above take
			// effect.
			interpolating = false;
		}
	}

	private void EndRunning() {
		if (dustFx != null)
			dustFx.StopAnyDust();
	}

	private void OnButterflyStart() {
		// Blend time shrinks with speed: a speed factor of 2 gives 0.8 seconds.
		InterpolateTo(butterflySourceOffset, butterflyTargetOffset, 1.6f / player.GetSpeedFactor());
	}

	private void OnButterflyEnd() {
		InterpolateTo(defaultSourceOffset, defaultTargetOffset, 1.6f / player.GetSpeedFactor());
	}

	private void OnRainbowBridgeStart() {
		InterpolateTo(rainbowBridgeSourceOffset, rainbowBridgeTargetOffset, 1.6f / player.GetSpeedFactor());
	}
	
	private void OnRainbowBridgeEnd() {
		InterpolateTo(defaultSourceOffset, defaultTargetOffset, 1.6f / player.GetSpeedFactor());
	}

	private void OnSlidePlantStart() {

	}

	private void OnSlidePlantJump() {

	}

	private void OnSlidePlantEnd() {
		
	}

	private void OnWateringCanStart() {
		InterpolateTo(wateringCanSourceOffset, wateringCanTargetOffset, 1.6f / player.GetSpeedFactor());
	}
	private void OnWateringCanEnd() {
		InterpolateTo(defaultSourceOffset, defaultTargetOffset, 1.6f / player.GetSpeedFactor());
	}

	// Use this for initialization
	void Awake() {
		// The viewport is set before the FOV is derived, because UpdateFieldOfView reads the
		// camera's pixel size.
		this.camera.pixelRect = new Rect(213f, 0f, 427f, 640f);
		character = player.gameObject.GetComponent<StrawberryCharacter>();
		baseFov = this.camera.fieldOfView;
		UpdateFieldOfView();
	}
	void Start() {
		// The inspector offsets become the defaults that StartRunning and the end-of-feature
		// handlers return to.
		lastSourceOffset = defaultSourceOffset = sourceOffset;
		lastTargetOffset = defaultTargetOffset = targetOffset;
	}


	void OnPreRender() {

		if (Time.fixedDeltaTime < float.Epsilon)
			return;

		// Advances by the master time source's delta rather than Unity's frame time.
		float defaultDT = TimeManager.Instance.MasterSource.DeltaTime;
		UpdateTransform(defaultDT);
	}
}
