using UnityEngine;

/// <summary>
/// The overlay over a run, with its pause button.
/// </summary>
public class PurchaseOverlay : MonoBehaviour
{
	public GameObject PauseButton;

	public void SetPauseButton(bool visible)
	{
		PauseButton.SetActive(visible);
	}
}
