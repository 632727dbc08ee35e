using UnityEngine;

/// <summary>
/// Tells whether its trigger overlaps anything, by counting trigger enters and exits.
/// </summary>
public class CollisionDetector : MonoBehaviour
{
	private int m_nCollisions;

	public void OnTriggerEnter2D(Collider2D other)
	{
		m_nCollisions++;
	}

	public void OnTriggerExit2D(Collider2D other)
	{
		m_nCollisions--;
	}

	public bool InCollision()
	{
		return m_nCollisions > 0;
	}
}
