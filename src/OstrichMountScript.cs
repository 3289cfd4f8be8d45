using UnityEngine;

public class OstrichMountScript : GenericMountScript
{
	/// <summary>
	/// base.Start is skipped. Both timers get the full duration, so the attack window and the boost
	/// span the whole mount lifetime.
	/// </summary>
	protected override void Start()
	{
		destroyTimer = MountTotalDuration;
		attackTimer = MountTotalDuration;
		
		if(uLink.Network.isClient && creationSound != null)
		{
			SoundManager.instance.PlaySound(creationSound, gameObject);
		}
		
		// apply speed boost
		ownerStateOPS.AddSpeedModifier(ModifierType.Mount, MountBoostAmount, MountAcceleration, MountTotalDuration);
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
		
		// Invulnerable players return before being recorded, so they can be hit later. Mounted
		// players only lose their mount. Everyone else is tied up for 2.5 seconds.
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
		else
		{
			// hit a player, attack!	
			Player.uLinkNetworkView().RPC("TiePlayerUp", uLink.RPCMode.All, ModifierType.Weapon, -0.9f, -1f, 2.5f);
			Player.uLinkNetworkView().RPC("GetTiedUp", uLink.RPCMode.Others, ItemID.OstrichYarn, 2.5f);
		}
		
		// Recorded after every hit, so the same player is ignored until the cooldown coroutine
		// clears them. Without canHitMultipleTimes, they stay ignored.
		playersHit.Add(Player.uLinkNetworkView().viewID);
		
		// start cooldown timer if hit multiple times
		if(canHitMultipleTimes)
		{
			StartCoroutine(DoWeaponCooldown(Player));
		}
	}

	public override void StopMountAttackAnimation()
	{
		// do nothing for this mount
	}
}
