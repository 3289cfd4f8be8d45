/*
 * Server-side mount weapon with a short attack window inside a longer lifetime. On the server,
 * Initialize boosts the owner's speed on all peers, tells the other peers to build a proxy
 * attached to the owner, and starts both timers. Update runs only off clients. It ends the attack
 * window, requests a fade animation, and finally dismounts the owner and destroys the weapon. It
 * does the same early if the owner leaves the mountedRacing state. Proxies only mirror these
 * events through RPCs that toggle the owner's mount animation.
 */
using UnityEngine;
using System.Collections;

public class MountBabyLooWeaponScript : WeaponScript
{	
	public GameObject attackPSPrefab;
	public SoundEnum attackSound;
	public float MountAttackDuration = 1f;
	public float MountTotalDuration = 5f;
	public float MountBoostAmount = 0.5f;
	public float MountAcceleration = 1f;
	public float AttackCooldown = 1f;
			
	protected float attackTimer = 0f;
	protected float destroyTimer = 0f;
	protected CharacterAnimationOP characterAnimationOP = null;
	protected CharacterDirectorO characterDirectorO = null;
	protected CharacterStateOPS characterStateOPS = null;
	protected bool hasPlayedDestroyAnimation = false;
	/// <summary>
	/// Fade is requested once destroyTimer drops to this. With MountTotalDuration 5, that is about
	/// 3 seconds after Initialize.
	/// </summary>
	protected float timeBeforeFade = 2f;
	
	public override void Initialize(GameObject OwnerCharacter, int weaponLevel)
	{
		base.Initialize(OwnerCharacter, weaponLevel);
		
		// add the boost
		OwnerCharacter.uLinkNetworkView().RPC("AddSpeedModifierToPlayer", uLink.RPCMode.All, ModifierType.Mount, MountBoostAmount, MountAcceleration, MountAttackDuration);		
				
		// introduce proxy to others
		this.uLinkNetworkView().RPC("InitializeProxy", uLink.RPCMode.Others, OwnerCharacter.uLinkNetworkView().viewID);
		
		// parent self to owner object
		transform.parent = OwnerCharacter.transform;
		// Only the peer that ran Initialize holds this, so only it checks for an early dismount in
		// Update.
		characterStateOPS = OwnerCharacter.GetComponent<CharacterStateOPS>();
		
		// set timers
    	attackTimer = MountAttackDuration;
		destroyTimer = MountTotalDuration;
	}
	
	[RPC]
	public virtual void InitializeProxy(uLink.NetworkViewID ownerViewID)
	{
		// parent self to owner object
		GameObject ownerGO = ClientLogic.instance.GetCharacterFromViewID(ownerViewID);
		transform.parent = ownerGO.transform;
		characterDirectorO = ownerGO.GetComponent<CharacterDirectorO>();	
		characterAnimationOP = ownerGO.GetComponent<CharacterAnimationOP>();
		if(characterAnimationOP != null)
		{
			characterAnimationOP.isMountAttacking = true;
		}
	}
		
	protected override void Update()
	{
		if(uLink.Network.isClient)
		{
			// clients do not run game loop
			return;
		}
			
		// Crossing zero sends MountStopAttacking once. Afterwards attackTimer stays at or below
		// zero, so this branch stays closed and OnTriggerEnter ignores hits.
		if(attackTimer > 0f)
		{
			attackTimer -= Time.deltaTime;
			
			if(attackTimer <= 0f)
			{
				this.uLinkNetworkView().RPC("MountStopAttacking", uLink.RPCMode.Others);
			}			
		}		
		
		if(destroyTimer > 0f)
		{
			destroyTimer -= Time.deltaTime;
			
			if(destroyTimer <= timeBeforeFade)
			{
				// play animation
				if(!hasPlayedDestroyAnimation)
				{
					// The flag keeps the fade RPC to a single send, since destroyTimer stays at or
					// below timeBeforeFade on later frames.
					hasPlayedDestroyAnimation = true;
					this.uLinkNetworkView().RPC("PlayDestroyAnimation", uLink.RPCMode.Others);
				}
			}
			
			if(destroyTimer <= 0f)
			{
				DismountPlayer(ownerCharacter);
				DestroyThisWeapon();				
			}
		}
		
		// if the player goes into a state that dismounts them, then self destruct
		if(characterStateOPS != null && characterStateOPS.characterState != CharacterState.mountedRacing)
		{
			DismountPlayer(ownerCharacter);
			DestroyThisWeapon();
		}
	}
	
	protected override void OnTriggerEnter(Collider iCollider)
	{	
		// don't apply effect once the attack timer has run out
		if(attackTimer <= 0f) return;
			
		base.OnTriggerEnter(iCollider);	
	}
	
	public override void KillPlayer(GameObject Player)
	{
		base.KillPlayer(Player);
		
		// do the attack animation
		Vector3 ppos = Player.transform.position;
		// Only x and y are sent; receiving peers place the effect at a fixed depth.
		Vector2 something = new Vector2(ppos.x, ppos.y);
		this.uLinkNetworkView().RPC("PlayAttackPS", uLink.RPCMode.Others, something);
	}
	
	[RPC]
	public virtual void PlayAttackPS(Vector2 pos)
	{
		if(attackPSPrefab != null)
		{
			// make ps
			Vector3 position = new Vector3(pos.x, pos.y, -0.15f);
			Instantiate(attackPSPrefab, position, Quaternion.identity);
		}
		
		// play sound
		if(attackSound != SoundEnum.none)
		{
			SoundManager.instance.PlaySound(attackSound, gameObject);
		}
	}
	
	[RPC]
	public virtual void MountStopAttacking()
	{
		if(characterAnimationOP != null)
		{
			characterAnimationOP.isMountAttacking = false;		
		}
	}
	
	[RPC]
	public virtual void PlayDestroyAnimation()
	{
		if(characterAnimationOP != null)
		{
			characterAnimationOP.CharacterAnimationMountGoAwaySoon();
		}
	}
	
	/// <summary>
	/// Waits AttackCooldown seconds, then drops the player's view ID from playersHit so that player
	/// can be hit again.
	/// </summary>
	private IEnumerator DoCooldown(GameObject playerHit)
	{
		yield return new WaitForSeconds(AttackCooldown);
		playersHit.Remove(playerHit.uLinkNetworkView().viewID);
	}
}
