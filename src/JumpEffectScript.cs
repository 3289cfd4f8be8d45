/*
 * Plays a one-shot tk2d sprite animation. When the clip completes, it hands the object to the
 * registered jumpAnimationDoneDelegate, or destroys the object itself if no delegate is set.
 */
using UnityEngine;

public class JumpEffectScript : MonoBehaviour
{
	public tk2dAnimatedSprite sprite;
	
	public JumpAnimationDoneDelegate jumpAnimationDoneDelegate;
	
	public delegate void JumpAnimationDoneDelegate(GameObject swoosh);
	
	void Start ()
	{
		this.GetComponent<tk2dAnimatedSprite>().animationCompleteDelegate += DestroyAfterAnimation;	
	}
	
	void DestroyAfterAnimation (tk2dAnimatedSprite sender, int clipId)
	{
		// A set delegate takes over cleanup, so the object is not destroyed here in that case.
		if(jumpAnimationDoneDelegate != null)
			jumpAnimationDoneDelegate.Invoke(this.gameObject);
		else
			Destroy (this.gameObject);
	}
	
	public void PlaySwoosh()
	{
		sprite.Play();
	}
}
