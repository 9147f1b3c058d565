using System.Reflection;
using UnityEngine;
using Xunit;
using Type = StrawberryBonus.Type;

/// <summary>Pickups counted on the run, the three rides their bonuses start, and the magnets of a ride.</summary>
public class PickupsTests : World
{
	StrawberryPlayer player;
	StrawberryCharacter character;

	/// <summary>A run (no tutorial, no start scene) one second in, on the default blocks with the pickups' pool objects.</summary>
	void Run()
	{
		player = Build();
		character = player.GetComponent<StrawberryCharacter>();
		Scene.Pickups();
		TorroVex.StrawberryWorldData world = StrawberryTrack.Instance.world;
		world.blocks.RemoveRange(3, world.blocks.Count - 3);
		StartRun();
	}

	/// <summary>A blank bonus of the type ahead of the runner, side metres to its right, at its waist.</summary>
	GameObject Place(Type type, float ahead, float side = 0f)
	{
		GameObject go = new GameObject(type.ToString());
		go.transform.position = player.transform.position + new Vector3(side, 1f, ahead);
		go.AddComponent<BoxCollider>().isTrigger = true;
		go.AddComponent<StrawberryBonus>().type = type;
		return go;
	}

	/// <summary>The player's disabled inputs, a bit per StrawberryPlayer.Input (15: all).</summary>
	int Disabled()
	{
		return (int)typeof(StrawberryPlayer).GetField("disabledInputs", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(player);
	}

	[Fact]
	public void AFruitAndACoinOnTheRunnersLaneAreTakenAndCountedOneOnAnotherLaneIsNot()
	{
		Run();
		GameObject fruit = Place(Type.Fruit, 5f), coin = Place(Type.Coin, 8f), aside = Place(Type.Coin, 8f, 1.5f);
		Frames(60);
		Assert.Equal(1, player.GetFruits());
		Assert.Equal(1, player.GetCoins());
		Assert.False(fruit.activeSelf || coin.activeSelf);
		Assert.True(aside.activeSelf);
	}

	[Fact]
	public void TheButterflyCarriesTheRunnerOverTheStripesOfAirBonusesAndLetsItOffAfterThem()
	{
		Run();
		Place(Type.Butterfly, 4f);
		Until(character.IsOnButterfly, 2400);
		GameObject butterfly = player.GetBigButterfly();
		Assert.Equal(15, Disabled());
		// On the butterfly's loop the runner steers again, and the butterfly goes along.
		Until(() => Disabled() == 12, 2400);
		Press(KeyCode.LeftArrow);
		Frames(29);
		Assert.Equal(-0.6f, player.GetComponent<DALTETEC.Core.TrackData>().Trasversal, 1);
		Assert.Equal(player.transform.position.x, butterfly.transform.position.x, 3);
		Assert.InRange(player.transform.position.y, 2.9f, 3.1f);
		Assert.Contains(UnityEngine.Object.FindObjectsOfType<StrawberryBlock>(), b => b.HasAirBonuses());
		Until(() => !character.IsOnButterfly(), 2400);
		Assert.Equal(0, Disabled());
		Assert.True(player.GetCoins() >= 4);
		Assert.DoesNotContain(UnityEngine.Object.FindObjectsOfType<StrawberryBlock>(), b => b.HasAirBonuses());
		Assert.False(player.IsMagnetActiveFor(Type.Coin));
		Frames(60);
		Assert.False(butterfly.activeSelf);
		Assert.True(character.IsOnGround());
		Assert.Equal(StrawberryCharacter.State.RunningStraight, character.GetState());
	}

	[Fact]
	public void TheRainbowBridgeLastsTheRainbowPlayTimeAtTheUpgradeLevelAndItsMagnetPullsCoinsThenStops()
	{
		EncryptedPlayerPrefs.SetInt("boost_Rainbow_level", 1);
		Run();
		TimeSource time = TimeManager.Instance.MasterSource;
		Place(Type.Rainbow, 4f);
		Until(character.IsOnRainbowBridge, 2400);
		float start = time.TotalTime;
		Assert.Equal(15, Disabled());
		GameObject coin = Place(Type.Coin, 5f, -1.5f);
		Frames(60);
		Assert.Equal(1, player.GetCoins());
		Assert.False(coin.activeSelf);
		Until(() => player.transform.position.y > 5f, 2400);
		Until(() => !character.IsOnRainbowBridge(), 2400);
		// 12 s at level 1, less the few per cent the run has sped up.
		Assert.InRange(time.TotalTime - start, 10.5f, 12.2f);
		Assert.Equal(0, Disabled());
		Assert.False(player.IsMagnetActiveFor(Type.Coin) || player.IsMagnetActiveFor(Type.Fruit));
		Assert.DoesNotContain(UnityEngine.Object.FindObjectsOfType<StrawberryRainbowBridge>(), b => b.gameObject.activeSelf);
		Frames(60);
		Assert.True(character.IsOnGround());
		Assert.Equal(StrawberryCharacter.State.RunningStraight, character.GetState());
	}

	[Fact]
	public void TheSpringFlowerLiftsTheRunnerWhoJumpsFromItsTopLandsRunningAndKeepsAnEarlierCoinMagnet()
	{
		Run();
		player.ActivateMagnetFor(Type.Coin);
		Place(Type.WateringCan, 4f);
		Until(character.IsWateringCanActive, 2400);
		Assert.Equal(15, Disabled());
		Assert.True(player.IsMagnetActiveFor(Type.Fruit));
		Until(character.IsJumpingFromWateringCan, 2400);
		Assert.True(player.transform.position.y > 5f);
		Until(() => !character.IsWateringCanActive(), 2400);
		Assert.Equal(0, Disabled());
		Assert.True(player.IsMagnetActiveFor(Type.Coin));
		Assert.False(player.IsMagnetActiveFor(Type.Fruit));
		Frames(60);
		Assert.Equal(StrawberryCharacter.State.RunningStraight, character.GetState());
	}
}
