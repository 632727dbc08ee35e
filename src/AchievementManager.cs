using UnityEngine;

/// <summary>
/// Achievement counters, kept in PlayerPrefs.
/// </summary>
public class AchievementManager
{
	public enum TargetType {Increment, Overwrite, IfLarger};

	private static AchievementManager instance;

	public static AchievementManager GetInstance()
	{
		if (instance == null)
		{
			instance = new AchievementManager();
		}
		return instance;
	}

	/// <summary>Increment adds the value, Overwrite sets it, IfLarger keeps the larger one.</summary>
	public void Track(string name, int value, TargetType type)
	{
		int current = Get(name);
		PlayerPrefs.SetInt("ACH_" + name, type == TargetType.Increment ? current + value : type == TargetType.Overwrite || value > current ? value : current);
	}

	public int Get(string name)
	{
		return PlayerPrefs.GetInt("ACH_" + name);
	}
}
