using UnityEngine;
using System.Collections.Generic;

public class ChainsawWeaponScript : WeaponScript
{
	public float[]			BoostAmount;
	public float[]			BoostAcceleration;
	public float[]			BoostTime;
	
	public	ParticleSystem	bloodPS;
	
	private	float			psTimer;
	private	float			psTime	= 0.3f;
	
	private	Dictionary<GameObject, float>	cutTime;
	private Dictionary<GameObject, CharacterStateOPS>	playerState;
	
	public tk2dSprite	weaponSprite;
	
	
	
	public override void Initialize( GameObject	OwnerCharacter, int	WeaponLevel )
	{
		base.Initialize(OwnerCharacter, WeaponLevel);
		
		//Add the speed boost modifier to the weild character
		float speedAmount = 0.0f;
		float speedAcceleration = 0.0f;
		float speedTime = 0.0f;
		speedAmount 		= 	GetFloatFromLeveledArray(BoostAmount, weaponLevel);
		speedAcceleration 	= 	GetFloatFromLeveledArray(BoostAcceleration, weaponLevel);
		speedTime 			= 	GetFloatFromLeveledArray(BoostTime, weaponLevel);
		
		if( OwnerCharacter != null )
		{
			// The boost is sent to all so every peer applies the same modifier. The weapon lasts
			// exactly as long as the boost.
			OwnerCharacter.uLinkNetworkView().RPC("AddSpeedModifierToPlayer", uLink.RPCMode.All, ModifierType.Weapon, speedAmount, speedAcceleration, speedTime);
		}
		
		//Destroy the weapon after this duration
		DestroyThisWeapon(speedTime);
	}
	
	protected override void Start()
	{
		base.Start();

		cutTime							= new Dictionary<GameObject, float>();
		playerState						= new Dictionary<GameObject, CharacterStateOPS>();
		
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
			// These handlers only destroy on the server, and OnDestroy removes them.
			ownerStateOPS.playerDeathDelegate += DestroyThisWeaponHandler;
			ownerStateOPS.playerIncapacitatedDelegate += DestroyThisWeaponHandler;
			ownerStateOPS.playerFinishedRaceDelegate += DestroyThisWeaponHandler;
		}
	
		if (uLink.Network.isClient)
			SoundManager.instance.PlaySound(SoundEnum.ChainsawOnSound, gameObject);
	}

	/// <summary>
	/// Client side this is cosmetic only: blood and sound. Damage is handled in OnTriggerStay on
	/// the server.
	/// </summary>
	protected override void OnTriggerEnter(Collider iCollider)
	{
		// only called client side

		// show blood
		// is it a solid collider or smth else?
		if (uLink.Network.isServer)
			return;
		
		// get player
		if (iCollider.gameObject.tag == "Player")
		{
			GameObject	player = iCollider.gameObject;
			
			if (player == ownerCharacter)
				return;
			
			// store player state
			if (playerState.ContainsKey(player) == false)
			{
				playerState[player]					= player.GetComponent<CharacterStateOPS>();
			}
			
			// don't hit players that are invulnerable
			if (playerState[player].IsCharacterInvulnerable())
				return;
			
			if (bloodPS != null)
			{
				// Each new touch restarts the 0.3 s blood window that Update counts down.
				psTimer								= psTime;
				bloodPS.Play();
				SoundManager.instance.PlaySound(SoundEnum.ChainsawCutSound, gameObject);
			}
		}
	}
	
	protected void OnTriggerStay(Collider iCollider)
	{
		// only server processes
		if (uLink.Network.isClient)
			return;

		// get player
		if (iCollider.gameObject.tag == "Player")
		{
			GameObject	player = iCollider.gameObject;
			
			if (player == ownerCharacter)
			{
				return;
			}
			
			// don't attack players already hit
			if (playersHit.Contains(player.uLinkNetworkView().viewID))
			{
				return;
			}
			
			// store player state
			if (playerState.ContainsKey(player) == false)
			{
				playerState[player]					= player.GetComponent<CharacterStateOPS>();
			}
			
			// don't attack players that are invulnerable
			if (playerState[player].IsCharacterInvulnerable())
			{
				return;
			}
			
			// A dictionary entry marks the first contact per player, so the slowdown of both the
			// owner and the victim is applied only once per player.
			if (cutTime.ContainsKey(player) == false)
			{
				// slow down the owner briefly and apply speed debuff to player
				cutTime[player]						= 0.0f;
				ownerCharacter.uLinkNetworkView().RPC("AddSpeedModifierToPlayer", uLink.RPCMode.All, ModifierType.Item, -1.0f, -3.0f, 0.2f);
				player.uLinkNetworkView().RPC("AddSpeedModifierToPlayer", uLink.RPCMode.All, ModifierType.Debuff, -1.0f, -3.0f, 0.5f);
			}
			
			cutTime[player]							+= Time.deltaTime;

			// Any frame of contact counts, because the time is positive after the first increment.
			if (cutTime[player] > 0.0f)
			{
				AttackPlayer(player);
			}
		}
	}
	
	protected override void Update ()
	{
		if (ownerAnimationOP != null)
		{
			Vector3 localPos = ownerAnimationOP.GetHeldItemLocalPosition();
			transform.localPosition = localPos;
		}
		
		//Blood
		if (psTimer > 0.0f)
		{
			psTimer -= Time.deltaTime;
			if (psTimer <= 0.0f && bloodPS != null)
				bloodPS.Stop();
		}
	}
	
	public override void OnDestroy()
	{
		if (isAppExiting == true)
			return;
		
		if (bloodPS != null)
			bloodPS.Stop();
		
		//Character got his item back
		if (ownerAnimationOP != null)
		{
			// this will cause the character to run the itemanimations
			ownerAnimationOP.isHoldingItem = false;
		}
		
		// stop listening to player events
		if (ownerStateOPS != null)
		{
			ownerStateOPS.playerDeathDelegate -= DestroyThisWeaponHandler;
			ownerStateOPS.playerIncapacitatedDelegate -= DestroyThisWeaponHandler;
			ownerStateOPS.playerFinishedRaceDelegate -= DestroyThisWeaponHandler;
		}
		
		if (weaponSprite != null)
		{
			GameObject	go = weaponSprite.gameObject;
			// The sprite is detached before the weapon is destroyed so it survives to play the
			// tossed-away animation.
			go.transform.parent = null;
			go.AddComponent(typeof(ChainsawDestroyAnimation));
		}
		
		base.OnDestroy();
	}
	
	private void DestroyThisWeaponHandler()
	{
		if (uLink.Network.isServer)
			DestroyThisWeapon();
	}
}
