using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The skin in Resources/Skin: its vars file of KEY=VALUE lines and its images, read on first use.
/// </summary>
public static class SkinManager
{
	private static Dictionary<string, string> m_vars;
	private static SortedDictionary<string, Texture2D> m_textures;
	private static bool m_bLoaded;

	private static void Load()
	{
		if (m_vars != null)
		{
			return;
		}
		m_vars = new Dictionary<string, string>();
		m_textures = new SortedDictionary<string, Texture2D>(System.StringComparer.Ordinal);
		TextAsset vars = Resources.Load<TextAsset>("Skin/vars");
		if (vars != null)
		{
			foreach (string line in vars.text.Split('\n'))
			{
				int eq = line.IndexOf('=');
				if (eq > 0)
				{
					m_vars[line.Substring(0, eq).Trim()] = line.Substring(eq + 1).Trim();
				}
			}
			m_bLoaded = true;
		}
		foreach (Texture2D texture in Resources.LoadAll<Texture2D>("Skin"))
		{
			m_textures[texture.name] = texture;
		}
	}

	public static bool IsLoaded()
	{
		Load();
		return m_bLoaded;
	}

	public static bool HasVar(string key)
	{
		Load();
		return m_vars.ContainsKey(key);
	}

	public static string GetVar(string key)
	{
		Load();
		string value;
		return m_vars.TryGetValue(key, out value) ? value : null;
	}

	/// <summary>The skin's images whose names start with prefix, in name order.</summary>
	public static List<Sprite> GetAllSprites(string prefix)
	{
		Load();
		List<Sprite> sprites = new List<Sprite>();
		foreach (KeyValuePair<string, Texture2D> pair in m_textures)
		{
			if (pair.Key.StartsWith(prefix, System.StringComparison.Ordinal))
			{
				sprites.Add(pair.Value.ToSprite());
			}
		}
		return sprites;
	}

	public static bool HasTexture(string name)
	{
		Load();
		return m_textures.ContainsKey(name);
	}

	public static Texture2D GetTexture(string name)
	{
		Load();
		return m_textures[name];
	}
}
