/*
 * Stops the child particle systems while the main camera is more than 100 units away along x, and
 * plays them again once it comes back within range.
 */
using UnityEngine;

public class PsInRangeScript : MonoBehaviour 
{
	
	private Transform cameraTran;
	private ParticleSystem[] PSGO;
	private bool PSPlaying = true;
	
	/// <summary>
	/// One threshold serves both directions; at exactly 100 units the current state is kept.
	/// </summary>
	private float PS_DIS = 100f;
	
	// Use this for initialization
	void Start () 
	{
		cameraTran = (Camera.mainCamera.gameObject.transform);
		
		if(GetComponentsInChildren<ParticleSystem>() != null)
		{
			PSGO = GetComponentsInChildren<ParticleSystem>();
			
			// Checked once at start, so effects far from the camera never begin playing.
			if(Mathf.Abs(cameraTran.position.x - transform.position.x) > PS_DIS)
			{
				
				foreach(var ps in PSGO)
				{
					ps.Stop();
				}
				PSPlaying = false;
			}
		}
	}
	
	// Update is called once per frame
	void Update () 
	{
		if(cameraTran != null && PSGO != null)
		{
			if(!PSPlaying)
			{
				if(Mathf.Abs(cameraTran.position.x - transform.position.x) < PS_DIS)
				{				
					foreach(var ps in PSGO)
					{
						ps.Play();
					}
					PSPlaying = true;
				}
			}
			else
			{
				if(Mathf.Abs(cameraTran.position.x - transform.position.x) > PS_DIS)
				{				
					foreach(var ps in PSGO)
					{
						ps.Stop();
					}
					PSPlaying = false;
				}
			}
		}
	}
}
