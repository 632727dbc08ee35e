using UnityEngine;

/// <summary>
/// Holds the screen's overlays and shows or hides them by name.
/// </summary>
public class OverlayManager : MonoBehaviour
{
	public GameObject[] Overlays;

	private static OverlayManager instance;

	public static OverlayManager GetInstance()
	{
		return instance;
	}

	public void Awake()
	{
		instance = this;
	}

	public GameObject GetOverlay(string name)
	{
		return System.Array.Find(Overlays, overlay => overlay.name == name);
	}

	public void SetVisible(bool visible, string name)
	{
		GetOverlay(name).SetActive(visible);
	}
}
