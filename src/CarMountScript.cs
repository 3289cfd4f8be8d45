/*
 * Fires a delayed missile attack, with animations that chain back to running. After base setup,
 * the server alone waits timeUntilAttack seconds, asks the other peers to run DoAttack for visuals
 * and spawns a missile salvo above the owner. StopMountAttackAnimation plays Special1 and DoAttack
 * plays Special2. Each hooks SetToRunAnimation so the mount returns to its looping Run animation
 * when the clip ends. Contact with unmounted players stuns them instead of killing them.
 */
using System.Collections.Generic;
using UnityEngine;

public class CarMountScript : GenericMountScript 
{
	public ParticleSystem burstPS;
	public AudioClip shootSound;
	public AudioClip transformSound;
	protected float timeUntilAttack = 4.0f;
	
	#region Monoevents
	override protected void Start()
	{
		base.Start();
		// This is set after base.Start, so it replaces the .5 default from
		// uLink_OnNetworkInstantiate. It governs both the stun value sent in AttackPlayer and how
		// long DoWeaponCooldown keeps a player in playersHit.
		attackCooldown = 2f;
		
		if (uLink.Network.isServer)
		{
			StartCoroutine(DelayAttack());
		}
	}
	#endregion
	
	System.Collections.IEnumerator DelayAttack()
	{
		yield return new WaitForSeconds(timeUntilAttack);
		// RPCMode.Others keeps the server from running DoAttack itself, so the animation,
		// particles and shoot sound play only on the receiving peers.
		this.uLinkNetworkView().RPC("DoAttack", uLink.RPCMode.Others);
		// The salvo spawns 2 units above the owner's current position.
		WeaponHandler.CreateWeapon(WeaponID.MissileSalvo, 0, ownerCharacter, ownerCharacter.transform.position + Vector3.up * 2f);
	}
	
	public override void StopMountAttackAnimation()
	{
		if (ownerAnimationOP != null)
		{
			// The handler is subscribed before the one-shot clip starts, so it is already attached
			// when that clip completes.
			ownerAnimationOP.myMountScriptLWF.lwfSprite.animationCompleteDelegate += SetToRunAnimation;
			ownerAnimationOP.myMountScriptLWF.PlayAnimationOnce(MountScriptLWF.MountAnimations.Special1, true);
		}
		
		if (uLink.Network.isClient && transformSound != null)
			SoundManager.instance.PlaySound(transformSound, this.transform.position);
	}
	
	protected void SetToRunAnimation(int startFrame, int endFrame)
	{
		if (ownerAnimationOP != null)
		{
			// The handler removes itself, so one subscription yields one switch back to Run.
			// Otherwise every later completed clip would also restart Run.
			ownerAnimationOP.myMountScriptLWF.lwfSprite.animationCompleteDelegate -= SetToRunAnimation;
			ownerAnimationOP.myMountScriptLWF.PlayAnimationLooped(MountScriptLWF.MountAnimations.Run, false);
		}
	}
	

	[RPC]
	public void DoAttack()
	{
		// This is null-checked because ownerAnimationOP stays null when the owner character was
		// not found at network instantiation.
		if (ownerAnimationOP != null)
		{
			ownerAnimationOP.myMountScriptLWF.lwfSprite.animationCompleteDelegate += SetToRunAnimation;
			ownerAnimationOP.myMountScriptLWF.PlayAnimationOnce(MountScriptLWF.MountAnimations.Special2, true);
		}
		
		if (burstPS != null)
			burstPS.Play();
		
		
		
		
		// The sound plays only on clients, but burstPS above plays wherever DoAttack runs.
		if (uLink.Network.isClient && shootSound != null)
			SoundManager.instance.PlaySound(shootSound, transform.position);
	}
	#region Attack and kill player
	public override void AttackPlayer(GameObject Player)
	{
		if (uLink.Network.isClient)
			return;
		
		if (playersHit.Contains(Player.uLinkNetworkView().viewID))
			return;
		
		if (Player.uLinkNetworkView().viewID == ownerViewID)
			return;
		
		CharacterStateOPS charState = Player.GetComponent<CharacterStateOPS>();
		
		if (charState.IsCharacterInvulnerable())
			return;
		
		if (charState.IsCharacterMounted())
		{
			DismountPlayer(Player);
		}
		else
		{
			// Unmounted targets are stunned rather than killed. The stun carries attackCooldown,
			// the same 2s that later lets this player be hit again.
			Player.uLinkNetworkView().RPC("GetStunned", uLink.RPCMode.All, StunnedAnimations.TripBackward, ModifierType.Other, -1000f, -1000f, .6f, attackCooldown, true);
		}
		
		// The hit is recorded so that OnTriggerStay, which fires every physics step, cannot hit
		// the same player again immediately.
		playersHit.Add(Player.uLinkNetworkView().viewID);
		
		if (canHitMultipleTimes)
			StartCoroutine(DoWeaponCooldown(Player));
	}
	#endregion
}
