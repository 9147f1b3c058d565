using System;
using UnityEngine;

/// <summary>
/// Game flow: starts and quits runs on the player and its camera; owns the player camera.
/// </summary>
public class StrawberryGame : Manager<StrawberryGame>
{
	/// <summary>
	/// Sent with the "StartGame" message. Bit 1 is the start scene (three names for it); bit 2 is a
	/// restart after save-me.
	/// </summary>
	[Flags]
	public enum StartGameFlags
	{
		ShowStartScene = 1,
		HasStartSecene = 1,
		WithStartScene = 1,
	}

	/// <summary>
	/// Sent with the "QuitGame" message.
	/// </summary>
	[Flags]
	public enum QuitGameFlags
	{
		ToSaveMe = 1,
	}

	public StrawberryCamera playerCamera;
	public int abtestGroup;

	/// <summary>
	/// Sends StartGame(flags), then StartRunning, to the player and its camera.
	/// </summary>
	public void StartGame(bool showStartScene)
	{
		StrawberryTrack.Instance.world.BeforePlaying();
		Send("StartGame", showStartScene ? StartGameFlags.ShowStartScene : 0);
		Send("StartRunning", null);
	}

	/// <summary>
	/// Sends EndRunning, then QuitGame(no flags), to the player and its camera.
	/// </summary>
	public void QuitGame()
	{
		Send("EndRunning", null);
		Send("QuitGame", (QuitGameFlags)0);
	}

	/// <summary>
	/// Continues a crashed run (the save-me offer taken): QuitGame(ToSaveMe), StartGame with the
	/// save-me bit (2), StartRunning; meters, coins and fruits are kept.
	/// </summary>
	public void SaveMe()
	{
		Send("QuitGame", QuitGameFlags.ToSaveMe);
		Send("StartGame", (StartGameFlags)2);
		Send("StartRunning", null);
	}

	public void EnableCamera()
	{
		playerCamera.camera.enabled = true;
	}

	public void DisableCamera()
	{
		playerCamera.camera.enabled = false;
	}

	void Send(string message, object arg)
	{
		playerCamera.player.gameObject.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
		playerCamera.gameObject.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
	}
}
