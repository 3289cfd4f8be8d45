/*
 * Uses the generic mount start, then forces acceleration to 1 and sets the attack window to
 * MountAttackDuration. A kill plays an attack animation on other peers, and destruction zeroes the
 * owner's mount speed modifier.
 */
using UnityEngine;

public class PurpleDinoMountScript : GenericMountScript
{
	protected override void Start()
	{
		base.Start();
		
		// override stuff
		MountAcceleration = 1f;
		attackTimer = MountAttackDuration;
	}
	
	public override void KillPlayer(GameObject Player)
	{
		// play attack animation
		this.uLinkNetworkView().RPC("PlayAttackAnimation", uLink.RPCMode.Others);
		
		base.KillPlayer(Player);
	}
	
	public override void OnDestroy()
	{
		ownerStateOPS.AddSpeedModifier(ModifierType.Mount, 0f, 0f, 0f);
		base.OnDestroy();
	}
	
	[RPC]
	public void PlayAttackAnimation()
	{
		PlayMountAttackAnimationOnce();
	}
}
