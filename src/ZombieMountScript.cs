/*
 * Zombie mount whose attack variant is picked on the server and mirrored on other peers. The
 * server sends the chosen variant and opens the attack window after 0.7 seconds. Other peers play
 * the matching intro animation, chain into its looped attack, and start a repeating sound after
 * the same delay. Each kill adds a random stun animation and a hit sound. Stopping the attack
 * resets the run loop and sound on other peers.
 */
using UnityEngine;
using System.Collections;

public class ZombieMountScript : GenericMountScript
{
	public AudioClip hitSound;
	public RandomAudioRepeatScript repeatAudioScript;
		
	protected int ZombieAttack;
		
	protected override void Start()
	{
		// The speed boost uses MountAttackDuration rather than the total lifetime.
		ownerStateOPS.AddSpeedModifier(ModifierType.Mount, MountBoostAmount, MountAcceleration, MountAttackDuration);
		destroyTimer = MountTotalDuration;
		
		// play audio on self
		if(uLink.Network.isClient && creationSound != null)
		{
			SoundManager.instance.PlaySound(creationSound, gameObject);
		}
		
		// The integer Random.Range excludes its upper bound, so the variant is 1 or 2. The server
		// keeps it in ZombieAttack, and other peers receive it through StartZombieAttackAnimation.
		if(uLink.Network.isServer)
		{
			// choose zombie attack
			ZombieAttack = Random.Range(1, 3);
			this.uLinkNetworkView().RPC("StartZombieAttackAnimation", uLink.RPCMode.Others, ZombieAttack);
					
			// wait before allowing damage
			StartCoroutine(delayAttack());
		}
	}
	
	private IEnumerator delayAttack()
	{
		// The attack window is opened only after this delay.
		yield return new WaitForSeconds(0.7f);
		
		// update attack time
		attackTimer = MountAttackDuration;		
	}
		
	public override void StopMountAttackAnimation()
	{
		this.uLinkNetworkView().RPC("StopZombieAttackAnimation", uLink.RPCMode.Others);
	}
	
	public override void KillPlayer(GameObject Player)
	{
		base.KillPlayer(Player);
		
		// do a random stunned animation
		if(Random.value < 0.5f)
		{	
			// Random.value below 0.5 picks ScreenCrash, otherwise LaunchBack, a roughly even
			// split; both send zero for the numeric arguments.
			Player.uLinkNetworkView().RPC("GetStunned", uLink.RPCMode.All, StunnedAnimations.ScreenCrash, ModifierType.Other, 0f, 0f, 0f, 0f, false);
		}
		else
		{
			Player.uLinkNetworkView().RPC("GetStunned", uLink.RPCMode.All, StunnedAnimations.LaunchBack, ModifierType.Other, 0f, 0f, 0f, 0f, false);
		}
		
		// play hit sound
		this.uLinkNetworkView().RPC("PlayHitSound", uLink.RPCMode.Others, Player.transform.position);
	}
	
	[RPC]
	public void PlayHitSound(Vector3 position)
	{
		if(hitSound != null)
		{
			SoundManager.instance.PlaySound(hitSound, position);
		}
	}
	
	[RPC]
	public void StartZombieAttackAnimation(int attackAnimation)
	{
		ZombieAttack = attackAnimation;
		
		// Variant 1 plays Special1 then loops Special2; any other value plays Special3 then loops
		// Special4.
		if(ownerAnimationOP != null)
		{
			// set to attack animation
			if(ZombieAttack == 1)
			{
				// state 1
				ownerAnimationOP.myMountScriptLWF.lwfSprite.animationCompleteDelegate += SetToAttackAnimation1;			
				ownerAnimationOP.myMountScriptLWF.PlayAnimationOnce(MountScriptLWF.MountAnimations.Special1, true);
			}
			else
			{
				// state 2
				ownerAnimationOP.myMountScriptLWF.lwfSprite.animationCompleteDelegate += SetToAttackAnimation2;			
				ownerAnimationOP.myMountScriptLWF.PlayAnimationOnce(MountScriptLWF.MountAnimations.Special3, true);			
			}
		}
		
		StartCoroutine(DelaySound());
	}
	
	private IEnumerator DelaySound()
	{
		yield return new WaitForSeconds(0.7f);
		
		// start repeat sound
		if(repeatAudioScript != null)
		{
			repeatAudioScript.StartLoop();
		}
	}
	
	[RPC]
	public void StopZombieAttackAnimation()
	{
		if(ownerAnimationOP != null)
		{
			// reset animation to running
			ownerAnimationOP.myMountScriptLWF.PlayAnimationLooped(MountScriptLWF.MountAnimations.Run, false);
		}
		
		// stop repeat sound
		if(repeatAudioScript != null)
		{
			repeatAudioScript.StopLoop();
		}
	}
	
	public void SetToAttackAnimation1(int startFrame, int endFrame)
	{
		if(ownerAnimationOP != null)
		{	
			// Unsubscribing first makes the handler run once per intro animation.
			ownerAnimationOP.myMountScriptLWF.lwfSprite.animationCompleteDelegate -= SetToAttackAnimation1;		
			ownerAnimationOP.myMountScriptLWF.PlayAnimationLooped(MountScriptLWF.MountAnimations.Special2, true);
		}
	}
	
	
	public void SetToAttackAnimation2(int startFrame, int endFrame)
	{
		if(ownerAnimationOP != null)
		{	
			ownerAnimationOP.myMountScriptLWF.lwfSprite.animationCompleteDelegate -= SetToAttackAnimation2;		
			ownerAnimationOP.myMountScriptLWF.PlayAnimationLooped(MountScriptLWF.MountAnimations.Special4, true);
		}
	}
}
