/*
 * A lobbed egg that flies on a gravity arc. On the server it explodes when it touches stage ground
 * or a player who is vulnerable and not its owner. The explosion is sent by RPC: every peer stops
 * the egg, hides the sprite and enables the explosion trigger, and clients add sound and
 * particles. Players it overlaps are passed to AttackPlayer by OnTriggerStay. One second later the
 * server destroys the weapon and clients remove this component.
 */
using UnityEngine;
using System.Collections;
using Network = uLink.Network;
using RPCMode = uLink.RPCMode;

public class TurtleEggWeaponScript : WeaponScript
{
	public float explosionRadius = 15f;
	public float startHorizontalVelocity = 45;
	public float startVerticalVelocity = 20;
	public float gravity = 20;
	protected float currentVerticalVelocity;
	
	public float xOffSet = 2.5f;
	public float yOffSet = 2.5f;
	
	protected bool doUpdate = true;
	
	protected ParticleSystem explosionPS;
	
	protected GameObject sprite;
	public GameObject explosionTrigger;
	
	bool wentBoom = false;
	
	protected override void Start ()
	{
		base.Start();
		transform.position += Vector3.right*xOffSet + Vector3.up*yOffSet;
		currentVerticalVelocity = startVerticalVelocity;
		// The particle system is stopped at start so it only plays on explosion.
		if(GetComponentInChildren<ParticleSystem>())
		{
			explosionPS = GetComponentInChildren<ParticleSystem>();
			explosionPS.Stop();
		}
		if(GetComponentInChildren<tk2dSprite>())
		{
			sprite = GetComponentInChildren<tk2dSprite>().gameObject;
		}
		if(explosionTrigger != null)
		{
			// The trigger stays off until ExplodeAndDestroy enables it.
			explosionTrigger.SetActive(false);
		}
		
	}
	
	protected override void Update ()
	{
		if(doUpdate)
		{
			base.Update();
			currentVerticalVelocity -= gravity*Time.deltaTime;
			Vector3 newPosition = transform.position;
			
			// Horizontal speed stays constant; only the vertical part is pulled down by gravity.
			newPosition.x += startHorizontalVelocity*Time.deltaTime;
			newPosition.y += currentVerticalVelocity*Time.deltaTime;
			
			transform.position = newPosition;
		}
	}
	
	protected override void OnTriggerEnter (Collider iCollider)
	{
		if(Network.isClient) return;	//Server calls everything
		
		//check for collisions
		if(iCollider.gameObject.tag == "Player")
		{
			if(iCollider.gameObject.uLinkNetworkView().viewID == ownerViewID) return;
			
			if(iCollider.gameObject.GetComponent<CharacterStateOPS>().IsCharacterInvulnerable()) return;
			
			networkView.RPC("ExplodeAndDestroy",RPCMode.All,transform.position);
		}
		else if(iCollider.gameObject.tag == "StageGround")
		{
			networkView.RPC("ExplodeAndDestroy",RPCMode.All,transform.position);
		}
	}
	
	protected void OnTriggerStay (Collider iCollider)
	{
		if(Network.isClient) return;	//Server calls everything
		
		//check for collisions
		if(iCollider.gameObject.tag == "Player")
		{
			AttackPlayer(iCollider.gameObject);
		}
	}
	
	[RPC]
	public void ExplodeAndDestroy(Vector3 endPosition)
	{
		// Ignores repeat calls, since several triggers can each broadcast the explosion.
		if(wentBoom) return;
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
		if(Network.isClient)
		{
			if(destructionSound != SoundEnum.none)
			{
				SoundManager.instance.PlaySound(destructionSound,this.gameObject);
			}
			if(explosionPS!= null)
			{
				// Calling Stop before Play restarts the effect from the beginning.
				explosionPS.Stop();
				explosionPS.Play();
			}
		}
		StartCoroutine(DestroySoon(1));
	}
	
	IEnumerator DestroySoon(float wait)
	{
		yield return new WaitForSeconds(wait);
		if(Network.isServer)
		{
			DestroyThisWeapon();
		}
		else
		{
			// Destroy(this) removes only this component, not the GameObject.
			Destroy(this);
		}
	}

	public override void OnDestroy ()
	{
		// Skips the base OnDestroy entirely.
		if(isAppExiting) return;
		//no particle
	}
}
