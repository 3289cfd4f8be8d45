/*
 * Plays out a timed boost effect. SetBoostTime sets up each child trail's fade and starts a
 * countdown; when Update runs it down to zero, child particle emission stops and the object is
 * destroyed three seconds later so existing particles can finish.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// Spawn stuffs.
/// </summary>
public class BoostPSHelper : MonoBehaviour {
	
	protected float timer;
	
	protected bool counting;
		
	public void SetBoostTime(float time)
	{
		var trails = GetComponentsInChildren<TrailRendererFadeScript>();
		foreach (var item in trails) 
		{
			item.Initialize(0.5f, time - 0.5f, 1);
		}
		timer = time;
		counting = true;
	}
		

	// Update is called once per frame
	void Update () 
	{
		if (counting == true && timer > 0) 
		{
			timer -= Time.deltaTime;
			// This fires only once, because the outer check needs timer above zero.
			if (timer <= 0) 
			{
				var PSs = GetComponentsInChildren<ParticleSystem>();
				foreach (var item in PSs) 
				{
					item.enableEmission = false;
				}
				StartCoroutine(DelayDestroy(3));
			}
		} 
	}
	
	IEnumerator DelayDestroy(float time)
	{
		yield return new WaitForSeconds(time);
		Destroy(gameObject);
	}
}
