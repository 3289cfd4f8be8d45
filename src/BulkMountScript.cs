/*
 * Gives the rider a short freeze, a brief hit window with explosion effects, and then a speed
 * boost. Start replaces the base Start completely and passes the timing to the DelayedBoost
 * coroutine.
 */
using System.Collections.Generic;
using UnityEngine;

public class BulkMountScript : GenericMountScript 
{
	public ParticleSystem explosionPS;
	public AudioClip explosionSound;

	#region Monoevents
	override protected void Start()
	{
		PlayMountAttackAnimationOnce();
		
		destroyTimer = MountTotalDuration;

		if (uLink.Network.isClient && creationSound != null)
			SoundManager.instance.PlaySound(creationSound, this.gameObject);

		// The -10000 modifier lasts .3s. That matches the .1s and .2s waits in DelayedBoost, which
		// adds the real boost afterwards.
		ownerStateOPS.AddSpeedModifier(ModifierType.Mount, -10000, -10000, .3f);
		StartCoroutine(DelayedBoost());
	}
	#endregion
	
	System.Collections.IEnumerator DelayedBoost()
	{
		yield return new WaitForSeconds(.1f);
		
		// Setting attackTimer to .1 lets OnTriggerStay hit players for a tenth of a second,
		// counted down by the base Update.
		attackTimer = .1f;
		if (uLink.Network.isClient)
		{
			Camera.mainCamera.GetComponent<CameraScript>().ShakeCamera(1f, .025f);
			
			if (explosionPS != null)
				explosionPS.Play();
			
			if (explosionSound != null)
				SoundManager.instance.PlaySound(explosionSound, this.gameObject);
		}
		
		yield return new WaitForSeconds(.2f);
		
		ownerStateOPS.AddSpeedModifier(ModifierType.Mount, MountBoostAmount, 2, MountAttackDuration);
	}
	
	/// <summary>
	/// This is left empty, so when the base Update's attackTimer runs out, no stop call reaches the
	/// owner's animation.
	/// </summary>
	public override void StopMountAttackAnimation()
	{
		
	}
}
