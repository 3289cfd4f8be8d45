/*
 * An artillery shell on a gravity arc that explodes only once. Start offsets it, stops the child
 * particle system, finds the sprite and hides the explosion trigger. On the server, touching the
 * stage ground or a vulnerable player who is not the owner sends ExplodeAndDestroy to all peers.
 * That handler stops the motion, hides the sprite, enables the trigger, and on clients plays sound
 * and particles. One second later the server destroys the weapon. OnTriggerStay passes any
 * overlapping player to AttackPlayer on the server.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Network = uLink.Network;
using RPCMode = uLink.RPCMode;

public class TankBulletWeaponScript : WeaponScript
{
  public float explosionRadius = 15.0f;
  public float startHorizontalVelocity = 45.0f;
  public float startVerticalVelocity = 20.0f;
  public float gravity = 20.0f;
  /// <summary>
  /// Applied in world axes in Start, added to the spawn position.
  /// </summary>
  public float xOffSet = 2.5f; 
  public float yOffSet = 2.5f; 
  
  protected float currentVerticalVelocity = 0.0f;
  protected ParticleSystem explosionPS;
  protected GameObject sprite;
  protected bool doUpdate = true;
  
  
  public GameObject explosionTrigger;
  
  private bool wentBoom = false;
  
  protected override void Start()
  {
    base.Start();
    transform.position += ( Vector3.right * xOffSet ) + Vector3.up * yOffSet;
    
    currentVerticalVelocity = startVerticalVelocity;
    
    //Grab the explosion 
    if(GetComponentInChildren<ParticleSystem>())
    {
      explosionPS = GetComponentInChildren<ParticleSystem>();
      // Stopped so the effect plays only when the shell explodes.
      explosionPS.Stop();
    }
    
    if(GetComponentInChildren<tk2dSprite>())
    {
      sprite = GetComponentInChildren<tk2dSprite>().gameObject;
    }
    
    if(explosionTrigger != null)
    {
      // Kept inactive until ExplodeAndDestroy, so its colliders play no part during flight.
      explosionTrigger.SetActive(false);
    }
  }
  
  protected override void Update()
  {
    if( doUpdate == true )
    {
      base.Update(); //Destroys if its too old 
      
      // With the defaults (20 up, gravity 20, 45 across), the shell rises for about 1 s, peaks
      // near 10 units up and is back at launch height after about 2 s, 90 units further on.
      currentVerticalVelocity -= gravity * Time.deltaTime;

      Vector3 position = transform.position;
      position.x += startHorizontalVelocity * Time.deltaTime;
      position.y += currentVerticalVelocity * Time.deltaTime;
      transform.position = position;
    }
  }
  
  protected override void OnTriggerEnter(Collider iCollider)
  {
    if(Network.isClient == true)
    {
      return;
    }


    if( iCollider.gameObject.tag == "Player" )
    {
      if(iCollider.gameObject.uLinkNetworkView().viewID == ownerViewID)
      {
        return;
      }

      CharacterStateOPS characterStats = iCollider.gameObject.GetComponent<CharacterStateOPS>();
      if(characterStats.IsCharacterInvulnerable() == true)
      {
        return;
      }

      // RPCMode.All runs the handler on the server too. Repeated contacts may send it more than
      // once, which wentBoom absorbs.
      networkView.RPC( "ExplodeAndDestroy", RPCMode.All, transform.position);
    }
    else if( iCollider.gameObject.tag == "StageGround" )
    {
      networkView.RPC( "ExplodeAndDestroy", RPCMode.All, transform.position);
    }
  }

  protected void OnTriggerStay(Collider iCollider)
  {
    if(Network.isClient == true)
    {
      return;
    }

    if( iCollider.gameObject.tag == "Player" )
    {
      AttackPlayer( iCollider.gameObject);
    }
  }

  [RPC]
  public void ExplodeAndDestroy(Vector3 endPosition)
  {
    // Makes every call after the first do nothing, so the explosion, trigger and destroy timer
    // start only once.
    if(wentBoom == true)
      return;

    wentBoom = true;

    transform.position = endPosition;
    doUpdate = false;
    
    if(sprite != null)
    {
      sprite.SetActive(false);
    }

    if(explosionTrigger != null)
    {
      explosionTrigger.SetActive(true);
    }
    
    if(Network.isClient == true)
    {
      if(destructionSound != SoundEnum.none )
      {
        SoundManager.instance.PlaySound(destructionSound, gameObject);
      }
      
      if(explosionPS != null)
      {
        // Stopping first makes Play restart the effect from the beginning.
        explosionPS.Stop();
        explosionPS.Play();
      }
    }
    
    StartCoroutine(DestroySoon(1.0f));
  }

  private IEnumerator DestroySoon(float wait)
  {
    yield return new WaitForSeconds(wait);
    if(Network.isServer == true)
    {
      DestroyThisWeapon();
    }
    else
    {
      // Off the server, this removes only this component; the GameObject itself stays.
      Destroy(this);
    }
  }
  
  public override void OnDestroy()
  {
    // base.OnDestroy is never called here, on either path.
    if(isAppExiting == true)
    {
      return;
    }
  }
}
