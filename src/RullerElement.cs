using UnityEngine;

/// <summary>
/// Marks the ruller of the scrolling background.
/// </summary>
public class RullerElement : MonoBehaviour
{
}
