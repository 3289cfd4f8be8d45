/*
 * Raises the mount and its owner's sprites on clients, and runs a dragon-breath particle system
 * during the attack window. Stopping the attack, locally or through the StopAttackAnimation RPC
 * sent to all peers on destroy, detaches the breath, disables its emission and removes the
 * repeating-audio component.
 */
using UnityEngine;

public class DragonMountScript : GenericMountScript 
{
	public ParticleSystem dragonBreathPS;
	public RandomAudioRepeatScript repeatAudio;
	
	protected float mountHeight = 1f;
	
	#region Monoevents
	override protected void Start()
	{
		base.Start();
		
		// The height offset is applied only on clients, so any server-side position keeps its
		// original height.
		if (uLink.Network.isClient)
		{
			// The offset is added to the current local position, raising both the mount and every
			// LWFPlayerAnimatedSprite under the owner by mountHeight, 1 unit.
			this.transform.localPosition += Vector3.up * mountHeight;
			
			foreach (LWFPlayerAnimatedSprite playerNetspriteScript in ownerCharacter.GetComponentsInChildren<LWFPlayerAnimatedSprite>())
			{
				playerNetspriteScript.transform.localPosition += Vector3.up * mountHeight;
			}
		}
	}
	
	public override void PlayMountAttackAnimation()
	{
		base.PlayMountAttackAnimation();
		
		if (dragonBreathPS != null)
			dragonBreathPS.enableEmission = true;
	}
	
	public override void StopMountAttackAnimation()
	{
		base.StopMountAttackAnimation();
		
		StopAttackAnimation();
	}
	
	[RPC]
	public void StopAttackAnimation()
	{
		if (dragonBreathPS != null)
		{
			// The breath is detached so its remaining particles stay where they are instead of
			// vanishing with the mount.
			dragonBreathPS.transform.parent = null;
			dragonBreathPS.enableEmission = false;
		}
		
		if (repeatAudio != null)
			Destroy(repeatAudio);
	}
	
	public override void DestroyThisWeapon()
	{
		this.uLinkNetworkView().RPC("StopAttackAnimation", uLink.RPCMode.All);
		base.DestroyThisWeapon();
	}
	#endregion
}
