using System.Collections.Generic;
using UnityEngine;
using Xunit;
using Evade = StrawberryCharacter.Evade;
using Object = UnityEngine.Object;

/// <summary>Crashes and evades, the reward page and the save-me hold, continuing, the mushroom and the slide plant.</summary>
public class ObstaclesTests : World
{
	StrawberryPlayer player;
	List<GameObject> prefabs;

	/// <summary>A run (no tutorial, no start scene) one second in on blank blocks; the example's obstacle blocks kept aside.</summary>
	void Run()
	{
		EngineHost.Reset();
		player = Build();
		Scene.Obstacles();
		Scene.Pickups();
		List<GameObject> blocks = StrawberryTrack.Instance.world.blocks;
		prefabs = blocks.GetRange(3, blocks.Count - 3);
		blocks.RemoveRange(3, prefabs.Count);
		StartRun();
	}

	/// <summary>A copy of the example's block whose obstacle (the named child) stands that far ahead of the runner; returns the obstacle.</summary>
	GameObject Place(string block, string part, float ahead)
	{
		GameObject copy = (GameObject)Object.Instantiate(prefabs.Find(b => b.name == block));
		Transform obstacle = copy.transform.Find(part);
		copy.transform.position = player.transform.position + Vector3.forward * (ahead - obstacle.localPosition.z);
		copy.SetActive(true);
		return obstacle.gameObject;
	}

	/// <summary>Runs until the runner's front is that far from the obstacle's front face.</summary>
	void Approach(GameObject obstacle, float gap)
	{
		Until(() => obstacle.GetComponent<BoxCollider>().bounds.min.z - (player.transform.position.z + 0.5f) < gap);
	}

	[Fact]
	public void RunningIntoAnObstacleCrashesNamesItAndOpensTheRewardPageTwoSecondsLater()
	{
		Run();
		GameObject rock = Place("BlockRock", "Rock", 6f);
		Until(player.HasCollidedWithObstacle);
		Assert.Equal(StrawberryCharacter.State.ObstacleHit, player.GetComponent<StrawberryCharacter>().GetState());
		Assert.Equal("Rock", player.GetLastKillingObstacle());
		Assert.True(StrawberryGame.Instance.GetComponent<AudioSource>().isPlaying);
		Assert.True(rock.GetComponent<StrawberryObstacleFx>().obstacleFx.isPlaying);
		Frames(118);
		Assert.NotEqual("RewardPageWEB", Page);
		Frames(3);
		Assert.Equal("RewardPageWEB", Page);
		Frames(60);
		Assert.Equal(1, RateItManager.Instance.RunsFinished);
	}

	[Fact]
	public void OnlyAValidEvadeMoveMadeWithinTheObstaclesWindowAvoidsTheCrash()
	{
		// A jump 0.4 m before the rock still touches it; the rock forgives it while it lists the jump and the touch is brief.
		foreach (var (moves, evadeTime, crash) in new[] { (new[] { Evade.Up }, 0.15f, false), (new[] { Evade.Down }, 0.15f, true), (new[] { Evade.Up }, 0f, true) })
		{
			Run();
			GameObject rock = Place("BlockRock", "Rock", 6f);
			rock.GetComponent<StrawberryObstacle>().validEvadeMoves = moves;
			rock.GetComponent<StrawberryObstacle>().evadeTime = evadeTime;
			Approach(rock, 0.4f);
			Press(KeyCode.UpArrow);
			Frames(59);
			Assert.Equal(crash, player.HasCollidedWithObstacle());
			Assert.Contains(EngineHost.Logs, l => l.Value == "OnCollisionEnter: normal dot2 = -1");
		}

		// Ducking under the bar (Down is its move): its down trigger marks the runner as under it while inside.
		Run();
		GameObject bar = Place("BlockBar", "Bar", 6f);
		Approach(bar, 0.5f);
		Press(KeyCode.DownArrow);
		Until(() => player.underObstacle);
		Until(() => !player.underObstacle);
		Assert.False(player.HasCollidedWithObstacle());
	}

	[Fact]
	public void ASaveMeOfferHoldsTheRewardPageAndContinuingKeepsTheRun()
	{
		Run();
		player.SetCoins(7);
		player.SendMessage("OnBonusHit", new StrawberryBonus.BonusHit { type = StrawberryBonus.Type.Fruit, increment = 2 });
		GameObject rock = Place("BlockRock", "Rock", 6f);
		Until(player.HasCollidedWithObstacle);
		float meters = player.GetMeters();
		UIManager.Instance.PushPopup("NotifySaveMe");
		Frames(180);
		UIManager.Instance.RemovePopupFromStack("NotifySaveMe");
		UISaveMeFlash.Instance.gameObject.SetActive(true);
		Frames(30);
		Assert.NotEqual("RewardPageWEB", Page);

		// The offer taken: the run goes on from where it crashed, with its coins and fruits.
		UISaveMeFlash.Instance.gameObject.SetActive(false);
		Object.Destroy(rock.transform.parent.gameObject);
		StrawberryGame.Instance.SaveMe();
		Frames(180);
		Assert.False(player.HasCollidedWithObstacle());
		Assert.NotEqual("RewardPageWEB", Page);
		Assert.True(player.GetTrackPosition() > 20f);
		Assert.Equal(meters + player.GetTrackPosition(), player.GetMeters(), 3);
		Assert.Equal(7, player.GetCoins());
		Assert.Equal(2, player.GetFruits());
		Assert.Equal(1, player.GetSaveMeCounter());
	}

	[Fact]
	public void JumpingOnAMushroomBouncesTheRunnerWithACoinAndCountsTheAchievement()
	{
		Run();
		GameObject mushroom = Place("BlockMushroom", "Mushroom", 12f);
		Approach(mushroom, 5f);
		Press(KeyCode.UpArrow);
		Until(() => player.GetCoins() == 1);
		Assert.Contains(EngineHost.Logs, l => l.Value == "Achievement \"achievement_mushrooms_jump\" percentage: 0.05");
		AnimationState bounce = mushroom.GetComponent<Animation>()[StrawberryMushroom.jumpUpAnimation];
		Assert.True(bounce.enabled);
		Assert.True(mushroom.GetComponent<StrawberryMushroom>().mushroomFx.isPlaying);
		float y = player.transform.position.y;
		Frames(15);
		Assert.InRange(bounce.normalizedTime, 0.45f, 0.55f);
		Assert.True(player.transform.position.y > y + 1f);
		Assert.False(player.HasCollidedWithObstacle());
	}

	/// <summary>Keeps the slide plant's messages to the runner.</summary>
	class Recorder : MonoBehaviour
	{
		public readonly List<string> got = new List<string>();
		void OnSlidePlantStart() { got.Add("Start"); }
		void OnSlidePlantJump() { got.Add("Jump"); }
		void OnSlidePlantExit() { got.Add("Exit"); }
	}

	[Fact]
	public void TheSlidePlantSlidesTheRunnerThenThrowsItWithItsInputsOffWhileInside()
	{
		Run();
		Recorder recorder = player.gameObject.AddComponent<Recorder>();
		DALTETEC.Core.TrackData track = player.GetComponent<DALTETEC.Core.TrackData>();
		Place("BlockSlidePlant", "SlidePlant", 3f);
		Until(() => recorder.got.Count == 1);
		Assert.Equal(StrawberryCharacter.State.EvadingDown, player.GetComponent<StrawberryCharacter>().GetState());
		Press(KeyCode.LeftArrow);
		Frames(29);
		Assert.Equal(0f, track.Trasversal);
		Until(() => recorder.got.Count == 2);
		Frames(10);
		Assert.True(player.transform.position.y > 1f);
		Until(() => recorder.got.Count == 3);
		Assert.Equal(new[] { "Start", "Jump", "Exit" }, recorder.got);
		Press(KeyCode.LeftArrow);
		Frames(29);
		Assert.True(track.Trasversal < -0.3f);

		// A plant put away with the runner inside gives the inputs back.
		GameObject plant = Place("BlockSlidePlant", "SlidePlant", 3f);
		Until(() => recorder.got.Count == 4);
		plant.SetActive(false);
		Until(() => player.GetComponent<StrawberryCharacter>().GetState() == StrawberryCharacter.State.RunningStraight);
		Press(KeyCode.RightArrow);
		Frames(29);
		Assert.True(track.Trasversal > -0.3f);
	}
}
