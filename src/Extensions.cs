using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Extension methods: sprites from textures, and texts looked up in the strings table.
/// </summary>
public static class Extensions
{
	// Marks a text as final: L() gives it back as it is.
	private const char FINAL = '\u0001';

	private static Dictionary<string, string> m_strings;

	public static Sprite ToSprite(this Texture2D texture)
	{
		return Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
	}

	/// <summary>The text of this key in Resources/strings, the key itself when the table lacks it.</summary>
	public static string L(this string key)
	{
		if (key.Length > 0 && key[0] == FINAL)
		{
			return key.Substring(1);
		}
		if (m_strings == null)
		{
			m_strings = new Dictionary<string, string>();
			foreach (string line in Resources.Load<TextAsset>("strings").text.Split('\n'))
			{
				int eq = line.IndexOf('=');
				if (eq > 0)
				{
					m_strings[line.Substring(0, eq)] = line.Substring(eq + 1).TrimEnd('\r').Replace("\\n", "\n");
				}
			}
		}
		string text;
		return m_strings.TryGetValue(key, out text) ? text : key;
	}

	public static string NL(this string text)
	{
		return FINAL + text;
	}
}
