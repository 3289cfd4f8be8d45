/*
 * A slime projectile that flies in a spinning arc while the server decides what it hits and tells
 * the other peers how to finish it. Start pushes it up and forward from the shooter. On clients it
 * also starts a looping flight sound. Update adds gravity to the motion for as long as doUpdate
 * stays set. Only the server handles triggers, and it allows one hit per shot: a player is slowed
 * or dismounted through AttackPlayer, while ground and hazards make it drop its collider and send
 * a stick RPC. Each stick handler clears doUpdate, plays the hit sound and spawns effects on
 * clients. On ground hits the goo can stay in place as a slow trap.
 */
using UnityEngine;
using Network = uLink.Network;
using RPCMode = uLink.RPCMode;

public class SlimeGunWeaponScript : WeaponScript
{
	/// <summary>
	/// Horizontal speed in units per second, constant for the whole flight; only the vertical part
	/// changes, through verticalVelocity.
	/// </summary>
	public float speed = 45.0f;
  public float rotationSpeed = 180.0f;
  public float launchUpVelocity = 30.0f;
  public float gravity = 20.0f;
  public float xOffset = 0.0f; 
  public float yOffset = 0.0f; 
  /// <summary>
  /// Degrees, accumulated without wrapping; Update rebuilds the rotation from it each frame.
  /// </summary>
  protected float currentAngle;
  protected float verticalVelocity = 0.0f;
  /// <summary>
  /// Cleared by every RPC handler below so a stuck or landed shell stops moving and spinning.
  /// </summary>
  protected bool doUpdate = true;
  
  protected bool hasKilledPlayer = false;
  public GameObject eggImage;
  public string hitImageName;
  
  public GameObject playerEggDripPS;
  public GameObject eggSlowTrap;

  protected AudioSource flyingSource;
  protected AudioSource throwingSource;

  //Slow info
  public float[] SlowAmount;
  /// <summary>
  /// Read by SlowPlayer at weaponLevel through GetFloatFromLeveledArray; the three values are sent
  /// together as one speed modifier.
  /// </summary>
  public float[] SlowAcceleration;
  public float[] SlowTime;
  
  protected override void Start()
  {
    base.Start();
    if(Network.isClient == true)
    {
      flyingSource = SoundManager.instance.PlaySound( SoundEnum.Swing1Sound, gameObject);
      if(flyingSource != null)
      {
        flyingSource.loop = true;
      }
    }

    // The offset uses world axes, so the shell always starts 2.5 units right of and 1 unit above
    // its spawn point, whatever the spawn rotation.
    transform.position += ( Vector3.right * 2.5f ) + Vector3.up;
    currentAngle = transform.rotation.eulerAngles.z; //Store the starting angle so we can add to it for our rotation

    // Added rather than assigned, so any vertical velocity set before Start adds to the launch
    // boost.
    verticalVelocity += launchUpVelocity; //Give it a boost into the air above the player when they shot it 

    if(Network.isClient == true)
    {
      SoundManager.instance.PlaySound( SoundEnum.Swing1Sound, transform.position);
    }
  }

  protected override void Update()
  {
    if( doUpdate == true )
    {
      base.Update(); //Destroys if its too old 
      
      // Velocity is lowered before it moves the position. With launchUpVelocity 30 and gravity 20,
      // the shell rises for about 1.5 s and peaks near 30*1.5 - 0.5*20*1.5² = 22.5 units above its
      // start.
      verticalVelocity -= gravity * Time.deltaTime; //Subtract the gravity from the velocity, then add it to the position. 

      Vector3 position = transform.position;
      position.x += speed * Time.deltaTime;
      position.y += verticalVelocity * Time.deltaTime;
      transform.position = position;

      currentAngle += rotationSpeed * Time.deltaTime;
      transform.rotation = Quaternion.AngleAxis( currentAngle, Vector3.back);
    }
  }
  
  protected override void OnTriggerEnter(Collider iCollider)
  {
    if(Network.isClient == true)
    {
      return;
    }

    // Once any player has been recorded, all later contacts are ignored.
    if( playersHit.Count > 0 )
    {
      return;
    }

    if( iCollider.gameObject.tag == "Player" )
    {
      AttackPlayer( iCollider.gameObject);
    }
    else if( iCollider.gameObject.tag == "StageGround" )
    {
      // Removing this projectile's own collider stops further trigger calls while the RPC travels.
      Destroy( collider );

      // Only the other peers run the handler. ownerViewID goes along so the client whose character
      // fired can claim the slow trap.
      networkView.RPC( "DestroyAndStickInGround", RPCMode.Others, transform.position, ownerViewID);
    }
    else if(iCollider.gameObject.tag == "Hazard")
    {
      Destroy( collider );
      
      networkView.RPC( "DestroyAndStickInHazard", RPCMode.Others, transform.position);
    }
  }

  public override void AttackPlayer( GameObject Player)
  {    
    if(Network.isClient == true)
    {
      return;
    }

    // playersHit holds network view IDs, not GameObjects.
    if(playersHit.Contains(Player.uLinkNetworkView().viewID) == true)
    {
      //Don't hit a player twice.
      return;
    }

    if(Player.uLinkNetworkView().viewID == ownerViewID)
    {
      return;
    }
    
    CharacterStateOPS characterStats = Player.GetComponent<CharacterStateOPS>();
    if(characterStats.IsCharacterInvulnerable() == true)
    {
      return;
    }

    // Mounted players are knocked off their mount instead of being slowed.
    if(characterStats.IsCharacterMounted() == false)
    {
      SlowPlayer(Player);
    }
    else
    {
      DismountPlayer(Player);
    }
    
    // Recorded in both branches, which also makes OnTriggerEnter ignore every later contact.
    playersHit.Add(Player.uLinkNetworkView().viewID);
  }

  public void SlowPlayer(GameObject Player)
  {
    // The clients attach the drip effects and destroy their copy; this call itself does not
    // destroy the server's copy.
    this.uLinkNetworkView().RPC( "DestroyAndStickToCharacter", RPCMode.Others, Player.uLinkNetworkView().viewID);

    float SlowAmountFloat = 0.0f;
    float SlowAccelerationFloat = 0.0f;
    float SlowTimeFloat = 0.0f;

    SlowAmountFloat = GetFloatFromLeveledArray(SlowAmount, weaponLevel);
    SlowAccelerationFloat = GetFloatFromLeveledArray(SlowAcceleration, weaponLevel);
    SlowTimeFloat = GetFloatFromLeveledArray(SlowTime, weaponLevel);

    // RPCMode.Owner delivers the modifier only to the peer that owns the hit player's view, with
    // ModifierType.Item.
    Player.uLinkNetworkView().RPC( "AddSpeedModifierToPlayer", RPCMode.Owner, ModifierType.Item, SlowAmountFloat, SlowAccelerationFloat, SlowTimeFloat);
  }

  public override void DestroyThisWeapon()
  {
    Destroy( collider );
    base.DestroyThisWeapon();
  }
  
  public void PlayHitSound()
  {
    // The server plays no audio. On clients the looping flight sound is stopped so it does not
    // outlast the hit.
    if(Network.isServer == true)
    {
      return;
    }
    
    SoundManager.instance.PlaySound(SoundEnum.Impact1Sound, gameObject);
    if(flyingSource != null)
    {
      flyingSource.Stop();
    }
  }

  [RPC]
  public void DestroyAndStickToCharacterRagdoll(uLink.NetworkViewID characterViewID)
  {
    print("destroy stick to character called");
    PlayHitSound();
    // Stops the flight before the shell is handed to the character's ragdoll.
    doUpdate = false;

    if(Network.isClient == true)
    {
      // The character found for the view ID is used without a null check, so the ID must resolve
      // on this client.
      GameObject character = ClientLogic.instance.GetCharacterFromViewID(characterViewID);
      character.GetComponent<CharacterAnimationOP>().AttachGOToRagdoll( this.gameObject );
    }
  }

  [RPC]
  public void DestroyAndStickToCharacter(uLink.NetworkViewID characterViewID)
  {
    PlayHitSound();
    doUpdate = false;
    
    if(Network.isClient == true)
    {
      GameObject character = ClientLogic.instance.GetCharacterFromViewID(characterViewID);
      CharacterAnimationOP animationOP = character.GetComponent<CharacterAnimationOP>();

      // Both effects go under the character's attach point at the same local offset, so they
      // follow the character after the shell is destroyed.
      GameObject goopPs = Instantiate(playerEggDripPS) as GameObject;
      goopPs.transform.parent = animationOP.AttachPSToThisGO.transform;
      goopPs.transform.localPosition = new Vector3(0.0f, 1.4f, -10.0f);

      GameObject goopHit = Instantiate(destroyAnimationPS) as GameObject;
      goopHit.transform.parent = animationOP.AttachPSToThisGO.transform;
      goopHit.transform.localPosition = new Vector3(0.0f, 1.4f, -10.0f);
    }
    
    Destroy (this.gameObject);
  }

  [RPC]
  public void DestroyAndStickInHazard(Vector3 endPosition)
  {
    // Snaps to the server's position, since the local copy's own flight may have drifted.
    transform.position = endPosition;

    PlayHitSound();
    doUpdate = false;
    
    if(Network.isClient == true)
    {
      if(destroyAnimationPS != null )
      {
        Vector3 opsPosition = transform.position;
        // The z value puts the effect in front of or behind characters, as
        // destructionAnimationInFrontOfCharacter selects.
        opsPosition.z = destructionAnimationInFrontOfCharacter == true ? GHConst.WEAPON_FRONT_Z : GHConst.WEAPON_BACK_Z;
        
        Instantiate(destroyAnimationPS, opsPosition, Quaternion.identity);
      }
    }
    
    if(Network.isClient == true && destructionSound != SoundEnum.none )
    {
      SoundManager.instance.PlaySound(destructionSound, transform.position);
    }
    
    Destroy (this.gameObject);
  }

  [RPC]
  public void DestroyAndStickInGround(Vector3 endPosition, uLink.NetworkViewID iViewID)
  {
    transform.position = endPosition;

    PlayHitSound();
    doUpdate = false;

    if(Network.isClient == true)
    {
      if(destroyAnimationPS != null )
      {
        // Resetting the rotation makes -transform.up point straight down for the raycast below.
        this.gameObject.transform.rotation = Quaternion.identity;

        RaycastHit groundHit = new RaycastHit();
        
        Vector3 opsPosition = transform.position;
        opsPosition.z = destructionAnimationInFrontOfCharacter == true ? GHConst.WEAPON_FRONT_Z : GHConst.WEAPON_BACK_Z;
        
        Instantiate(destroyAnimationPS, opsPosition, Quaternion.identity);
        // Looks only 1.2 units below the server's end position for something to land on.
        if(Physics.Raycast(endPosition, -transform.up, out groundHit, 1.2f))
        {
          if(groundHit.collider.tag == "Slow")
          {
            // On an existing Slow patch, the goo takes that object's position 0.3 units lower and
            // its rotation, so the two line up.
            Vector3 newPosition = groundHit.transform.position;
            newPosition.y -= 0.3f;
            transform.position = newPosition;
            transform.rotation = groundHit.transform.rotation;
            
            GHTool.ChangeSprite(eggImage.GetComponent<tk2dSprite>(), "GooOnGround");
          }
          else if(groundHit.collider.name != "WeaponThrowingEggServer")// Hit the ground
          {
            // On plain ground the goo sinks 0.3 units and turns its up axis to the surface normal.
            Vector3 newPosition = transform.position;
            newPosition.y-= 0.3f;
            transform.position = newPosition;
            transform.up = groundHit.normal;
            
            GHTool.ChangeSprite(eggImage.GetComponent<tk2dSprite>(), "GooOnGround");
          }
          else
          {
            // Landing on a collider with that name removes this shell instead of leaving goo.
            Destroy (this.gameObject);   
            return;
          }
          
          if(eggSlowTrap != null)
          {
			      // The trap spawns at opsPosition, the depth-adjusted end point, not at the
			      // snapped goo position. It is parented to this shell, so it follows the goo's
			      // lifetime.
			      GameObject newEggSlowTrap = Instantiate(eggSlowTrap, opsPosition, groundHit.transform.rotation) as GameObject;
			      if(newEggSlowTrap != null)
			      {
                    newEggSlowTrap.transform.parent = this.transform;
                    newEggSlowTrap.transform.up = groundHit.normal;

    				// Only the client whose own character matches the shooter ID passed from the
    				// server sets the trap's owner.
    				if(ClientLogic.instance != null && ClientLogic.instance.ownerCharacter.uLinkNetworkView().viewID == iViewID)
    				{
    					SpeedModifierObjectScript eggSlowTrapOPS = newEggSlowTrap.GetComponent<SpeedModifierObjectScript>();
    					eggSlowTrapOPS.InitOwnerID(iViewID);
    				}
			      }
          }
        }
        else//did not hit anything to destroy
        {
          // With nothing within 1.2 units, no goo is left behind.
          Destroy (this.gameObject);
        }
      }
    }

    // Plays whether or not the goo stayed on the ground.
    if(Network.isClient == true && destructionSound != SoundEnum.none )
    {
      SoundManager.instance.PlaySound(destructionSound, transform.position);
    }
  }
  
  public override void OnDestroy()
  {
    // base.OnDestroy is never called on either path, so the base class's destroy behaviour does
    // not run for this weapon.
    if(isAppExiting == true)
    {
      return;
    }
    
    //Keep subclasses from displaying explosions
  }
}
