/*
 * A speed-boost item that rides with its owner rather than flying. Initialize reads the boost
 * values for the weapon level, sends them as a Weapon speed modifier, and schedules its own
 * destruction after the boost time. Start parents the item to the owner, sets isSuperDashing and
 * subscribes to the owner's death, incapacitation and finish events; OnDestroy undoes both. Update
 * holds it at the owner's held-item point. Attacks use the base class, then tell clients to play
 * hit effects.
 */
using UnityEngine;
using Network = uLink.Network;
using RPCMode = uLink.RPCMode;

public class SuperDashWeaponScript : WeaponScript
{
  //Boost info
  public float[] BoostAmount;
  public float[] BoostAcceleration;
  public float[] BoostTime;

  public ParticleSystem boostPS;
  public ParticleSystem trailPS;

  public GameObject hitPlayerPS;
  public AudioClip startSound;
  public AudioClip attackSound;

  private float timeAlive = 0.0f;
  
  public override void Initialize(GameObject OwnerCharacter, int WeaponLevel)
  {
    base.Initialize(OwnerCharacter, WeaponLevel);

    float BoostAmountFloat = 0.0f;
    float BoostAccelerationFloat = 0.0f;
    float BoostTimeFloat = 0.0f;

    BoostAmountFloat = GetFloatFromLeveledArray(BoostAmount, weaponLevel);
    BoostAccelerationFloat = GetFloatFromLeveledArray(BoostAcceleration, weaponLevel);
    BoostTimeFloat = GetFloatFromLeveledArray(BoostTime, weaponLevel);

    if(OwnerCharacter != null)
    {
      // RPCMode.Others sends the modifier to every peer except the one that makes this call.
      OwnerCharacter.uLinkNetworkView().RPC( "AddSpeedModifierToPlayer", RPCMode.Others, ModifierType.Weapon, BoostAmountFloat, BoostAccelerationFloat, BoostTimeFloat);
    }
    
    // The destroy delay equals the boost time, so the item lasts exactly as long as the boost.
    DestroyThisWeapon(BoostTimeFloat);
  }

  protected override void Start()
  {
    base.Start();
    
    if(ownerCharacter != null)
    {
      transform.parent = ownerCharacter.transform;
    }
    
    if(ownerAnimationOP != null) //Might be null for generic character setup in weapon select
    {
      ownerAnimationOP.isSuperDashing = true;
      // When the animation component exists, this parent overrides the one set just above.
      transform.parent = ownerAnimationOP.characterSpriteAnimationHelper.gameObject.transform;
    }
    
    if(ownerStateOPS != null)
    {
      // The handlers stay attached to the owner until OnDestroy removes them; without that removal
      // the owner's events would still call this destroyed item.
      ownerStateOPS.playerDeathDelegate += DestroyThisWeaponHandler;
      ownerStateOPS.playerIncapacitatedDelegate += DestroyThisWeaponHandler;
      ownerStateOPS.playerFinishedRaceDelegate += DestroyThisWeaponHandler;
    }
    
    if(Network.isClient == true && startSound != null)
    {
      SoundManager.instance.PlaySound(startSound, gameObject);
    }
  }
  
  protected override void Update()
  {
    if(ownerAnimationOP != null)
    {
      Vector3 heldPoint = ownerAnimationOP.GetHeldItemLocalPosition();
      // The local position is set each frame because the parent is the sprite helper and the held
      // point moves with the animation.
      transform.localPosition = heldPoint;
    }

    timeAlive += Time.deltaTime;
  }
  
  public override void OnDestroy()
  { 
    if(ownerStateOPS != null)
    {
      ownerStateOPS.playerDeathDelegate -= DestroyThisWeaponHandler;
      ownerStateOPS.playerIncapacitatedDelegate -= DestroyThisWeaponHandler;
      ownerStateOPS.playerFinishedRaceDelegate -= DestroyThisWeaponHandler;
    }
    
    if(ownerAnimationOP != null)
    {
      ownerAnimationOP.isSuperDashing = false;
    }
    
    base.OnDestroy();
  }
  
  public override void AttackPlayer( GameObject Player)
  {
    base.AttackPlayer(Player);

    this.uLinkNetworkView().RPC( "SuperDashAttackEffects", RPCMode.Others );
  }

  [RPC]
  public void SuperDashAttackEffects()
  {
    if( Network.isClient == true )
    {

      if(attackSound != null)
      {
        SoundManager.instance.PlaySound(attackSound, gameObject);
      }

      // Example: at 0.15 s alive, the attack sound plays but no hit particle spawns.
      if(timeAlive > 0.2f && hitPlayerPS != null)//dont play attack until you know you have been going a while.  Added because destroy on start sync issue when only in boost for a second.
      {
        GameObject go = Instantiate(hitPlayerPS, boostPS.transform.position + Vector3.right * 2f, Quaternion.identity) as GameObject;
        // Parented to boostPS so the hit effect moves with the dash.
        go.transform.parent = boostPS.gameObject.transform;
      }
    }
  }
  
  private void DestroyThisWeaponHandler() 
  {
    if( Network.isServer == true )
    {
      // On the server the collider is also disabled, so no more hits happen during that last
      // second.
      DestroyThisWeapon(1.0f); //Let it hang around for a second so we don't get a destroy weapon error
      collider.enabled = false;
    }

    if(boostPS != null)
    {
      // Particles already emitted still run out their own lifetimes.
      boostPS.emissionRate = 0.0f; //Immediately stop emmitting
    }
    if(trailPS != null)
    {
      trailPS.emissionRate = 0.0f; //Immediately stop emmitting
    }
  }
}
