using System.IO;
using TorroVex.Shop;
using UnityEngine;
using Xunit;

public class AchievementsTests : World
{
	// The game's own definitions (StrawberryDataLoader.Start), progress loaded; the free first dress is bought at start.
	static StrawberryAchievements Define()
	{
		Loader();
		return StrawberryAchievements.Instance;
	}

	// What SaveProgress wrote for that id, or -1.
	static float Saved(StrawberryAchievements ach, string id)
	{
		ach.SaveProgress();
		for (int i = 0, n = EncryptedPlayerPrefs.GetInt("apc", 0); i < n; i++)
		{
			if (EncryptedPlayerPrefs.GetString("apid" + i, "") == id)
				return EncryptedPlayerPrefs.GetFloat("apv" + i, -1f);
		}
		return -1f;
	}

	[Fact]
	public void AndOrSumWithoutTotalCapsEachCountAtItsThreshold()
	{
		StrawberryAchievements ach = Define();
		ach.TrackEvent(StrawberryAchievements.Event.GatherCurrency, 0, 100);
		Assert.Equal(0.2f, Saved(ach, "achievement_coins"), 4);
		ach.TrackEvent(StrawberryAchievements.Event.GatherCurrency, 0, 450);
		Assert.Equal(1f, Saved(ach, "achievement_coins"), 4);
	}

	[Fact]
	public void AndOrSumWithTotalSumsEveryConditionUpToTheTotal()
	{
		StrawberryAchievements ach = Define();
		ach.TrackEvent(StrawberryAchievements.Event.TakePhoto, 0, 3);
		Assert.Equal(0.6f, Saved(ach, "achievement_photos"), 4);
		ach.TrackEvent(StrawberryAchievements.Event.TakePhoto, 2);
		Assert.Equal(0.8f, Saved(ach, "achievement_photos"), 4);
		ach.TrackEvent(StrawberryAchievements.Event.TakePhoto, 1, 4);
		Assert.Equal(1f, Saved(ach, "achievement_photos"), 4);
	}

	[Fact]
	public void OrOrMaxTakesTheBestCondition()
	{
		StrawberryAchievements ach = Define();
		Assert.Equal(0.1f, Saved(ach, "achievement_buy_all_outfits_one_char"), 4);
		Assert.Equal(0.5f, Saved(ach, "achievement_buy_first_outfit"), 4);

		// Another fruit's first outfit is no better than the best so far.
		ach.TrackEvent(StrawberryAchievements.Event.BuyOutfit, (int)FruitType.Blueberry);
		Assert.Equal(0.5f, Saved(ach, "achievement_buy_first_outfit"), 4);

		ach.TrackEvent(StrawberryAchievements.Event.BuyOutfit, (int)FruitType.Blueberry, 2);
		Assert.Equal(0.3f, Saved(ach, "achievement_buy_all_outfits_one_char"), 4);
		Assert.Equal(1f, Saved(ach, "achievement_buy_first_outfit"), 4);
	}

	[Fact]
	public void ProgressSurvivesSaveAndLoadAndIsNeverLowered()
	{
		StrawberryAchievements ach = Define();
		ach.TrackEvent(StrawberryAchievements.Event.TakePhoto, 3, 2);
		ach.SaveProgress();
		EncryptedPlayerPrefs.Save();
		Assert.DoesNotContain("achievement_photos", File.ReadAllText(Path.Combine(dataPath, "PlayerPrefs.txt")));

		// A new world: the counts and the progress come back from the prefs file.
		EngineHost.Reset();
		ach = Define();
		Assert.Equal(0.4f, Saved(ach, "achievement_photos"), 4);
		ach.TrackEvent(StrawberryAchievements.Event.TakePhoto, 0);
		Assert.Equal(0.6f, Saved(ach, "achievement_photos"), 4);

		// A stored value above what the counts give stays.
		EncryptedPlayerPrefs.SetString("apid0", "achievement_coins");
		EncryptedPlayerPrefs.SetFloat("apv0", 0.9f);
		ach.LoadProgress();
		ach.TrackEvent(StrawberryAchievements.Event.GatherCurrency, 0, 100);
		Assert.Equal(0.9f, Saved(ach, "achievement_coins"), 4);
	}
}
