/*
 * Drives the running player from swipe messages, run-lifecycle messages, physics callbacks and
 * per-frame updates. OnInput* handlers act on the character at once or store a timestamp, and
 * Update replays stored presses within inputBuffer seconds; disabledInputs and the paired
 * lastInputTimes/lastInputIds arrays are the state they share. StartGame must run before
 * StartRunning, because it sets startingFromSaveMe, which decides whether counts, speed ramp and
 * distance carry over; QuitGame stores the distance that the next save-me run resumes from.
 * Obstacle deaths come from head-on contacts judged against evade windows in OnCollisionEnter,
 * OnCollisionExit and FixedUpdate, or from the player stalling along the track. Boost bonuses lock
 * inputs and turn on magnets until their end messages, and a scripted tutorial prompts eight
 * swipes by track position, using slow motion and freezing time.
 */
using System;
using System.Collections;
using UnityEngine;

using DALTETEC.Core;
using DALTETEC.Neverending;
using TorroVex;
using TorroVex.Shop;

[AddComponentMenu("TorroVex/Player/StrawberryPlayer")]
[RequireComponent(typeof(StrawberryCharacter))]
public class StrawberryPlayer : NeverendingPlayer<StrawberryWorld, StrawberryEnv, StrawberryBlockData, StrawberryBranchData, StrawberryObjects>
{
	#region Inspector interface

	/// <summary>
	/// Layers whose collisions go through the obstacle classification in OnCollisionEnter; contacts
	/// on other layers are simply resolved by the character.
	/// </summary>
	public LayerMask obstaclesMask;
	/// <summary>
	/// Realigned to the ground normal and repositioned at the end of every frame in LateUpdate.
	/// </summary>
	public Transform shadow;

	/// <summary>
	/// Optional companion that is toggled by ResetGraphics; slide-plant and mushroom messages are
	/// forwarded to it only while it is active in the hierarchy.
	/// </summary>
	public StrawberryPuppy puppy;

    /// <summary>
    /// Measure of how long the player keeps continuing running even if
    /// pressing the input too early
    /// </summary>
    public float inputBuffer = 0.1f;
	
	#endregion

    #region Public behaviour data

    /// <summary>
    /// Each value is a bit position in disabledInputs and a direct index into lastInputFrames, so
    /// Up is masked as 1 &lt;&lt; 2 = 4.
    /// </summary>
    public enum Input
    {
        Left = 0, Right, Up, Down,
    }
	
	#endregion

	#region Protected data

	/// <summary>
	/// Captured in Awake; SwitchDress stops early while this is null.
	/// </summary>
	protected GameObject cachedGO;
	protected StrawberryCharacter character;

	/// <summary>
	/// Pose captured in Awake and restored by QuitGame.
	/// </summary>
	protected Vector3 startPos;
	protected Quaternion startRot;

	protected bool isRunning = false;

	/// <summary>
	/// Reset on every StartRunning and used only for the 0.2 s grace period before low-velocity
	/// detection starts.
	/// </summary>
	protected float runningStartTime = -1.0f;
	/// <summary>
	/// Origin of the speed ramp and run time; on a save-me restart it is shifted by the time spent
	/// down, so the downtime does not count.
	/// </summary>
	protected float runningStartTimeGame = -1.0f;

	/// <summary>
	/// While set, every input handler returns at once, magnets report inactive, and Update only
	/// waits for the results page.
	/// </summary>
	protected bool obstacleHit = false;
	/// <summary>
	/// Set at the hit and cleared to -1 once the results page opens, so the page is opened only
	/// once.
	/// </summary>
	protected float obstacleHitTime = -1.0f;
	/// <summary>
	/// Game delta time summed while down; it is restarted at each hit.
	/// </summary>
	protected float obstacleHitTimeAcc = 0.0f;
	protected string killingObstacle = string.Empty;

	protected int fruitsCount = 0;
	protected int coinsCount = 0;
	protected float lastRunTime = 0.0f;

	protected float speedFactor = 1.0f;
	protected float halfSpeedFactor = 1.0f;
	protected int difficulty = 0;

	/// <summary>
	/// One bit per StrawberryBonus.Type value, set and cleared by ActivateMagnetFor and
	/// DeactivateMagnetFor.
	/// </summary>
	protected int magnetBonusMask = 0;

	[NonSerialized]
	public bool underObstacle = false;
	/// <summary>
	/// A pending head-on contact recorded by OnCollisionEnter. It becomes a death in
	/// OnCollisionExit or FixedUpdate unless a valid evade came in time, and only one contact is
	/// pending at a time.
	/// </summary>
	protected float obstacleHitCollEnterTime;
	protected Collider obstacleHitColl;
	protected StrawberryCharacter.Evade[] obstacleValidEvadeMoves;
	protected float obstacleValidEvadeTime;
	protected Vector3 obstacleHitPoint;

	/// <summary>
	/// Contact point of the latest obstacle-layer collision, reported as the hit point when the
	/// player dies from stalling.
	/// </summary>
	protected Vector3 lastObstacleHitPoint;
	/// <summary>
	/// Set when speed along the track drops to 1 or below; FixedUpdate kills the player if it stays
	/// there for 0.2 s.
	/// </summary>
	protected bool lowVelFlag = false;
	protected float lowVelEnterTime;

	/// <summary>
	/// GetMeters subtracts this; a save-me run sets it below the new track position so the distance
	/// keeps counting.
	/// </summary>
	protected float startTrackPos = 0.0f;
	protected bool isSwitchingDresses = false;

	/// <summary>
	/// Bit set per Input; a set bit makes the matching OnInput* handler return without acting.
	/// </summary>
	protected int disabledInputs = 0;
	/// <summary>
	/// Update sorts lastInputTimes together with lastInputIds, so a time slot is found through
	/// IndexOf on the ids, while lastInputFrames stays indexed by Input directly.
	/// </summary>
	protected float[] lastInputTimes = new float[4];
	protected int[] lastInputFrames = new int[4];
	protected int[] lastInputIds = new int[4];
	protected GameObject bigButterfly = null;
	/// <summary>
	/// Becomes true once a butterfly flight reaches a block with air bonuses, so the flight ends
	/// only after such blocks run out.
	/// </summary>
	protected bool encounteredBlockWithAirBonuses = false;
	protected Rigidbody rb;
	protected bool inSlidePlant;

	protected bool tutorialActive = false;
	protected bool tutorialWaitForInput = false;
	protected Input tutorialWaitInput;
	protected int tutorialCounter;
	/// <summary>
	/// Track positions of the next tutorial prompt and of the next freeze point; both advance by
	/// tutorialBlockLen after they are passed.
	/// </summary>
	protected float tutorialNextTrackLen, tutorialFreezeTrackLen;
	const float tutorialBlockLen = 20.0f;
	const float tutorialBlockOffset = 9.5f;

	/// <summary>
	/// Whether a coin magnet was already on before a boost, so ending the boost keeps it on.
	/// </summary>
	protected bool wasCoinsMagnetActive = false;
	
	#endregion

	#region Internal functionality
	
	/// <summary>
	/// Coin state is read before both magnets are forced on, so DisableAllMagnetsForBoosts can tell
	/// a coin magnet from an earlier bonus apart from one the boost added.
	/// </summary>
	void EnableAllMagnetsForBoosts()
	{
        BonusesManager.Instance.SetMagnetTarget(transform);
		wasCoinsMagnetActive = IsMagnetActiveFor(StrawberryBonus.Type.Coin);
		ActivateMagnetFor(StrawberryBonus.Type.Fruit);
		ActivateMagnetFor(StrawberryBonus.Type.Coin);
	}

	/// <summary>
	/// The fruit magnet is always switched off, but the coin magnet only if the boost turned it on.
	/// </summary>
	void DisableAllMagnetsForBoosts()
	{
		DeactivateMagnetFor(StrawberryBonus.Type.Fruit);
		if (!wasCoinsMagnetActive)
		{
			DeactivateMagnetFor(StrawberryBonus.Type.Coin);
		}
		wasCoinsMagnetActive = false;
		BonusesManager.Instance.SetMagnetTarget(null);
	}

	/// <summary>
	/// Also clears any buffered press, so Update cannot replay an input after it is disabled.
	/// </summary>
	void DisableInput(Input input)
	{
		disabledInputs |= (1 << (int)input);
		SetLastInputTime(input, -1.0f);
	}

	void EnableInput(Input input)
	{
		disabledInputs &= ~(1 << (int)input);
	}

	/// <summary>
	/// Only the awaited input is enabled, since ActivateTutorial disabled all four, and time is
	/// slowed until the swipe arrives.
	/// </summary>
	void WaitForInput(Input input)
	{
		Asserts.Assert(tutorialActive && !tutorialWaitForInput);

		tutorialWaitForInput = true;
		tutorialWaitInput = input;
		EnableInput(input);

		TimeManager.Instance.MasterSource.PlaySloMo(0.1f, 0.2f);
	}

	/// <summary>
	/// A multiplier frozen to zero by LateUpdate is lifted to 0.001 before slow motion back to 1.0
	/// starts. After the eighth completed prompt (counter 8, matching cases 0 to 7 in LateUpdate),
	/// tutorialActive is cleared before OnTutorialEnd is sent, because that handler calls
	/// EnableAllInputs, which asserts the tutorial is inactive.
	/// </summary>
	void EndWaitForInput()
	{
		Asserts.Assert(tutorialActive && tutorialWaitForInput);

		TimeManager.Instance.MasterSource.StopSloMo();
		if (TimeManager.Instance.MasterSource.TimeMultiplier < float.Epsilon)
		{
			TimeManager.Instance.MasterSource.TimeMultiplier = 0.001f;
		}
		TimeManager.Instance.MasterSource.PlaySloMo(1.0f, 0.2f);

		DisableInput(tutorialWaitInput);
		tutorialWaitForInput = false;

		Manager<StrawberryTutorialManager>.Get().ActionDone();
		++tutorialCounter;
		if (8 == tutorialCounter)
		{
			tutorialActive = false;
			gameObject.SendMessage("OnTutorialEnd");
			Manager<StrawberryTutorialManager>.Get().SendMessage("FinishIngameTutorial");
		}
	}

	/// <summary>
	/// The time slot is found by id because Update re-sorts lastInputTimes; the frame slot is
	/// indexed directly. A time of -1 marks no pending press.
	/// </summary>
	void SetLastInputTime(Input input, float now)
	{
		lastInputTimes[Array.IndexOf(lastInputIds, (int)input)] = now;
		lastInputFrames[(int)input] = Time.frameCount;
	}

	float GetLastInputTime(Input input)
	{
		return lastInputTimes[Array.IndexOf(lastInputIds, (int)input)];
	}

	/// <summary>
	/// Seconds since the buffered press; only used for logging the lag when Update replays an
	/// evade.
	/// </summary>
	float GetInputLatencyTime(Input input)
	{
		return (TimeManager.Instance.MasterSource.TotalTime - lastInputTimes[Array.IndexOf(lastInputIds, (int)input)]);
	}

	int GetInputLatencyFrames(Input input)
	{
		return (Time.frameCount - lastInputFrames[(int)input]);
	}

	/// <summary>
	/// These public switches assert the tutorial is off, because during it the tutorial alone
	/// controls which inputs are enabled.
	/// </summary>
	public void EnableLeftRightInputs()
	{
		Asserts.Assert(!tutorialActive);

		EnableInput(Input.Left);
		EnableInput(Input.Right);
	}

	public void DisableLeftRightInputs()
	{
		Asserts.Assert(!tutorialActive);

		DisableInput(Input.Left);
		DisableInput(Input.Right);
	}

	public void EnableAllInputs()
	{
		Asserts.Assert(!tutorialActive);

		EnableInput(Input.Left);
		EnableInput(Input.Right);
		EnableInput(Input.Up);
		EnableInput(Input.Down);
	}

	public void DisableAllInputs()
	{
		Asserts.Assert(!tutorialActive);

		DisableInput(Input.Left);
		DisableInput(Input.Right);
		DisableInput(Input.Up);
		DisableInput(Input.Down);
	}

	/// <summary>
	/// Called from StartRunning. The first prompt comes at track position 29.5 and time freezes at
	/// 33.0 if it is still unanswered, so the player gets 3.5 m of slow motion; later prompts come
	/// every 20 m.
	/// </summary>
	public void ActivateTutorial()
	{
		Asserts.Assert(!tutorialActive && !tutorialWaitForInput);

		tutorialActive = true;
		tutorialWaitForInput = false;

		tutorialCounter = 0;
		tutorialNextTrackLen = 29.5f;
		tutorialFreezeTrackLen = 33.0f;

		DisableInput(Input.Down);
		DisableInput(Input.Left);
		DisableInput(Input.Right);
		DisableInput(Input.Up);

		gameObject.SendMessage("OnTutorialBegin");
	}
	
	public override int GetDifficulty()
	{
		return difficulty;
	}

	/// <summary>
	/// Bit test on magnetBonusMask; returns false after an obstacle hit even if the bit is still
	/// set.
	/// </summary>
	public bool IsMagnetActiveFor(StrawberryBonus.Type bonusType)
	{
		if (obstacleHit)
		{
			return false;
		}

		int bonusMask = (1 << (int)bonusType);
		return (bonusMask == (magnetBonusMask & bonusMask));
	}

	/// <summary>
	/// Asserts the player is running; StartRunning clears the mask, so magnets never outlive a run.
	/// </summary>
	public void ActivateMagnetFor(StrawberryBonus.Type bonusType)
	{
		Asserts.Assert(isRunning);

		int bonusMask = (1 << (int)bonusType);
		magnetBonusMask |= bonusMask;
	}

	public void DeactivateMagnetFor(StrawberryBonus.Type bonusType)
	{
		Asserts.Assert(isRunning);

		int bonusMask = (1 << (int)bonusType);
		magnetBonusMask &= ~bonusMask;
	}

    public bool IsWateringCanActive()
    {
        return character.IsWateringCanActive();
    }

	public float GetSpeedFactor()
	{
		return speedFactor;
	}

	public float GetHalfSpeedFactor()
	{
		return halfSpeedFactor;
	}

	/// <summary>
	/// Character velocity scaled by the speed ramp, e.g. 10 × 1.48 = 14.8 after 60 s of running.
	/// </summary>
	public float GetSpeed()
	{
		return (character.linearVelocity * speedFactor);
	}

	public bool HasCollidedWithObstacle()
	{
		return obstacleHit;
	}

	public bool IsEvadingDown()
	{
		return (StrawberryCharacter.State.EvadingDown == character.GetState());
	}

	public bool IsDown()
	{
		return (StrawberryCharacter.State.ObstacleHit == character.GetState());
	}

	/// <summary>
	/// While on a track token and running, boosts that leave the track (butterfly, rainbow bridge,
	/// watering can) make the pivot follow the rigidbody; otherwise it is the branch point at the
	/// camera's traversal offset, dropped to the character's ground height.
	/// </summary>
	public Vector3 GetCameraPivot(float currentTrasversal)
	{
		if (trackData.IsOnToken && isRunning)
		{
            if (character.IsOnButterfly() ||
                character.IsOnRainbowBridge() ||
                character.IsWateringCanActive())
            {
                return rb.position;
            }
            else
            {
			    // make a little bit of default overlaping
                Vector3 pos, tangent;
                trackData.Token.TrackBranch.EvaluateAt(trackData.TrackPosition, currentTrasversal, out pos, out tangent);
                pos.y = character.GetGroundPosition().y;

                return pos;
            }
		}
		return transform.position;
	}

	/// <summary>
	/// Seeds the camera at 80% of the player's traversal offset with no velocity, so later
	/// SmoothDamp calls in the other overload start from a settled state.
	/// </summary>
	public Matrix4x4 GetCameraFrame(ref float initialTrasversal, ref float initialVelocity)
	{
		if (trackData.IsOnToken && isRunning)
		{
			// make a little bit of default overlaping
			initialTrasversal = trackData.Trasversal * 0.8f;
			initialVelocity = 0.0f;

			return Matrix4x4.TRS(
			    trackData.TokenPosition,
				Quaternion.LookRotation(trackData.TokenTangent, Vector3.up),
				Vector3.one);
		}
		return Matrix4x4.TRS(
		    transform.position,
		    transform.rotation,
			Vector3.one);
	}

	/// <summary>
	/// Eases the traversal toward 80% of the player's with smooth time 0.08 and a maximum speed of
	/// 80, then builds the frame from the branch position and tangent at that offset.
	/// </summary>
	public Matrix4x4 GetCameraFrame(ref float currentTrasversal, ref float trasversalVelocity, float dt)
	{
		if (trackData.IsOnToken && isRunning)
		{
			// make a little bit of default overlaping
			currentTrasversal = Mathf.SmoothDamp(currentTrasversal, trackData.Trasversal * 0.8f, ref trasversalVelocity, 0.08f, 80.0f, dt);

			Vector3 pos, tangent;
			trackData.Token.TrackBranch.EvaluateAt(trackData.TrackPosition, currentTrasversal, out pos, out tangent);

			return Matrix4x4.TRS(
				pos,
				Quaternion.LookRotation(tangent, Vector3.up),
				Vector3.one);
		}
		return Matrix4x4.TRS(
			transform.position,
			transform.rotation,
			Vector3.one);
	}

	/// <summary>
	/// Zero before any track data exists. Because of how startTrackPos is set, a save-me run
	/// reports the meters from before the save-me plus the new distance.
	/// </summary>
	public float GetMeters()
	{
		return ((null == trackData) ? 0.0f : (trackData.TrackPosition - startTrackPos));
	}

	public int GetFruits()
	{
		return fruitsCount;
	}

	public int GetCoins()
	{
		return coinsCount;
	}

	public void SetCoins(int coins)
	{
		coinsCount = coins;
	}

	public float GetLastRunTime()
	{
		return lastRunTime;
	}

	public string GetLastKillingObstacle()
	{
		return killingObstacle;
	}

	public bool IsSwitchingDresses()
	{
		return isSwitchingDresses;
	}

	public GameObject GetBigButterfly()
	{
		return bigButterfly;
	}

	/// <summary>
	/// The dress swap runs as a coroutine on this component; the puppy is enabled and skinned only
	/// when the selected skin is owned.
	/// </summary>
	public void ResetGraphics()
	{
		Dress dress = StrawberryShopItemsManager.Instance.GetSelectedDress();
		PuppySkin skin = StrawberryShopItemsManager.Instance.GetSelectedPuppySkin();
		StartCoroutine(SwitchDress(dress.id));

		if (skin.owned)
		{
			// A puppy hidden by an earlier reset could not start the coroutine.
			puppy.gameObject.SetActive(true);
			puppy.StartCoroutine(puppy.Enable(skin.id));
		}
		else
		{
			puppy.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Registered only during a butterfly flight. The flight ends on the first block without air
	/// bonuses after at least one block with them, so a flight that starts over plain blocks
	/// continues until air bonuses have appeared.
	/// </summary>
	void OnBlockChanged(GameObject self)
	{
		StrawberryBlock block = (StrawberryBlock)activeBlock;
		encounteredBlockWithAirBonuses |= block.HasAirBonuses();
		if (encounteredBlockWithAirBonuses && block.HasAirBonuses() == false)
		{
			// Cancel butterfly flight
			gameObject.SendMessage("OnButterflyEnd");

			// also on camera:
			StrawberryGame.Instance.playerCamera.gameObject.SendMessage("OnButterflyEnd");
		}
	}

	public void OnEndCountdown()
	{
	}

	/// <summary>
	/// Set to 0.5 on a normal start and to 0.01 when the start scene ends.
	/// </summary>
	protected float notifyCakeTimer = -1.0f;

	/// <summary>
	/// Bit value 2 of flags selects the save-me path, which StartRunning and the counters depend
	/// on. Consecutive save-me starts raise saveMeCounter, and any other start resets it to 0.
	/// </summary>
	void StartGame(StrawberryGame.StartGameFlags flags)
	{
		for (int i = 0; i < 4; ++i)
		{
			lastInputTimes[i] = -1.0f;
			lastInputIds[i] = i;
		}

		disabledInputs = 0;
		startingFromSaveMe = (2 == ((int)flags & 2));

		if ((flags & StrawberryGame.StartGameFlags.WithStartScene) == StrawberryGame.StartGameFlags.WithStartScene)
		{
			gameObject.GetComponentInChildren<StrawberryShopItem>().SetupForStartScene();
		}
		else if (!startingFromSaveMe)
		{
			notifyCakeTimer = 0.5f;
		}

		if (startingFromSaveMe)
		{
            saveMeCounter++;
		}
        else 
        {
            saveMeCounter = 0;
        }
	}

	/// <summary>
	/// On a save-me start, fruit, coins, speed factors and difficulty are kept.
	/// runningStartTimeGame moves forward by the time spent down: a run started at 0, hit at 40 and
	/// down for 10 s resumes at about 50 with origin 10, so the ramp continues from 40 s.
	/// </summary>
	void StartRunning()
	{
		if (Manager<StrawberryTutorialManager>.Get().ingameTutorialActive)
		{
			ActivateTutorial();
		}

		magnetBonusMask = 0;
		wasCoinsMagnetActive = false;

		isRunning = true;
		runningStartTime = TimeManager.Instance.MasterSource.TotalTime;
		if (!startingFromSaveMe)
		{
			runningStartTimeGame = TimeManager.Instance.MasterSource.TotalTime;
		}
		else
		{
			runningStartTimeGame += obstacleHitTimeAcc;
		}

		obstacleHit = false;
		obstacleHitTime = -1.0f;

		if (!startingFromSaveMe)
		{
			fruitsCount = 0;
			coinsCount = 0;
			speedFactor = 1.0f;
			halfSpeedFactor = 1.0f;
			difficulty = 0;
		}

		underObstacle = false;
		lowVelFlag = false;
		inSlidePlant = false;

		trackData.ResetData();
		base.LateUpdate();
		// Example: 120 m run before the save-me and a new track position of 0 give startTrackPos
		// -120, so GetMeters starts again at 120.
		startTrackPos = trackData.TrackPosition - (startingFromSaveMe ? metersBeforeSaveMe : 0.0f);

		obstacleHitColl = null;
	}

	void EndRunning()
	{
		StrawberryShopItem item = gameObject.GetComponentInChildren<StrawberryShopItem>();
		if (item.IsSetuppedForStartScene())
		{
			item.EndStartScene();
		}

		trackData.ResetData();
		isRunning = false;
		runningStartTime = -1.0f;
		tutorialActive = false;
		tutorialWaitForInput = false;
	}

	/// <summary>
	/// Closes both cake popups and returns the player to its Awake pose. Quitting toward save-me
	/// records the current distance for the next StartRunning; any other quit clears it.
	/// </summary>
	void QuitGame(StrawberryGame.QuitGameFlags flags)
	{
		UIManager.Instance.RemovePopupFromStack("NotifyCakeAlmostAvail");
		UIManager.Instance.RemovePopupFromStack("NotifyCakeAvail");

		transform.position = startPos;
		transform.rotation = startRot;
		inSlidePlant = false;

		// A quit during a butterfly flight tears the flight down here, because OnButterflyEnd will
		// not be sent.
		if (bigButterfly != null)
		{
			onBlockChanged.RemoveTarget(gameObject);

			bigButterfly.GetComponent<StrawberryBigButterfly>().OnQuitGame();
			bigButterfly = null;
			encounteredBlockWithAirBonuses = false;

			BonusesManager.Instance.RemoveButterflyStripes();
		}

		if ((flags & StrawberryGame.QuitGameFlags.ToSaveMe) == StrawberryGame.QuitGameFlags.ToSaveMe)
		{
			metersBeforeSaveMe = GetMeters();
		}
		else
		{
			metersBeforeSaveMe = 0.0f;
		}
	}

	/// <summary>
	/// Restarts both run clocks when the start scene ends, so the scene's time counts neither
	/// toward the speed ramp nor toward the low-velocity grace period.
	/// </summary>
	void OnEndStartScene()
	{
		gameObject.GetComponentInChildren<StrawberryShopItem>().EndStartScene();
		runningStartTime = TimeManager.Instance.MasterSource.TotalTime;
		runningStartTimeGame = runningStartTime;

		lowVelFlag = false;
		notifyCakeTimer = 0.01f;
	}

	void OnTutorialEnd()
	{
		EnableAllInputs();
		StrawberryTrack.Instance.OnTutorialEnd();
	}

	/// <summary>
	/// Ignored while down or disabled. A jump that is not possible yet is buffered, and any
	/// buffered Down is cancelled so the two opposite presses cannot both fire later.
	/// </summary>
	void OnInputUp()
	{
		int bit = (1 << (int)Input.Up);
		if (obstacleHit || (bit == (disabledInputs & bit)))
		{
			return;
		}

		if (tutorialWaitForInput && tutorialWaitInput == Input.Up)
		{
			EndWaitForInput();
		}
		if (character.CanJump())
		{
			character.Jump();
		}
		else
		{
			SetLastInputTime(Input.Up, TimeManager.Instance.MasterSource.TotalTime);
		}
		SetLastInputTime(Input.Down, -1.0f);
	}

	/// <summary>
	/// When an evade down is not possible, an airborne player gets the extra gravity at once and
	/// the press is buffered for landing; any buffered Up is cancelled.
	/// </summary>
	void OnInputDown()
	{
		int bit = (1 << (int)Input.Down);
		if (obstacleHit || (bit == (disabledInputs & bit)))
		{
			return;
		}

		if (tutorialWaitForInput && tutorialWaitInput == Input.Down)
		{
			EndWaitForInput();
		}
		if (character.CanEvadeDown())
		{
			character.EvadeDown();
		}
		else
		{
			// easier control for extra extra g:
			if (!character.IsOnGround())
			{
				character.EnableExtraExtraG();
			}

			SetLastInputTime(Input.Down, TimeManager.Instance.MasterSource.TotalTime);
		}
		SetLastInputTime(Input.Up, -1.0f);
	}

	/// <summary>
	/// During an undoable right evade, Left undoes it instead of starting a new evade; the Right
	/// handler mirrors this.
	/// </summary>
	void OnInputLeft()
	{
		int bit = (1 << (int)Input.Left);
		if (obstacleHit || (bit == (disabledInputs & bit)))
		{
			return;
		}

		if (tutorialWaitForInput && tutorialWaitInput == Input.Left)
		{
			EndWaitForInput();
		}
		if (character.IsEvadingRightAndCanUndo())
		{
			character.UndoEvadeLeftOrRight();
		}
		else if (character.CanEvadeLeft())
		{
			Debug.Log("!!! Left lag: 0, 0");
			character.EvadeLeft();
		}
		else
		{
			SetLastInputTime(Input.Left, TimeManager.Instance.MasterSource.TotalTime);
		}
		SetLastInputTime(Input.Right, -1.0f);
	}

	void OnInputRight()
	{
		int bit = (1 << (int)Input.Right);
		if (obstacleHit || (bit == (disabledInputs & bit)))
		{
			return;
		}

		if (tutorialWaitForInput && tutorialWaitInput == Input.Right)
		{
			EndWaitForInput();
		}
		if (character.IsEvadingLeftAndCanUndo())
		{
			character.UndoEvadeLeftOrRight();
		}
		else if (character.CanEvadeRight())
		{
			Debug.Log("!!! Right lag: 0, 0");
			character.EvadeRight();
		}
		else
		{
			SetLastInputTime(Input.Right, TimeManager.Instance.MasterSource.TotalTime);
		}
		SetLastInputTime(Input.Left, -1.0f);
	}

	/// <summary>
	/// Starts the two-second countdown in Update to the results page. The killing obstacle's name
	/// has the "(Clone)" suffix of instantiated objects removed, e.g. "Rock(Clone)" becomes "Rock";
	/// with no pending collider, as after a stall, the name is empty.
	/// </summary>
	void OnObstacleHit(Vector3 hitPoint)
	{
		Asserts.Assert(!obstacleHit);
		obstacleHit = true;
		obstacleHitTime = TimeManager.Instance.MasterSource.TotalTime;
        obstacleHitTimeAcc = 0.0f;

		StrawberryGame.Instance.gameObject.GetComponent<StrawberryIngameSounds>().PlayJingle();
		StrawberryGame.Instance.playerCamera.StartNoise(0.8f, 0.3f);

		StrawberryObstacle enemy = obstacleHitColl == null ? null : obstacleHitColl.gameObject.GetComponentInParents<StrawberryObstacle>();
		killingObstacle = enemy == null ? string.Empty : enemy.name;
		if (killingObstacle.EndsWith("(Clone)"))
		{
			killingObstacle = killingObstacle.Substring(0, killingObstacle.Length - "(Clone)".Length);
		}
	}

	void OnBonusHit(StrawberryBonus.BonusHit hit)
	{
		switch(hit.type)
		{
			case StrawberryBonus.Type.Fruit:
				fruitsCount += hit.increment;
				break;

			case StrawberryBonus.Type.Coin:
				coinsCount += hit.increment;
				break;
				
			case StrawberryBonus.Type.Butterfly:

				gameObject.SendMessage("OnButterflyStart");
				StrawberryGame.Instance.playerCamera.gameObject.SendMessage("OnButterflyStart");

				// The butterfly is placed at ground height under the player with the player's
				// rotation, so its track position and tangent can be computed as for the player.
				Transform butterflyTr = ((Component)StrawberryTrack.Instance.Instantiate(StrawberryObjects.BigButterfly)).transform;

				const float groundHeight = 0.0f;
				Vector3 butterflyPos = transform.position;
				butterflyPos.y = groundHeight;

				// Place and rotate the butterfly as the StrawberryPlayer so we can compute the position and tangent afterwards
				// in the same conditions of the track data
				butterflyTr.transform.position = butterflyPos;
				butterflyTr.transform.rotation = transform.rotation;

				bigButterfly = butterflyTr.gameObject;
				encounteredBlockWithAirBonuses = false;
				break;

			case StrawberryBonus.Type.Rainbow:

				Vector3 rainbowBridgePos = transform.position;
				rainbowBridgePos.y = 0.0f;

				StrawberryRainbowBridge rainbowBridge = ((Component)StrawberryTrack.Instance.Instantiate(StrawberryObjects.RainbowBridge)).gameObject.GetComponent<StrawberryRainbowBridge>();
				float playTime = StrawberryBoostsManager.Instance.GetBoostValue(StrawberryBonus.Type.Rainbow);
				// Duration comes from the boost value; e.g. playTime 10 at speedFactor 1.5 passes
				// 10 × 3 / (40 × 1.5) = 0.5 as the last argument.
				rainbowBridge.Spawn(rainbowBridgePos, transform.rotation, playTime, playTime * 3.0f / (40.0f * this.speedFactor));

				gameObject.SendMessage("OnRainbowBridgeStart", rainbowBridge);
				StrawberryGame.Instance.playerCamera.gameObject.SendMessage("OnRainbowBridgeStart");
				break;

            case StrawberryBonus.Type.WateringCan:

                Vector3 springFlowerPos = transform.position;
                springFlowerPos.y = 0.0f;

                StrawberrySpringFlower springFlower = ((Component)StrawberryTrack.Instance.Instantiate(StrawberryObjects.SpringFlower)).gameObject.GetComponent<StrawberrySpringFlower>();
                springFlower.Spawn(springFlowerPos, transform.rotation);

                gameObject.SendMessage("OnWateringCanStart", springFlower);
                StrawberryGame.Instance.playerCamera.gameObject.SendMessage("OnWateringCanStart");
                break;

			default:
				break;
		}
	}

	/// <summary>
	/// Each boost start locks inputs and forces magnets on, and its end message undoes both.
	/// </summary>
	void OnRainbowBridgeStart(StrawberryRainbowBridge bridge)
	{
		DisableAllInputs();
		EnableAllMagnetsForBoosts();
	}

	void OnRainbowBridgeEnd()
	{
		DisableAllMagnetsForBoosts();
		EnableAllInputs();
	}

	void OnButterflyStart()
	{
		DisableAllInputs();
		onBlockChanged.AddTarget(gameObject, "OnBlockChanged");
		EnableAllMagnetsForBoosts();
	}

	void OnJumpsOnButterfly()
	{
	}

	/// <summary>
	/// Releases the butterfly, which must still be set here, and re-enables only Up and Down.
	/// </summary>
	void OnButterflyEnd()
	{
		DisableAllMagnetsForBoosts();
		onBlockChanged.RemoveTarget(gameObject);

		bigButterfly.SendMessage("OnPlayerJumpsOffButterfly");

		bigButterfly = null;
		EnableInput(Input.Up);
		EnableInput(Input.Down);

		BonusesManager.Instance.RemoveButterflyStripes();
	}

	/// <summary>
	/// Acts like a Down press but skips the disabled-input check. inSlidePlant then turns off
	/// collision handling and stall detection until OnSlidePlantExit.
	/// </summary>
	void OnSlidePlantStart()
	{
		inSlidePlant = true;
		lowVelFlag = false;
		if (character.CanEvadeDown())
		{
			character.EvadeDown();
		}
		else
		{
			// easier control for extra extra g:
			if (!character.IsOnGround())
			{
				character.EnableExtraExtraG();
			}

			SetLastInputTime(Input.Down, TimeManager.Instance.MasterSource.TotalTime);
		}

		if ((puppy != null) && puppy.gameObject.activeInHierarchy)
		{
			puppy.gameObject.SendMessage("OnSlidePlantStart");
		}
	}

	void OnSlidePlantJump()
	{
		if ((puppy != null) && puppy.gameObject.activeInHierarchy)
		{
			puppy.gameObject.SendMessage("OnSlidePlantJump");
		}
	}

	void OnSlidePlantExit()
	{
		inSlidePlant = false;
	}

	/// <summary>
	/// Awards one coin through the normal OnBonusHit path, then spawns a coin visual 0.3 above the
	/// rigidbody and sends it the messages it needs to rise.
	/// </summary>
	void OnJumpOnMushroom()
	{
		StrawberryBonus.BonusHit hit;
		hit.doubled = false;
		hit.fromMagnet = false;
		hit.type = StrawberryBonus.Type.Coin;
		hit.increment = 1;

		gameObject.SendMessage("OnBonusHit", hit);

		GameObject bonusObject = ((Component)StrawberryTrack.Instance.Instantiate(StrawberryObjects.BonusCoin)).gameObject;
		// start going up as a coin:
		bonusObject.transform.position = rb.position + Vector3.up * 0.3f;
		if (hit.doubled)
		{
			bonusObject.transform.localScale *= 1.5f;
		}

		bonusObject.SendMessage("PoolObject_AfterPlacing");
		bonusObject.SendMessage("StrawberryBonus_AfterSetupBlockNode");
		bonusObject.SendMessage("StartGoingUp", StrawberryBonus.Type.Coin);
	}

    /// <summary>
    /// The slow-motion depth scales with the ramp: 0.9 / 1.6 = 0.5625 at the cap and 0.9 at the
    /// start, before the time multiplier returns to 1.0.
    /// </summary>
    void OnWateringCanStart()
    {
        lowVelFlag = false;

		DisableInput(Input.Up);
		DisableInput(Input.Down);
		DisableInput(Input.Left);
		DisableInput(Input.Right);

		float phaseValue = 0.9f / halfSpeedFactor;
		TimeManager.Instance.MasterSource.PlaySloMo(phaseValue, 0.12f);
		TimeManager.Instance.MasterSource.QueueSloMo(phaseValue, 0.3f);
		TimeManager.Instance.MasterSource.QueueSloMo(1.0f, 0.4f);
		EnableAllMagnetsForBoosts();
    }

    void OnWateringCanEnd()
    {
		DisableAllMagnetsForBoosts();
		EnableInput(Input.Up);
		EnableInput(Input.Down);
		EnableInput(Input.Left);
		EnableInput(Input.Right);
    }

	void Awake()
	{
		base.Awake();
		cachedGO = gameObject;
		character = gameObject.GetComponent<StrawberryCharacter>();

		startPos = transform.position;
		startRot = transform.rotation;

		// Identity ids make the IndexOf lookups in SetLastInputTime valid before the first
		// StartGame.
		for (int i = 0; i < 4; ++i)
		{
			lastInputTimes[i] = -1.0f;
			lastInputIds[i] = i;
		}
		
		rb = rigidbody;
		
		// we set the shadow near the end of each frame
	}

	void Start()
	{
		ResetGraphics();
	}
	
	/// <summary>
	/// Example ramp: after 60 s speedFactor = 1.48 and halfSpeedFactor = 1.24; both reach their
	/// caps of 2.2 and 1.6 at 150 s. Difficulty is whole seconds clamped to 100.
	/// </summary>
	void Update()
	{
		if (!isRunning)
		{
			return;
		}

		float totalTime = TimeManager.Instance.MasterSource.TotalTime;

		speedFactor = Mathf.Min(2.2f, 1.0f + ((totalTime - runningStartTimeGame) * 0.008f));
		halfSpeedFactor = Mathf.Min(1.6f, 1.0f + ((totalTime - runningStartTimeGame) * 0.004f));
		difficulty = Mathf.Clamp(Mathf.FloorToInt(totalTime - runningStartTimeGame), 0, 100);

		if (obstacleHit)
		{
            obstacleHitTimeAcc += TimeManager.Instance.MasterSource.DeltaTime;

			// Two seconds after a hit the results page opens, unless a save-me popup or flash is
			// showing; in that case the check repeats every frame.
			if (obstacleHitTime > 0.0f && ((totalTime > obstacleHitTime + 2.0f)))
			{
				if ((!Manager<UIManager>.Get().IsPopupInStack("NotifySaveMe")) &&
					(!Manager<UIManager>.Get().IsPopupInStack("SaveMeInAppPopup")) &&
					(!UISaveMeFlash.Instance.gameObject.activeInHierarchy))
				{
					lastRunTime = TimeManager.Instance.MasterSource.TotalTime - runningStartTimeGame;
					Manager<UIManager>.Get().GoToPage("RewardPageWEB");
					obstacleHitTime = -1.0f;

					// Show rate it if needed
    				RateItManager.Instance.OnRunFinished();
				}
			}
			return;
		}

		// Sorting by time puts the -1 entries first, where they are skipped, and handles older
		// pending presses before newer ones; the ids are reordered along with the times.
		Array.Sort(lastInputTimes, lastInputIds);
		for (int i = 0; i < 4; ++i)
		{
			float currInputTime = lastInputTimes[i];
			Input input = (Input)lastInputIds[i];

			if (currInputTime < 0.0f)
			{
				continue;
			}

			switch (input)
			{
				case Input.Up:
					// Within the buffer window a press is retried each frame and kept while the
					// character still cannot act; once the window passes it is dropped.
					if (totalTime <= (currInputTime + inputBuffer))
					{
						if (character.CanJump())
						{
							character.Jump();
							lastInputTimes[i] = -1.0f;
						}
					}
					else
					{
						lastInputTimes[i] = -1.0f;
					}
					break;
				
				case Input.Down:
					if (totalTime <= (currInputTime + inputBuffer))
					{
						if (character.CanEvadeDown())
						{
							character.EvadeDown();
							lastInputTimes[i] = -1.0f;
						}
					}
					else
					{
						lastInputTimes[i] = -1.0f;
					}
					break;
					
				case Input.Left:
					if (totalTime <= (currInputTime + inputBuffer))
					{
						if (character.CanEvadeLeft())
						{
							Debug.Log("!!! Left lag: " + GetInputLatencyFrames(Input.Left) + ", " + GetInputLatencyTime(Input.Left));
							character.EvadeLeft();
							lastInputTimes[i] = -1.0f;
						}
					}
					else
					{
						lastInputTimes[i] = -1.0f;
					}
					break;
					
				case Input.Right:
					if (totalTime <= (currInputTime + inputBuffer))
					{
						if (character.CanEvadeRight())
						{
							Debug.Log("!!! Right lag: " + GetInputLatencyFrames(Input.Right) + ", " + GetInputLatencyTime(Input.Right));
							character.EvadeRight();
							lastInputTimes[i] = -1.0f;
						}
					}
					else
					{
						lastInputTimes[i] = -1.0f;
					}
					break;
			}
		}
	}
	
	void LateUpdate()
	{
		base.LateUpdate();

		// Removes the tangent's component along the ground normal with a double cross product, so
		// the shadow lies flat on the ground, lifted 0.006 along the normal.
		Vector3 tangent = ((trackData.IsOnToken && isRunning) ? trackData.TokenTangent : transform.forward);
		Vector3 normal = isRunning ? character.GetGroundNormal() : Vector3.up;
		tangent = Vector3.Cross(Vector3.Cross(normal, tangent), normal);
		tangent.Normalize();
		shadow.rotation = Quaternion.LookRotation(tangent, normal);
		shadow.localPosition = character.GetLocalGroundPosition() + normal * 0.006f;

		if (tutorialActive)
		{
			float trackPosition = GetTrackPosition();
			if (trackPosition >= tutorialNextTrackLen)
			{
				// The prompt order is Up, Up, Down, Down, Right, Left, Left, Right, one prompt per
				// 20 m block.
				switch (tutorialCounter)
				{
					case 0:
					case 1:
						Manager<StrawberryTutorialManager>.Get().StartTutorialAction(StrawberryTutorialManager.TutorialActions.SwipeUp);
						WaitForInput(Input.Up);
						break;
					case 2:
					case 3:
						Manager<StrawberryTutorialManager>.Get().StartTutorialAction(StrawberryTutorialManager.TutorialActions.SwipeDown);
						WaitForInput(Input.Down);
						break;
					case 4:
					case 7:
						Manager<StrawberryTutorialManager>.Get().StartTutorialAction(StrawberryTutorialManager.TutorialActions.SwipeRight);
						WaitForInput(Input.Right);
						break;
					case 5:
					case 6:
						Manager<StrawberryTutorialManager>.Get().StartTutorialAction(StrawberryTutorialManager.TutorialActions.SwipeLeft);
						WaitForInput(Input.Left);
						break;
				}

				tutorialNextTrackLen += tutorialBlockLen;
			}

			// If the prompt is still unanswered 3.5 m after it appeared, time stops entirely until
			// EndWaitForInput restores it.
			if (trackPosition >= tutorialFreezeTrackLen)
			{
				if (tutorialWaitForInput)
				{
					TimeManager.Instance.MasterSource.StopSloMo();
					TimeManager.Instance.MasterSource.TimeMultiplier = 0.0f;
				}

				tutorialFreezeTrackLen += tutorialBlockLen;
			}
		}
	}

	// handling collisions for the player just alters the evasion flags
	void OnCollisionEnter(Collision collision)
	{
		if (!isRunning || inSlidePlant)
		{
			return;
		}

		// Check normal
		Vector3 normal = collision.contacts[0].normal.normalized;
		for (int i = 1, e = collision.contacts.Length; i < e; ++i)
		{
			if (collision.contacts[i].normal.y > normal.y)
			{
				normal = collision.contacts[i].normal;
			}
		}
		Debug.Log("OnCollisionEnter: normal = " + normal + ", name = " + collision.gameObject.name);

		bool resolveCollision = (isRunning && !obstacleHit);
		int layerMask = 1 << collision.gameObject.layer;
		bool onAir = (0 == (layerMask & (int)character.groundMask));
		if ((layerMask & (int)obstaclesMask) != 0)
		{
			lastObstacleHitPoint = collision.contacts[0].point;

			// compute how ground-like is the obstacle surface,
			// independient of what the player does
			float groundNormalDot = Vector3.Dot(normal, Vector3.up);
			Debug.Log("OnCollisionEnter: normal dot = " + groundNormalDot);
			if ((groundNormalDot <= 0.59f && onAir) || ((groundNormalDot <= 0.2f) && groundNormalDot >= -0.01f))
			{
				// and if the front surface is insignificant, ignore
				float frontNormalDot = Vector3.Dot(normal, transform.forward);
				Debug.Log("OnCollisionEnter: normal dot2 = " + frontNormalDot);
				if ((frontNormalDot <= 0.0f && onAir) || ((frontNormalDot <= -0.4f)))
				{
					resolveCollision = false;
					if (frontNormalDot <= -0.8f && !obstacleHit && null == obstacleHitColl)
					{
						if (onAir || !character.IsJumpingFromWateringCan())
						{
							obstacleHitCollEnterTime = Time.fixedTime;
							obstacleHitColl = collision.collider;
							obstacleHitPoint = lastObstacleHitPoint;
                            obstacleValidEvadeMoves = null;
                            obstacleValidEvadeTime = 0.15f;

                            StrawberryObstacle obstacle = obstacleHitColl.gameObject.GetComponentInParents<StrawberryObstacle>();
                            if (obstacle != null)
                            {
                                obstacleValidEvadeMoves = obstacle.validEvadeMoves;
                                obstacleValidEvadeTime = obstacle.evadeTime;
                            }
						}
					}
				}
			}
			else
			{
				// Top surfaces: when onAir is true or the normal is at least 0.65 upward, the
				// contact is not resolved; a mushroom bounces the player, scores a coin and
				// notifies the puppy and the mushroom.
				if (onAir || (groundNormalDot >= 0.65f))
				{
					resolveCollision = false;
				}

				StrawberryMushroom mushroom = collision.gameObject.GetComponent<StrawberryMushroom>();
				if (mushroom != null)
				{
					StrawberryAchievements.Instance.TrackEvent(StrawberryAchievements.Event.JumpOnObstacle, (int)((StrawberryBlock)activeBlock).GetActiveEnvironment());
					character.JumpOnMushroom();
					gameObject.SendMessage("OnJumpOnMushroom");

					if ((puppy != null) && puppy.gameObject.activeInHierarchy)
					{
						puppy.gameObject.SendMessage("OnJumpOnMushroom");
					}
					collision.gameObject.SendMessage("OnJumpOnMushroom");
				}
			}
		}
		
		if (resolveCollision)
		{
			character.ResolveCollision(normal, collision.relativeVelocity);
		}
	}
	
	void OnCollisionExit(Collision collision)
	{
		if (!isRunning)
		{
			return;
		}

		// When the pending collider is left, the player dies unless a valid evade started no
		// earlier than 0.15 s before contact and the contact lasted no longer than the window.
		// Example: contact at 5.00 and an evade at 4.90 satisfy 4.90 ≥ 4.85, but leaving at 5.20
		// exceeds the default 0.15 s window. With no valid moves the evade time stays 0.
		if (collision.collider == obstacleHitColl)
		{
            float lastValidEvadeTime = 0.0f;
			if (obstacleValidEvadeMoves != null)
			{
                foreach (StrawberryCharacter.Evade evade in obstacleValidEvadeMoves)
				{
					lastValidEvadeTime = Mathf.Max(lastValidEvadeTime, character.GetLastEvadeTime(evade));
				}
			}
            float obstacleCollElapsedTime = Time.fixedTime - obstacleHitCollEnterTime;
            if ((lastValidEvadeTime < obstacleHitCollEnterTime - 0.15f) || (obstacleCollElapsedTime > obstacleValidEvadeTime))
            {
				if (!obstacleHit)
				{
					gameObject.SendMessage("OnObstacleHit", obstacleHitPoint);
					obstacleHitColl.gameObject.SendMessage("OnPlayerHit", SendMessageOptions.DontRequireReceiver);
				}
			}
			obstacleHitColl = null;
		}
	}
	
	void FixedUpdate()
	{
		if (!isRunning)
		{
			return;
		}
		
		// Physics steps with a near-zero fixed delta are skipped entirely.
		if (Time.fixedDeltaTime < float.Epsilon)
		{
			return;
		}

		// Stall detection: after 0.2 s of running, speed along the track at or below 1 starts a
		// timer, except in the start scene, on a rainbow bridge, in a slide plant or with the
		// watering can. Rising above 1 clears it, and 0.2 s without recovery kills the player.
		float velocityAlongTrack = Vector3.Dot(rb.velocity, trackData.TokenTangent);
		if (!lowVelFlag)
		{
			float timeSinceInit = TimeManager.Instance.MasterSource.TotalTime - runningStartTime;
			if ((timeSinceInit > 0.2f) && velocityAlongTrack <= 1.0f &&
				character.GetState() != StrawberryCharacter.State.StartScene &&
				!character.IsOnRainbowBridge() && !inSlidePlant && !character.IsWateringCanActive())
			{
				lowVelFlag = true;
				lowVelEnterTime = Time.fixedTime;
			}
		}
		else if (velocityAlongTrack > 1.0f)
		{
			lowVelFlag = false;
		}
		else if (!obstacleHit && ((Time.fixedTime - lowVelEnterTime) >= 0.2f))
		{
			gameObject.SendMessage("OnObstacleHit", lastObstacleHitPoint);
			if (obstacleHitColl != null)
			{
				obstacleHitColl.gameObject.SendMessage("OnPlayerHit", SendMessageOptions.DontRequireReceiver);
			}
		}

		// The pending hit is also judged every physics step, so a contact that is never left still
		// times out; moving backward faster than 1 also kills.
		if (obstacleHitColl != null)
		{
            float lastValidEvadeTime = 0.0f;
            if (obstacleValidEvadeMoves != null)
            {
                foreach (StrawberryCharacter.Evade evade in obstacleValidEvadeMoves)
                {
                    lastValidEvadeTime = Mathf.Max(lastValidEvadeTime, character.GetLastEvadeTime(evade));
                }
            }
            float obstacleCollElapsedTime = Time.fixedTime - obstacleHitCollEnterTime;
            if ((lastValidEvadeTime < obstacleHitCollEnterTime - 0.15f) || (obstacleCollElapsedTime > obstacleValidEvadeTime) || velocityAlongTrack < -1.0f)
            {
                if (!obstacleHit)
                {
                    gameObject.SendMessage("OnObstacleHit", obstacleHitPoint);
					obstacleHitColl.gameObject.SendMessage("OnPlayerHit", SendMessageOptions.DontRequireReceiver);
                }
                obstacleHitColl = null;
            }
		}
	}

	/// <summary>
	/// Coroutine guarded by isSwitchingDresses; nothing happens when the requested id is already
	/// worn. The old dress is destroyed before waiting for end of frame; the new one is a clone of
	/// the registered shop item, or otherwise comes from a scene with the dress id as its name,
	/// loaded additively and found by the PlayerDress tag.
	/// </summary>
	public IEnumerator SwitchDress(string dress)
	{
		Asserts.Assert(!isSwitchingDresses);
		isSwitchingDresses = true;

		if (null == cachedGO)
		{
			isSwitchingDresses = false;
			yield break;
		}
		
		StrawberryDress currDress = gameObject.GetComponentInChildren<StrawberryDress>();
		if (null != currDress && currDress.gameObject.GetComponent<StrawberryShopItem>().id == dress)
		{
			isSwitchingDresses = false;
			yield break;
		}
		
		if (null != currDress)
		{
			DestroyImmediate(currDress.gameObject, true);
			currDress = null;
		}
		
		yield return new WaitForEndOfFrame();
		
		StrawberryShopItem shopItem;
		if (StrawberryShopItemsManager.Instance.TryGetShopItem(dress, out shopItem))
		{
			shopItem = shopItem.Clone();

			shopItem.gameObject.tag = "PlayerDress";
			shopItem.gameObject.SetActive(true);
		}
		else
		{
			AsyncOperation loadOp = Application.LoadLevelAdditiveAsync(dress);
			yield return loadOp;
			
			GameObject newSkin = GameObject.FindGameObjectWithTag("PlayerDress");
			shopItem = newSkin.GetComponent<StrawberryShopItem>();
			shopItem.id = dress;
		}

		shopItem.gameObject.GetComponent<StrawberryDress>().AttachToPlayer();
		
		isSwitchingDresses = false;
	}

	/// <summary>
	/// Number of consecutive save-me starts in the current run, maintained by StartGame.
	/// </summary>
	protected int saveMeCounter = 0;
    public int GetSaveMeCounter()
    {
        return saveMeCounter;
    }

	/// <summary>
	/// Game time spent down since the latest hit, summed in Update; StartRunning adds it to the run
	/// origin on a save-me restart.
	/// </summary>
	public float GetTimePassedSinceObstacleHit()
	{
		return obstacleHitTimeAcc;
	}

	/// <summary>
	/// Set by StartGame and read by StartRunning; metersBeforeSaveMe is written by QuitGame.
	/// </summary>
	protected bool startingFromSaveMe = false;
	protected float metersBeforeSaveMe = 0.0f;
	
	#endregion
}
