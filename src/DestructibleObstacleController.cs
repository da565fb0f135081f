/*
 * Tracks hits on an obstacle: the first Hit hides the sprite, plays a cloud burst and turns off
 * the collider, and golden obstacles also play a particle effect.
 */
using UnityEngine;

public class DestructibleObstacleController : MonoBehaviour {

	public int hits;
	public bool golden;

	private void Awake ()
	{
 		transform.Find("clouds").GetComponent<ParticleSystem>().Stop();
	}

	public void Hit ()
	{
		hits++;
		transform.Find("snake").GetComponent<SpriteRenderer>().enabled = false;
 		transform.Find("clouds").GetComponent<ParticleSystem>().Play();
		// With the collider off, no further collisions reach this obstacle through it.
		GetComponent<BoxCollider2D>().enabled = false;
		if (golden)
		{
 			transform.Find("particles").GetComponent<ParticleSystem>().Play();
		}
	}

	/// <summary>
	/// Returns true once Hit has run at least once: hits 0 gives false, 1 or more gives true.
	/// </summary>
	public bool isDestroyed ()
	{
		if (hits > 0)
		{
			return true;
		}
		return false;
	}

}
