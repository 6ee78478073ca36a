/*
 * Destroys its GameObject m_LifeTime seconds after Start, counted in scaled game time.
 */
using UnityEngine;
using KHD;

public class AutoDestroyer : MonoBehaviour
{
	public float m_LifeTime = 5.0f;
	
	void Start ()
	{
		StartCoroutine(DestroyInNSeconds(m_LifeTime));
	}

	private System.Collections.IEnumerator DestroyInNSeconds(float seconds)
	{
		yield return new WaitForSeconds(seconds);
		Destroy(gameObject);
	}
}
