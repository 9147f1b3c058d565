/*
 * Exercises a run through the whole scene that World builds: each test opens it, starts a run with
 * the Play button or StartRun, drives it with key presses and fixed 1/60 s frames, then checks the
 * character's state, the lane offset, the camera and the clocks. Open caches the player, its
 * character and its track data in fields the tests read, and Run adds StartRun after it. The
 * slow-motion test builds only a TimeManager and steps 0.1 s frames itself, so its expected
 * multipliers follow that step.
 */
using System.Linq;
using DALTETEC.Core;
using UnityEngine;
using Xunit;
using Actions = StrawberryTutorialManager.TutorialActions;
using Object = UnityEngine.Object;

/// <summary>The run: Play, the endless track, steering, the camera, the in-game tutorial, the clocks.</summary>
public class RunTests : World
{
	StrawberryPlayer player;
	StrawberryCharacter character;
	TrackData track;

	/// <summary>The scene (tutorial done unless asked for).</summary>
	void Open(bool tutorial = false)
	{
		// Build sets the first-time flag only when asked, so passing !tutorial leaves the tutorial
		// pending just when one is wanted.
		player = Build(!tutorial);
		character = player.GetComponent<StrawberryCharacter>();
		track = player.GetComponent<TrackData>();
	}

	void Run()
	{
		Open();
		StartRun();
	}

	[Fact]
	public void PlayStartsARunThatSpeedsUpAndTheCameraFollows()
	{
		Open();
		Frames(60);
		Camera camera = StrawberryGame.Instance.playerCamera.camera;
		Assert.False(camera.enabled);
		// Its 427x640 viewport is 2:3, so the field of view stays as set.
		Assert.Equal(60f, camera.fieldOfView, 3);
		Click("PlayButton");
		Assert.True(camera.enabled);
		Assert.Equal(StrawberryCharacter.State.StartScene, character.GetState());
		// 240 frames give the start scene four seconds to end.
		Frames(240);
		Assert.Equal(StrawberryCharacter.State.RunningStraight, character.GetState());
		float meters = player.GetMeters(), speed = player.GetSpeedFactor();
		Frames(120);
		// 120 frames are two seconds, so 15 to 30 metres means 7.5 to 15 metres a second.
		Assert.InRange(player.GetMeters() - meters, 15f, 30f);
		Assert.True(player.GetSpeedFactor() > speed && speed > 1f);
		Assert.InRange(player.transform.position.z - camera.transform.position.z, 2f, 6f);
		Assert.InRange(camera.transform.position.y, 1f, 4f);
	}

	[Fact]
	public void EachDirectionMovesTheRunnerAndTheOppositeKeyUndoesASideStep()
	{
		Run();
		Press(KeyCode.D);
		Frames(60);
		// Trasversal is the lane offset: one step right reads 0.6, and a step left brings it back
		// to 0.
		Assert.Equal(0.6f, track.Trasversal, 1);
		Press(KeyCode.LeftArrow);
		Frames(60);
		Assert.Equal(0f, track.Trasversal, 1);
		Press(KeyCode.RightArrow);
		// Right then left within four frames must still cancel out.
		Press(KeyCode.LeftArrow);
		Frames(60);
		Assert.Equal(0f, track.Trasversal, 1);
		Press(KeyCode.S);
		Assert.Equal(StrawberryCharacter.State.EvadingDown, character.GetState());
		Frames(60);
		Press(KeyCode.W);
		Frames(10);
		Assert.True(player.transform.position.y > 0.5f);
		Assert.Equal(StrawberryCharacter.State.RunningStraight, character.GetState());
	}

	[Fact]
	public void ASideStepOnTheFirstFrameAfterTheStartSceneEndsLandsOnTheNextLane()
	{
		Open();
		Frames(60);
		Click("PlayButton");
		// Until returns on the first frame the state has left StartScene, so D goes down on that
		// very frame.
		Until(() => character.GetState() != StrawberryCharacter.State.StartScene);
		Press(KeyCode.D);
		Frames(60);
		Assert.Equal(0.6f, track.Trasversal, 1);
		Assert.Equal(0f, player.transform.position.y, 1);
		Assert.True(character.IsOnGround());
	}

	[Fact]
	public void TheRunnersMovesAreHeard()
	{
		Run();
		StrawberryCharacterSounds sounds = player.GetComponent<StrawberryCharacterSounds>();
		// Equal counts at the end show the moves and their sounds logged no error.
		int errors = EngineHost.LogCount(LogType.Error);
		Press(KeyCode.D);
		Assert.True(sounds.evade.isPlaying);
		Assert.False(sounds.jump.isPlaying);
		Press(KeyCode.W);
		Assert.True(sounds.jump.isPlaying);
		Until(character.IsOnGround);
		Assert.Equal(errors, EngineHost.LogCount(LogType.Error));
	}

	[Fact]
	public void AJumpPressedInTheAirFiresOnLandingOnlyWithinTheInputBuffer()
	{
		Run();
		Press(KeyCode.UpArrow);
		// Until counts from the end of the two-frame press, so the 2 added makes air the frames
		// from key down to landing.
		int air = Until(character.IsOnGround) + 2;
		Frames(30);
		// Pressed 3 frames (0.05 s) before landing: it jumps again at once.
		Press(KeyCode.UpArrow);
		// With air at 40, the jump's own press (2) plus 35 frames puts the next key down at frame
		// 37, three before landing.
		Frames(air - 5);
		Press(KeyCode.UpArrow);
		Frames(8);
		Assert.False(character.IsOnGround());
		Until(character.IsOnGround);
		Frames(30);
		// Pressed 12 frames (0.2 s) before landing, past the 0.1 s buffer: it stays down.
		Press(KeyCode.UpArrow);
		Frames(air - 14);
		Press(KeyCode.UpArrow);
		Frames(20);
		Assert.True(character.IsOnGround());
	}

	[Fact]
	public void TheTutorialPromptsEachMoveFreezesTimeUntilItIsMadeAndEndsAtTheEighth()
	{
		Open(tutorial: true);
		Frames(60);
		StrawberryTutorialManager tutorial = StrawberryTutorialManager.Instance;
		TimeSource time = TimeManager.Instance.MasterSource;
		Assert.True(tutorial.ingameTutorialActive);
		Click("PlayButton");
		// keys[(int)move] relies on SwipeUp, SwipeDown, SwipeRight and SwipeLeft being 0 to 3 in
		// that order.
		Actions[] moves = { Actions.SwipeUp, Actions.SwipeUp, Actions.SwipeDown, Actions.SwipeDown, Actions.SwipeRight, Actions.SwipeLeft, Actions.SwipeLeft, Actions.SwipeRight };
		KeyCode[] keys = { KeyCode.UpArrow, KeyCode.DownArrow, KeyCode.RightArrow, KeyCode.LeftArrow };
		foreach (Actions move in moves)
		{
			Until(() => tutorial.Prompt != null);
			Assert.Equal(move, tutorial.Prompt);
			// Each prompt comes 9.5 to 10 metres into a 20-metre stretch.
			Assert.InRange(track.TrackPosition % 20f, 9.5f, 10f);
			Frames(2);
			// Two frames after the prompt time is still easing down, not yet stopped.
			Assert.InRange(time.TimeMultiplier, 0.1f, 0.99f);
			Until(() => time.TimeMultiplier == 0f);
			float frozenAt = time.TotalTime;
			// The engine's time follows a frame later. Then three seconds without the key: the runner stands still, no next prompt fires.
			Frames(1);
			Vector3 at = player.transform.position;
			int errors = EngineHost.LogCount(LogType.Error);
			Frames(180);
			Assert.Equal(frozenAt, time.TotalTime);
			Assert.Equal(at, player.transform.position);
			Assert.Equal(errors, EngineHost.LogCount(LogType.Error));
			Assert.Equal(move, tutorial.Prompt);
			Press(keys[(int)move]);
			Assert.Null(tutorial.Prompt);
			Assert.True(time.TotalTime > frozenAt);
		}
		Frames(60);
		Assert.False(tutorial.ingameTutorialActive);
		Assert.Equal(1, EncryptedPlayerPrefs.GetInt("firstTimeTutorial"));
		Assert.Equal(1f, time.TimeMultiplier);
		// The four side moves go right, left, left, right, so the runner ends on its starting
		// lane.
		Assert.Equal(0f, track.Trasversal, 1);
	}

	[Fact]
	public void SlowMotionEasesQueuesAndStopsAndPauseStopsOnlyTheMasterClock()
	{
		TimeManager manager = new GameObject("Time").AddComponent<TimeManager>();
		TimeSource time = manager.MasterSource;
		time.PlaySloMo(0.5f, 0.2f);
		time.QueueSloMo(0.5f, 0.1f);
		time.QueueSloMo(1f, 0.2f);
		// The first ease halves the multiplier over 0.2 s (0.75 at 0.1 s, 0.5 at 0.2 s); the
		// queued 0.1 s hold keeps 0.5, and the last ease climbs back, reaching 0.75 after its
		// first 0.1 s.
		float[] expected = { 0.75f, 0.5f, 0.5f, 0.75f };
		foreach (float multiplier in expected)
		{
			EngineHost.Frame(0.1f);
			Assert.Equal(multiplier, time.TimeMultiplier, 3);
		}
		Assert.Equal(0.1f * 0.75f, time.DeltaTime, 3);
		time.StopSloMo();
		EngineHost.Frame(0.1f);
		// After StopSloMo the multiplier stays at the 0.75 it had reached.
		Assert.Equal(0.75f, time.TimeMultiplier, 3);
		time.QueueSloMo(1f, 0.1f);
		time.PlaySloMo(0.25f, 0.1f);
		EngineHost.Frame(0.1f);
		// PlaySloMo takes over at once from a queued entry, reaching 0.25 in its 0.1 s.
		Assert.Equal(0.25f, time.TimeMultiplier, 3);

		float master = time.TotalTime, ui = manager.UISource.TotalTime;
		time.Pause();
		EngineHost.Frame(0.1f);
		Assert.Equal(master, time.TotalTime);
		Assert.Equal(0f, time.DeltaTime);
		Assert.Equal(ui + 0.1f, manager.UISource.TotalTime, 3);
		time.Resume();
		EngineHost.Frame(0.1f);
		// One 0.1 s frame at the 0.25 multiplier adds 0.025.
		Assert.Equal(master + 0.025f, time.TotalTime, 3);
	}

	[Fact]
	public void TheTrackIsLaidAheadRecycledBehindRelaidOnANewRunAndPoolsItsObjects()
	{
		Run();
		Until(() => track.TrackPosition > 250f, 2400);
		Assert.Equal(0f, player.transform.position.y, 1);
		var tokens = track.branch.tokens;
		// Tokens reach from 30 to 50 metres behind to at least 150 metres ahead, each with one
		// block in the scene.
		Assert.InRange(tokens[0].start, track.TrackPosition - 50f, track.TrackPosition - 30f);
		Assert.True(tokens.Last().start + tokens.Last().length >= track.TrackPosition + 150f);
		Assert.Equal(tokens.Count, Object.FindObjectsOfType<StrawberryBlock>().Length);
		Assert.Same(tokens.First(t => t.start <= track.TrackPosition && track.TrackPosition < t.start + t.length), track.Token);

		StrawberryGame.Instance.QuitGame();
		Frames(2);
		Assert.Equal(Vector3.zero, player.transform.position);
		// Quitting lays the track again from -30 metres.
		Assert.Equal(-30f, tokens[0].start);

		StrawberryTrack pool = StrawberryTrack.Instance;
		Component fruit = (Component)pool.Instantiate(TorroVex.StrawberryObjects.BonusFruit);
		Assert.True(fruit.gameObject.activeInHierarchy);
		// While the first fruit is active, the pool hands out a new one; once it is disabled, the
		// pool gives it back.
		Assert.NotSame(fruit, pool.Instantiate(TorroVex.StrawberryObjects.BonusFruit));
		fruit.gameObject.SetActive(false);
		Assert.Same(fruit, pool.Instantiate(TorroVex.StrawberryObjects.BonusFruit));
	}
}
