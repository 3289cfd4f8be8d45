/*
 * While the loop is on, plays a random clip from a list again and again through SoundManager, with
 * a randomly varied gap between plays.
 */
using UnityEngine;

public class RandomAudioRepeatScript : MonoBehaviour
{
	public float repeateGap 			= 0.4f;
	public float repeatGapVariance 		= 0.1f;
	public float volume 				= 1.0f;

	public AudioClip[] 	repeatSounds;
	public SoundChannel	soundChannel;	
	public bool 		playSoundOnStart;
	public bool			playAtTransform;
	
	private bool 							isPlaying				= false;	
	private float 							timer					= 0f;	
	
	//============================================================
	// Use this for initialization
	//============================================================
	void Start () 
	{
		if(playSoundOnStart)
		{
			StartLoop();
		}
	}
	
	//============================================================
	// Update is called once per frame
	//============================================================
	void Update () 
	{
		// timer counts down by frame time. When it reaches 0 a clip plays, and the next gap is
		// repeateGap plus a random offset within ±repeatGapVariance; 0.4 ± 0.1 gives 0.3 to 0.5 s.
		if(isPlaying) 
		{
			timer -= Time.deltaTime;
			
			if(timer <= 0f)
			{
				if(playAtTransform)
				{
					// repeatSounds must hold at least one clip.
					SoundManager.instance.PlaySound(repeatSounds[Random.Range(0, repeatSounds.Length)], soundChannel, gameObject);
				}
				else
				{
					SoundManager.instance.PlaySound(repeatSounds[Random.Range(0, repeatSounds.Length)], soundChannel);
				}
				
				timer = repeateGap + Random.Range(-repeatGapVariance, repeatGapVariance);	
			}
		}
	}
	
	public void StartLoop()
	{
		isPlaying = true;
		// Zeroing the timer makes the first sound play on the next Update.
		timer = 0f;
	}
	
	public void StopLoop()
	{
		isPlaying = false;
	}
	
	public bool IsPlaying()
	{
		return isPlaying;
	}
}
