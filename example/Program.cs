using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using DALTETEC.Core;
using UnityEngine;

/// <summary>
/// Plays the scene from commands on standard input, one a line: "frames N [KEY...]" runs N frames of
/// 1/60 s holding those keys, "click NAME" releases that UI button, "pause" and "resume" pause the
/// application. A status line follows the scene's opening and each command; end of input ends the program.
/// </summary>
public static class Program
{
	const float FrameTime = 1f / 60f;

	public static void Main()
	{
		EngineHost.DataPath = Path.Combine(Path.GetTempPath(), "strawberry-example");
		StrawberryPlayer player = Scene.Build();
		Scene.Pickups();
		Scene.Obstacles();
		// The scene's first half second: the start page shows and the runner's dress loads.
		EngineHost.Frames(30, FrameTime);
		Status(player);
		string line;
		while ((line = Console.ReadLine()) != null)
		{
			string[] words = line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
			if (words.Length == 0)
				continue;
			string error = Run(words);
			if (error != null)
				Console.WriteLine(error);
			else
				Status(player);
		}
	}

	/// <summary>Runs one command; returns an error message, or null when done.</summary>
	static string Run(string[] words)
	{
		switch (words[0])
		{
			case "frames":
				int count;
				if (words.Length < 2 || !int.TryParse(words[1], out count))
					return "usage: frames N [KEY...]";
				List<KeyCode> keys = new List<KeyCode>();
				for (int i = 2; i < words.Length; i++)
				{
					KeyCode key;
					if (!Enum.TryParse(words[i], out key))
						return "unknown key: " + words[i];
					keys.Add(key);
				}
				keys.ForEach(EngineHost.KeyDown);
				EngineHost.Frames(count, FrameTime);
				keys.ForEach(EngineHost.KeyUp);
				return null;
			case "click":
				if (words.Length < 2)
					return "usage: click NAME";
				foreach (UIButton button in UnityEngine.Object.FindObjectsOfType<UIButton>())
				{
					if (button.name == words[1])
					{
						button.Release();
						return null;
					}
				}
				return "no button shown named " + words[1];
			case "pause":
			case "resume":
				EngineHost.ApplicationPause(words[0] == "pause");
				return null;
		}
		return "unknown command: " + words[0];
	}

	static void Status(StrawberryPlayer player)
	{
		UIManager ui = UIManager.Instance;
		List<string> popups = new List<string>();
		foreach (UIPopup popup in ui.PopupStack)
			popups.Add(popup.name);
		Console.WriteLine(string.Format(CultureInfo.InvariantCulture, "page={0} popups=[{1}] meters={2:0.0} coins={3} fruits={4} trasversal={5:0.00} state={6}",
			ui.ActivePage == null ? "-" : ui.ActivePage.name, string.Join(",", popups), player.GetMeters(), player.GetCoins(),
			player.GetFruits(), player.GetComponent<TrackData>().Trasversal, player.GetComponent<StrawberryCharacter>().GetState()));
	}
}
