using UnityEngine;

public class WheelchairMountScript : GenericMountScript
{
	public ParticleSystem explosionPS;
	public AudioClip explosionSound;
	
	protected bool isTouchDown = false;
	protected float attackAnimationTime = 0.9f;
	protected float touchdownRadius = 10f;
	
	protected override void Start()
	{
		// overrides
		attackCooldown = 2f;
		// Set before base.Start so base sees the full duration. attackTimer is set again
		// afterwards so it wins over base.
		MountAttackDuration = MountTotalDuration;
		
		base.Start();	
		
		// then override some more
		attackTimer = MountTotalDuration;	// which makes the attack run the whole course
	}
	
	public override void AttackPlayer(GameObject Player)
	{
		// only server logic
		if(uLink.Network.isClient)
		{
			return;
		}
		
		// already hit
		if(playersHit.Contains(Player.uLinkNetworkView().viewID))
		{
			return;
		}
		
		// don't attack owner
		if(Player.uLinkNetworkView().viewID == ownerViewID)
		{
			return;
		}
		
		CharacterStateOPS playerStateOPS = Player.GetComponent<CharacterStateOPS>();
		
		// check for invulnerability
		if(playerStateOPS.IsCharacterInvulnerable())
		{
			// invulnerable, do nothing
			return;
		}
		else if(playerStateOPS.IsCharacterMounted())
		{
			DismountPlayer(Player);
		}
		else if(isTouchDown)
		{
			// Touchdown hits kill. Otherwise, players trip and are stunned for attackCooldown,
			// which is 2s here.
			KillPlayer(Player);
		}
		else
		{
			Player.uLinkNetworkView().RPC("GetStunned", uLink.RPCMode.All, StunnedAnimations.TripForward, ModifierType.Other, -2f, -2f, 1f, attackCooldown, true);
		}
		
		playersHit.Add(Player.uLinkNetworkView().viewID);
		
		// start cooldown timer if hit multiple times
		if(canHitMultipleTimes)
		{
			StartCoroutine(DoWeaponCooldown(Player));
		}
	}
}
