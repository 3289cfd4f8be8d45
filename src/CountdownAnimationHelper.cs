/*
 * Shows a 3-2-1-GO countdown with beeps while the client is racing, then starts the stage music.
 * SetCountDownTimer brings the object back from its off-screen spot and arms a timer that Update
 * lowers each frame, reacting as it crosses 3, 2, 1 and 0. An animation-complete callback hides
 * the object after GO, and leaving the Racing state cancels the countdown.
 */
using UnityEngine;
using System.Collections;

public class CountdownAnimationHelper : MonoBehaviour 
{
	public LWFPlayerAnimatedSprite countdownLWF;
	
	public int startFrame3;
	public int startFrame2 = 16;
	public int startFrame1 = 32;
	public int startFrameGO = 48;
	
	public int length3 = 15;
	public int length2 = 15;
	public int length1 = 15;
	public int lengthGO = 15;
	
	public bool hideAfterChange = true;
	
	protected Vector3 onScreenLocalPos;
	protected bool isCountingDown;
	protected float timer;
	
	// Use this for initialization
	void Start () 
	{
		if(countdownLWF == null)
		{
			countdownLWF = GetComponent<LWFPlayerAnimatedSprite>();	
		}
		// The editor position is saved before parking the object 500 units left in world space, so
		// SetCountDownTimer can restore it.
		onScreenLocalPos = transform.localPosition;
		transform.position = Vector3.left * 500;
		StartCoroutine(SetToBlankFrameAfterInitialized());
	
	}
	
	protected IEnumerator SetToBlankFrameAfterInitialized()
	{
		while(!countdownLWF.IsInitialized())
		{
			yield return new WaitForSeconds(0.1f);	
		}
		
		countdownLWF.PlayClipOnce(startFrameGO, lengthGO);
	}
	
	// Update is called once per frame
	void Update () 
	{
		if(isCountingDown)
		{
			if(ClientLogic.instance.clientState != ClientState.Racing)
			{
				isCountingDown = false;
				transform.position = Vector3.left * 500;
				countdownLWF.PlayClipOnce(startFrameGO, lengthGO);
				return;
			}
			
			float newTimer = timer - Time.deltaTime;
			// Checks run in order 0, 1, 2, 3 and only one fires per frame, so a long frame taking
			// the timer from 2.1 to 0.9 plays the "1" clip and skips "2".
			if(timer >= 0 && newTimer < 0)
			{
				isCountingDown = false;
				countdownLWF.PlayClipOnce(startFrameGO, lengthGO);
				// HideAfterGO removes itself from the delegate, so it runs once per GO.
				countdownLWF.animationCompleteDelegate += HideAfterGO;
				
				if(!SoundManager.instance.IsAllMusicMuted() && ClientLogic.instance.currentStage != null)
				{
					if(SoundManager.instance.currentStageMusic != null)
						SoundManager.instance.currentStageMusic.Stop();
					
					AudioClip initialMusicClip = ClientLogic.instance.currentStage.stageStartMusic;
					AudioClip looopingMusicClip = ClientLogic.instance.currentStage.stageMusic;
					
					if(initialMusicClip != null)
					{
						// The start clip plays without looping; the looping clip is used only when
						// there is no start clip.
						SoundManager.instance.currentStageMusic = SoundManager.instance.PlayMusic(initialMusicClip, MusicChannel.Background, false);	
					}
					else if(looopingMusicClip != null)
					{
						SoundManager.instance.currentStageMusic = SoundManager.instance.PlayMusic(looopingMusicClip, MusicChannel.Background);	
					}
				}
			}
			else if(timer >= 1 && newTimer < 1)
			{
				countdownLWF.PlayClipOnce(startFrame1, length1);	
				SoundManager.instance.PlaySound(SoundEnum.Beep1Sound);
			}
			else if(timer >= 2 && newTimer < 2)
			{
				countdownLWF.PlayClipOnce(startFrame2, length2);
				SoundManager.instance.PlaySound(SoundEnum.Beep1Sound);
			}
			else if(timer >= 3 && newTimer < 3)
			{
				countdownLWF.PlayClipOnce(startFrame3, length3);
				SoundManager.instance.PlaySound(SoundEnum.Beep1Sound);
			}
			
			timer = newTimer;
		}
	}
	
	protected void HideAfterGO(int startFrame, int endFrame)
	{
		countdownLWF.animationCompleteDelegate -= HideAfterGO;
		StartCoroutine(HideSoon());
	}

	protected IEnumerator HideSoon()
	{
		yield return new WaitForSeconds(0.1f);
		
		transform.position = Vector3.left * 500;
	}
	
	public void SetCountDownTimer(float timeLeft)
	{
		transform.localPosition = onScreenLocalPos;
		isCountingDown = true;
		// A timeLeft below 3 skips the earlier marks: 1.5 starts at the "1" beep.
		timer = timeLeft;
	}
}
