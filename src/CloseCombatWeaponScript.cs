using UnityEngine;

/// <summary>
/// Held melee weapon: it boosts the wielder for BoostTime, then drops its sprite.
/// </summary>
public class CloseCombatWeaponScript : WeaponScript
{
	public float[]			BoostAmount;
	public float[]			BoostAcceleration;
	public float[]			BoostTime;
	
	public tk2dSprite		weaponSprite;
	
	public override void Initialize( GameObject	OwnerCharacter, int	WeaponLevel )
	{
		base.Initialize(OwnerCharacter, WeaponLevel);
		
		//Add the speed boost modifier to the weild character
		float speedAmount = 0.0f;
		float speedAcceleration = 0.0f;
		float speedTime = 0.0f;
		speedAmount 		= 	GetFloatFromLeveledArray(BoostAmount, WeaponLevel);
		speedAcceleration 	= 	GetFloatFromLeveledArray(BoostAcceleration, WeaponLevel);
		speedTime 			= 	GetFloatFromLeveledArray(BoostTime, WeaponLevel);
		
		if( OwnerCharacter != null )
		{
			OwnerCharacter.uLinkNetworkView().RPC("AddSpeedModifierToPlayer", uLink.RPCMode.All, ModifierType.Weapon, speedAmount, speedAcceleration, speedTime);
		}
		
		//Destroy the weapon after this duration
		DestroyThisWeapon(speedTime);
	}
	
	protected override void Start()
	{
		base.Start();
		
		// parent to the weapon-wielding character
		if (ownerCharacter != null)
			transform.parent = ownerCharacter.transform;
		if (ownerAnimationOP != null)
		{
			// this will cause the character to not run the itemanimations
			ownerAnimationOP.isHoldingItem = true;
			
			// offset to hands
			transform.parent = ownerAnimationOP.characterSpriteAnimationHelper.gameObject.transform;
		}
		
		// end effect when something happens to the owner
		if (ownerStateOPS != null)
		{
			ownerStateOPS.playerDeathDelegate += DestroyThisWeaponHandler;
			ownerStateOPS.playerIncapacitatedDelegate += DestroyThisWeaponHandler;
			ownerStateOPS.playerFinishedRaceDelegate += DestroyThisWeaponHandler;
		}
	}
	
	protected override void Update ()
	{
		if (ownerAnimationOP != null)
		{
			Vector3 localPos = ownerAnimationOP.GetHeldItemLocalPosition();
			transform.localPosition = localPos;
		}
	}
	
	public override void OnDestroy()
	{
		if (isAppExiting == true)
			return;
		
		// stop listening to player events
		if (ownerStateOPS != null)
		{
			ownerStateOPS.playerDeathDelegate -= DestroyThisWeaponHandler;
			ownerStateOPS.playerIncapacitatedDelegate -= DestroyThisWeaponHandler;
			ownerStateOPS.playerFinishedRaceDelegate -= DestroyThisWeaponHandler;
		}
		
		if (ownerAnimationOP != null)
		{
			//Character got his item back
			ownerAnimationOP.isHoldingItem = false;
		}
		
		if (weaponSprite != null)
		{
			//drop the weapon to the ground
			GameObject	go = weaponSprite.gameObject;
			go.transform.parent = null;
			// The sprite is detached first, or it would be destroyed along with the weapon.
			go.AddComponent(typeof(ChainsawDestroyAnimation));
		}
		
		base.OnDestroy();
	}
	
	private void DestroyThisWeaponHandler()
	{
		// Only the server destroys, so the destruction replicates from one authority.
		if (uLink.Network.isServer)
			DestroyThisWeapon();
	}
}
