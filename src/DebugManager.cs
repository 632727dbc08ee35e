using UnityEngine;
using System.Globalization;

/// <summary>
/// Debug settings, stored in PlayerPrefs under their own names.
/// </summary>
public static class DebugManager
{
	/// <summary>The stored setting, or default(T) when none is stored.</summary>
	public static T Get<T>(string name)
	{
		string value = PlayerPrefs.GetString(name, null);
		return value == null ? default(T) : (T)System.Convert.ChangeType(value, typeof(T), CultureInfo.InvariantCulture);
	}
}
