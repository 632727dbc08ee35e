// Stand-in for the multiplayer service: there is no multiplayer server here. It records each
// score it was asked to publish.
using System.Collections.Generic;

public class MultiplayerManager
{
	private static MultiplayerManager instance;

	public List<int> PublishedScores = new List<int>();

	public static MultiplayerManager GetInstance()
	{
		if (instance == null)
		{
			instance = new MultiplayerManager();
		}
		return instance;
	}

	public void PublishScore()
	{
		PublishedScores.Add(UserManager.LastScore);
	}
}
