/*
 * Turns a weapon use into a timed speed boost for its owner. The server reads per-level boost
 * values, sends a speed modifier to the owner on every peer, and schedules the weapon's
 * destruction after the boost time. The weapon rides attached to the owner's sprite and, on the
 * server, electrocutes players it kills. It tears down early when the owner dies, is incapacitated
 * or finishes the race; Start subscribes to those events and OnDestroy removes the same handlers.
 */
using UnityEngine;
using Network = uLink.Network;
using RPCMode = uLink.RPCMode;

public class RoboDashWeaponScript : WeaponScript
{
	
	public float[] BoostAmount;
	public float[] BoostAcceleration;
	public float[] BoostTime;
	
	public ParticleSystem boostPS;
	public ParticleSystem trailPS;
	
	public AudioClip startSound;
	public AudioClip attackSound;
	
	public override void Initialize(GameObject OwnerCharacter, int WeaponLevel)
	{
		base.Initialize(OwnerCharacter, WeaponLevel);
		
		float boostAmount = 0.0f;
		float boostAcceleration = 0.0f;
		float boostTime = 0.0f;
		
		boostAmount = GetFloatFromLeveledArray(BoostAmount, weaponLevel);
		boostAcceleration = GetFloatFromLeveledArray(BoostAcceleration, weaponLevel);
		boostTime = GetFloatFromLeveledArray(BoostTime, weaponLevel);
		
		if(OwnerCharacter != null)
		{
			OwnerCharacter.uLinkNetworkView().RPC("AddSpeedModifierToPlayer", RPCMode.All, ModifierType.Weapon, boostAmount, boostAcceleration, boostTime);
		}
		
		// The weapon lasts exactly as long as the boost, e.g. a BoostTime of 3 at this level keeps
		// it for 3 s.
		DestroyThisWeapon(boostTime);
		
	}
	
	protected override void Start()
	{
		base.Start();
		
		if(ownerCharacter != null)
		{
			transform.parent = ownerCharacter.transform;
		}
		if (ownerAnimationOP != null) {
			// When the animation helper exists it replaces the owner as parent, so the weapon
			// follows the animated sprite.
			transform.parent = ownerAnimationOP.characterSpriteAnimationHelper.gameObject.transform;
		}

		
		if(ownerStateOPS != null)
		{
			ownerStateOPS.playerDeathDelegate += DestroyThisWeaponHandler;
			ownerStateOPS.playerIncapacitatedDelegate += DestroyThisWeaponHandler;
			ownerStateOPS.playerFinishedRaceDelegate += DestroyThisWeaponHandler;
		}

		if (Network.isClient && (startSound != null)) {
			SoundManager.instance.PlaySound(startSound, gameObject);
				}
	}
	
	protected override void Update()
	{
		
		if(ownerAnimationOP != null)
		{
			Vector3 posToSet = ownerAnimationOP.GetHeldItemLocalPosition();
			// The held-item position is local, relative to the parent chosen in Start.
			transform.localPosition = posToSet;
		}
		
	}
	
	public override void OnDestroy()
	{
		
		//Cleanup Delegates
		if(ownerStateOPS != null)
		{
			ownerStateOPS.playerDeathDelegate -= DestroyThisWeaponHandler;
			ownerStateOPS.playerIncapacitatedDelegate -= DestroyThisWeaponHandler;
			ownerStateOPS.playerFinishedRaceDelegate -= DestroyThisWeaponHandler;
		}
		
		base.OnDestroy();		
	}
	
	public override void KillPlayer(GameObject Player)
	{
		if(Player == null)
		{
			return;
		}
		
		if(Network.isClient)
		{
			return;
		}
		
		float respawnTime = GetRespawnTime();
		
		// Credits the kill to the owner before the victim is electrocuted for the respawn time.
		ServerLogic.instance.IncrementPlayerKillCount(ownerViewID, WeaponID.RoboDash);
		
		Player.uLinkNetworkView().RPC<float>("GetElectrocuted", RPCMode.All, respawnTime);
		
		this.uLinkNetworkView().RPC("RoboDashEffects", RPCMode.All);
		
	}
	
	[RPC]
	public void RoboDashEffects()
	{
		if(Network.isClient && attackSound != null)
		{
			SoundManager.instance.PlaySound(attackSound, gameObject);
		}
	}
	
	private void DestroyThisWeaponHandler()
	{
		if(Network.isServer)
		{
			DestroyThisWeapon(1.0f);
			// Disabling the collider stops further hits during the 1 s before destruction.
			collider.enabled = false;
		}
		if (boostPS != null) {
			// Runs on every peer, so the boost particles stop at once everywhere.
			boostPS.emissionRate = 0;	
		}
		if (trailPS != null) {
			trailPS.emissionRate = 0;	
		}
	}
}
