using UnityEngine;

/// <summary>
/// Trail renderer fade script.
/// 
/// FACTS:
/// trailrenderer alpha fade fades very fast, so we're just going to use the tint alpha in the sane shader
/// trail renderer tint overrides vertex colors
/// </summary>
public class TrailRendererFadeScript : MonoBehaviour 
{
	public float fadeInTime = 0.1f;
	public float stayTime = 1.0f;
	public float fadeOutTime = 0.7f;
	protected TrailRenderer thisTrail;
	protected float timeElapsed;
	protected float timeElapsedLast;
	protected float percent;
	protected bool isActive = false;
	public bool fadeOnStart;

	protected void Start()
	{
		thisTrail = GetComponent<TrailRenderer>();

		if(thisTrail == null)
		{
			Destroy(this);
		}
		if(fadeInTime <= 0.0f)
		{
			// Keeps the fade-in division away from zero.
			fadeInTime = 0.01f;
		}

		percent = timeElapsed/fadeInTime;
		if(fadeOnStart)
		{
			thisTrail.material.SetColor("_TintColor", Color.clear);
			isActive = true;
		}
	}
	
	public void Initialize(float FadeInTime, float StayTime, float FadeOutTime)
	{
		// Resets both clocks so the full in, stay, out cycle plays again.
		timeElapsed = 0.0f;
		timeElapsedLast = 0.0f;
		fadeInTime = FadeInTime;
		stayTime = StayTime;
		fadeOutTime = FadeOutTime;
		isActive = true;
	}

	public void Stop()
	{//skip past stayTime so it fades out
		// Jumps straight to the fade-out phase. A trail already fading is left alone.
		if(timeElapsed < fadeInTime + stayTime)
		{
			timeElapsed = fadeInTime + stayTime; 
		}
	}
	
	void Update ()
	{
		if(isActive)
		{
			timeElapsed += Time.deltaTime;
			// Phases run fade in to alpha 1, hold white for stayTime, fade out, then stop
			// updating.
			if(timeElapsed <= fadeInTime)
			{	//fade in
				percent = timeElapsed/fadeInTime;
				thisTrail.material.SetColor("_TintColor", new Color(1.0f, 1.0f, 1.0f, percent));
			}
			else if(timeElapsed < (fadeInTime + stayTime))
			{//override color to full, stay stationary
				thisTrail.material.SetColor("_TintColor", Color.white);
			}
			else if(timeElapsed <(fadeInTime + stayTime + fadeOutTime))
			{//fade out
				timeElapsedLast += Time.deltaTime;
				// timeElapsedLast counts only fade-out time, so alpha starts at 1 however far the
				// phase was overshot. With fadeOutTime 0.7, 0.35 s in gives alpha 0.5.
				percent = 1.0f - (timeElapsedLast/fadeOutTime);
				thisTrail.material.SetColor("_TintColor", new Color(1.0f, 1.0f, 1.0f, percent));
			}
			else
			{//stop fading
				isActive = false;
			}
		}
	}
}
