/*
 * Tunes a hover board's star particles, trail and dots by level, and plays its teardown effects.
 */
using UnityEngine;

public class HoverBoardHelper : MonoBehaviour {

	public GameObject dotsPS;
	public GameObject trailGO;
	public ParticleSystem star1;
	public ParticleSystem star2;
	public ParticleSystem smoke1;
	public ParticleSystem smoke2;


	public void InitializeHoverBoard(int level)
	{
		if(level==0)
		{
			// At level 0, star1's lifetime is halved and star2 receives that same value, not half
			// of its own.
			float tempFloat = star1.startLifetime;
			tempFloat /= 2;
			star1.startLifetime = tempFloat;
			star2.startLifetime = tempFloat;
		}

		if(level >= 2)
			trailGO.SetActive(true);

		// Only exactly level 2 cuts the trail time to a third; level 3 and above keep the full
		// trail time.
		if(level == 2)
			trailGO.GetComponent<TrailRenderer>().time /= 3;


		if(level >= 4)
			dotsPS.SetActive(true);
	}

	public void PlayDestroyAnimation()
	{
		trailGO.SetActive(false);
		
		if(dotsPS.activeSelf)
			dotsPS.particleSystem.Stop();

		star1.Stop();
		star2.Stop();
		smoke1.Play();
		smoke2.Play();
	}
}
