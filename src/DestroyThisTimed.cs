/*
 * Destroys its GameObject DestroyTime seconds after Start; zero or negative values keep it alive.
 */
using UnityEngine;
using System.Collections;

public class DestroyThisTimed : MonoBehaviour
{
	public float DestroyTime;
	
	void Start ()
	{
		if (DestroyTime > 0)
			StartCoroutine(destroyThis());
	}
	
	private IEnumerator destroyThis()
	{
		yield return new WaitForSeconds(DestroyTime);
		Destroy(this.gameObject);
	}
}
