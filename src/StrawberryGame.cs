using System;

/// <summary>Game flow: starts and quits runs; owns the player camera.</summary>
public class StrawberryGame : Manager<StrawberryGame>
{
	/// <summary>Sent with the "StartGame" message. Bit 1 is the start scene (three names for it); bit 2 is a restart after save-me.</summary>
	[Flags]
	public enum StartGameFlags
	{
		ShowStartScene = 1,
		HasStartSecene = 1,
		WithStartScene = 1,
	}

	/// <summary>Sent with the "QuitGame" message.</summary>
	[Flags]
	public enum QuitGameFlags
	{
		ToSaveMe = 1,
	}

	public StrawberryCamera playerCamera;
	public int abtestGroup;

	public void StartGame(bool showStartScene)
	{
	}

	public void QuitGame()
	{
	}

	public void EnableCamera()
	{
	}

	public void DisableCamera()
	{
	}
}
