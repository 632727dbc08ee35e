using UnityEngine;

/// <summary>
/// Moves between screens, one engine level each.
/// </summary>
public class ScreenManager
{
	private static ScreenManager instance;

	public static ScreenManager GetInstance()
	{
		if (instance == null)
		{
			instance = new ScreenManager();
		}
		return instance;
	}

	public void Go(string name)
	{
		Application.LoadLevel(name);
	}

	public string GetScreenName()
	{
		return Application.loadedLevelName;
	}
}
