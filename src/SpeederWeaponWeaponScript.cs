/*
 * A straight-line projectile with a fixed lifetime. Start moves it 3.7 right and 1.9 up and, on
 * clients, spawns a creation effect and sound. Update moves it along +x and counts down lifeTime.
 * Triggers are handled only on the server: item boxes are skipped, and a player contact goes to
 * the base AttackPlayer unless a player was already hit.
 */
using UnityEngine;
using Network = uLink.Network;

public class SpeederWeaponWeaponScript : WeaponScript
{
	public float speed = 45.0f;
  public float lifeTime = 4.0f;

  protected float lifetimeTimer = 0.0f;
  protected bool doUpdate = true;
  
  protected bool hasKilledPlayer = false;

  public GameObject creationPSPrefab;
  public AudioClip createSound;
  
  protected override void Start()
  {
    base.Start();

    transform.position += ( Vector3.right * 3.7f ) + ( Vector3.up * 1.9f );

    // The countdown starts at lifeTime. With the defaults, 4 s at 45 units per second covers 180
    // units.
    lifetimeTimer = lifeTime;

    if(Network.isClient == true)
    {
      if(creationPSPrefab != null)
      {
        Quaternion rotation = Quaternion.identity;
        Instantiate( creationPSPrefab, transform.position + ( Vector3.right * 0.7f ), rotation);
      }
      
      if(createSound != null)
      {
        SoundManager.instance.PlaySound(createSound, transform.position);
      }
    }
  }
  
  protected override void Update()
  {
    if( doUpdate == true )
    {
      base.Update(); //Destroys if its too old
      
      Vector3 position = transform.position;
      position.x += speed * Time.deltaTime;
      transform.position = position;

      lifetimeTimer -= Time.deltaTime;
      // Every peer counts down, but only the server acts when the timer runs out; clients just
      // keep moving the shot.
      if(Network.isServer == true &&
         lifetimeTimer <= 0.0f)
      {
        DestroyThisWeapon();
      }
    }
  }
  
  protected override void OnTriggerEnter(Collider iCollider)
  {
    if(Network.isClient == true)
    {
      return;
    }

    if(playersHit.Count > 0)
    {
      return;
    }

    if( iCollider.gameObject.tag == "ItemBox" )
    {
      return;
    }

    if( iCollider.gameObject.tag == "Player" )
    {
      AttackPlayer( iCollider.gameObject);
    }
  }
}
