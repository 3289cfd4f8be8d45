using UnityEngine;
using System.Collections;


public class FireworkPSScript : MonoBehaviour
{
    public float initialDelay = 0;                      // The time delay before you first see an explosion
	public ParticleSystem PS;
    public float timeBetweenExplosions = 2;             // The time idle between each explosions
	
	// Use this for initialization
	void Start ()
    {
        // Destroy the game object if main explosion is not set
        if (PS == null) Destroy(gameObject);
        
        // The random factor is chosen once, so every interval is the same, between 0.9 and 1.1
        // times timeBetweenExplosions: 2 s gives a value from 1.8 to 2.2.
        InvokeRepeating("DoExplosion", initialDelay, timeBetweenExplosions * Random.Range(0.9F, 1.1F));
	}

	// When the fireworks are ready to go off
	void DoExplosion ()
	{
		StartCoroutine(DoExplosionEnum());
	}
	
	IEnumerator DoExplosionEnum ()
	{
		PS.Emit(1);
		// The sound waits for one particle lifetime so it plays when the emitted rocket ends.
		yield return new WaitForSeconds(PS.startLifetime);

        // play the firework sound
        SoundManager.instance.PlaySound(SoundEnum.FireworkSound, gameObject);
	}
}
