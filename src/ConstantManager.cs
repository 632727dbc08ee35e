using UnityEngine;

/// <summary>
/// Game-wide constants: the colour palettes that challenges index, and the coin values.
/// </summary>
public static class ConstantManager
{
	public const int COIN_VALUE = 1;
	public const int COINS_SAVEME = 50;
	public const bool GOD_MODE = false;

	public static readonly Color SHADOW_COLOR = new Color(0f, 0f, 0f, 0.3f);

	// Element colours. Index 20 is the element colour outside challenges.
	public static readonly Color[] COLORS = Palette(
		"e74c3c", "e67e22", "f1c40f", "2ecc71", "1abc9c", "3498db", "9b59b6", "34495e", "c0392b", "d35400",
		"f39c12", "27ae60", "16a085", "2980b9", "8e44ad", "2c3e50", "ff6f91", "845ec2", "00c9a7", "4b4453", "333333");

	// Background colours, indexed like COLORS.
	public static readonly Color[] BK_COLORS = Palette(
		"fdecea", "fdf2e9", "fef9e7", "eafaf1", "e8f8f5", "ebf5fb", "f5eef8", "ebedef", "f9ebea", "fbeee6",
		"fef5e7", "e9f7ef", "e8f6f3", "eaf2f8", "f4ecf7", "eaecee", "ffe9ef", "efe9f7", "e5f9f5", "ececee", "ffffff");

	private static Color[] Palette(params string[] hex)
	{
		Color[] colors = new Color[hex.Length];
		for (int i = 0; i < hex.Length; i++)
		{
			int rgb = System.Convert.ToInt32(hex[i], 16);
			colors[i] = new Color((rgb >> 16) / 255f, (rgb >> 8 & 0xff) / 255f, (rgb & 0xff) / 255f);
		}
		return colors;
	}
}
