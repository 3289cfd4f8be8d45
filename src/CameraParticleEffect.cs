using UnityEngine;

/// <summary>
/// Camera particle effect.
/// </summary>
public class CameraParticleEffect : MonoBehaviour {
	
	/// <summary>
	/// The PS timer.
	/// </summary>
	protected float PSTimer;
	
	/// <summary>
	/// The particle system run time.
	/// </summary>
	public float particleSystemRunTime = 1;
	// Use this for initialization
	void Start () {}
	
	// Update is called once per frame
	void Update () 
	{
		// The timer is never reset, so emission stays off after the first run.
		PSTimer += Time.deltaTime;
		if(PSTimer >= particleSystemRunTime)
		{
			particleSystem.enableEmission = false;
		}
	}
}
