using UnityEngine;

/// <summary>
/// One entry of the challenge list: a window of a level file, its colours and its rewards. Public
/// fields, so the list can be read with XmlSerializer.
/// </summary>
public class Challenge
{
	public string File;
	public int Index;
	public int StartingPoint;
	public int EndPoint;
	public int BackgroundColor;
	public int PrevColor;
	public int NextColor;
	public int DefaultColor;
	public int Reward;
	public int CompletedReward;

	public bool Completed
	{
		get { return PlayerPrefs.GetInt("CHALLENGE_COMPLETED_" + Index) != 0; }
	}

	public void Complete(MainLogic logic)
	{
		PlayerPrefs.SetInt("CHALLENGE_COMPLETED_" + Index, 1);
	}
}
