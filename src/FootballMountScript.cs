/*
 * Keeps its hit window open for the whole ride, tripping unmounted players, and ends with a
 * touchdown blast. The overridden Update drops the base fade animation. Instead, when destroyTimer
 * falls to attackAnimationTime, it plays the attack animation once and starts DoTouchDownAttack.
 * That coroutine clears past hits, widens the trigger sphere to touchdownRadius, switches hits to
 * kills and disables the collider shortly after.
 */
using System.Collections.Generic;
using UnityEngine;

public class FootballMountScript : GenericMountScript 
{
	public ParticleSystem explosionPS;
	public AudioClip explosionSound;
	protected bool isTouchDown;
	protected float attackAnimationTime = .9f;
	protected float touchdownRadius = 10f;
	
	#region Monoevents
	override protected void Start()
	{
		// These are set before base.Start, so the base speed modifier lasts the full ride.
		attackCooldown = 2f;
		MountAttackDuration = MountTotalDuration;
		
		base.Start();
		
		// This is set after base.Start so the hit window spans the ride even when attackOnStart is
		// false.
		attackTimer = MountTotalDuration;
		
	}
	
	override protected void Update()
	{
		if (attackTimer > 0)
		{
			attackTimer -= Time.deltaTime;
			if (attackTimer <= 0)
			{
				StopMountAttackAnimation();
			}
		}
		
		if (destroyTimer > 0)
		{
			destroyTimer -= Time.deltaTime;
			// For example, with MountTotalDuration 5, the touchdown starts at 4.1s. The blast
			// comes .8s later at 4.9s, and the collider is disabled at 5.0s, when the server
			// destroys the mount.
			if (destroyTimer <= attackAnimationTime)
			{
				if (hasPlayedDestroyAnimation == false)
				{
					hasPlayedDestroyAnimation = true;
					PlayMountAttackAnimationOnce();
					
					// The coroutine is started by name so that StopCoroutine with the same string
					// in OnDestroy can stop it.
					StartCoroutine("DoTouchDownAttack");
				}
			}
		}
		
		if (uLink.Network.isServer)
		{
			if (destroyTimer <= 0)
			{
				DismountPlayer(ownerCharacter);
				DestroyThisWeapon();
			}
			if (ownerStateOPS != null && ownerStateOPS.characterState != CharacterState.mountedRacing)
			{
				DestroyThisWeapon();
			}
		}
	}
	
	#endregion
	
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
		else if (isTouchDown)
		{
			// During the touchdown, unmounted players are killed instead of tripped.
			KillPlayer(Player);
		}
		else
		{
			Player.uLinkNetworkView().RPC("GetStunned", uLink.RPCMode.All, StunnedAnimations.TripForward, ModifierType.Other, -2f, -2f, 1f, attackCooldown, true);
		}
		
		playersHit.Add(Player.uLinkNetworkView().viewID);
		
		if (canHitMultipleTimes)
			StartCoroutine(DoWeaponCooldown(Player));
	}
	
	public override void OnDestroy()
	{
		ownerStateOPS.AddSpeedModifier(ModifierType.Mount, 0, 0, 0);
		StopMountAttackAnimation();
		
		// StopCoroutine with a string only stops coroutines that were started by that string,
		// which is why the coroutine is started by name above.
		StopCoroutine("DoTouchDownAttack");
		
		base.OnDestroy();
	}
	
	System.Collections.IEnumerator DoTouchDownAttack()
	{
		yield return new WaitForSeconds(0.8f);
		
		// The list is cleared so players tripped earlier in the ride can still be killed by the
		// blast.
		playersHit.Clear();
		// A 10s cooldown outlasts the remaining .1s of the ride, so the blast hits each player at
		// most once.
		attackCooldown = 10f;
		isTouchDown = true;
		
		SphereCollider collider = GetComponent<SphereCollider>();
		
		if (collider != null)
			collider.radius = touchdownRadius;
		
		if (explosionPS != null)
		{
			// The explosion is detached and timed for removal after 2s so it can outlive the
			// destroyed mount.
			explosionPS.transform.parent = null;
			explosionPS.gameObject.AddComponent<DestroyThisTimed>().DestroyTime = 2;
			
			explosionPS.Play();
		}
		
		if (explosionSound != null && uLink.Network.isClient)
			SoundManager.instance.PlaySound(explosionSound, gameObject.transform.position);
		
		yield return new WaitForSeconds(0.1f);
		
		// The collider is disabled .1s after the blast, leaving a single short kill window at the
		// enlarged radius.
		if (collider != null)
			collider.enabled = false;
	}
}
