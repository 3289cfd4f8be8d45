/*
 * Plays the whole clip of an LWF sprite once as soon as the sprite is initialized, then stops it
 * when the clip completes.
 */
using UnityEngine;
using System.Collections;

public class EggHatchLWFScript : MonoBehaviour
{
	public LWFPlayerAnimatedSprite lwfSprite;
    protected void Start()
    {
		lwfSprite.animationCompleteDelegate += animationCompleteHandler;
		StartCoroutine(WaitForInit());
    }
	
	protected void OnDestroy()
	{
		lwfSprite.animationCompleteDelegate -= animationCompleteHandler;
	}
	
	
	protected IEnumerator WaitForInit()
	{
		if (!lwfSprite.IsInitialized())
		{
			// keep waiting until the sprite is initalized
    		yield return new WaitForSeconds(0.1f); 
		}
		
		PlayCurrentAnimation();
	}
	
	public void PlayCurrentAnimation()
	{
		// WaitForInit waits only 0.1 s, so this check and that coroutine poll each other until
		// initialization finishes.
		if (!lwfSprite.IsInitialized())
		{
			StartCoroutine(WaitForInit());
			return;
		}
		
		lwfSprite.PlayClipOnce(0, lwfSprite.meshes.Length -1);
    }
	
	protected void animationCompleteHandler(int startFrame, int endFrame)
	{
		lwfSprite.Stop();
	}
}
