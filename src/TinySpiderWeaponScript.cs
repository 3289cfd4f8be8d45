/*
 * A falling spider weapon. When network-instantiated it aims at the stage ground below and falls
 * with growing speed to a point 0.5 units above it. Clients stop its animation once the local
 * player is more than 50 units past it on x. On the server, a hit dismounts a mounted player or
 * stuns an unmounted one, each player once unless the base cooldown runs.
 */
using UnityEngine;
using Network = uLink.Network;
using RPCMode = uLink.RPCMode;

public class TinySpiderWeaponScript : WeaponScript
{
	public tk2dSpriteAnimator animatorScript;
	
	protected Vector3 startPosition;
	protected Vector3 endPosition;
	protected bool falling;
	protected float fallSpeed;
	
	public float fallAcceleration = 40f;
	
	/// <summary>
	/// Passed twice to the GetStunned RPC.
	/// </summary>
	protected float ouchTime = 1.3f;

	
	public override void uLink_OnNetworkInstantiate(uLink.NetworkMessageInfo data) //Called immediately after when instantiated
	{
		base.uLink_OnNetworkInstantiate(data);
		
		Vector3 sPosition = transform.position + Vector3.up;
		
		int mask = 1 << GHConst.LAYER_STAGE_GROUND;
		Ray ray = new Ray(sPosition, Vector3.down);
		RaycastHit hit;
		// Only stage ground within 50 units is seen. With no hit, the fall target is 100 units
		// below the raised start.
		Physics.Raycast (ray, out hit, 50f, mask);
		
		Vector3 ePosition = sPosition + new Vector3(0,-100,0);
		
		if(hit.collider != null)
		{
			ePosition = hit.point;
		}

		transform.position = sPosition;
		transform.Rotate(Vector3.forward * Random.Range(0,360));
		startPosition = sPosition;
		endPosition = ePosition + Vector3.up*0.5f;
		
		falling = true;
		
		// Checks start after 1 second and repeat every 3 seconds until cancelled.
		InvokeRepeating("CheckAndStopAnimation",1,3);
	}
	
	protected void CheckAndStopAnimation()
	{
		if(Network.isClient)
		{
			//basic checks
			if(ClientLogic.instance.ownerCharacter == null)
			{
				return;
			}
			
			//Stop Animation if player goes too far past this weapon
			if(ClientLogic.instance.ownerCharacter.transform.position.x - transform.position.x > 50)
			{
				if(animatorScript != null) {
					animatorScript.Stop();
				}
								
				CancelInvoke();
			}
		}
	}
	
	protected override void Update ()
	{
		base.Update();
		
		if(falling)
		{
			fallSpeed += fallAcceleration * Time.deltaTime;
			
			Vector3 newPosition = transform.position;
			newPosition.y -= fallSpeed*Time.deltaTime;
			
			// The fall ends once the next step would reach the target, which leaves the spider
			// just above it.
			if(newPosition.y <= endPosition.y)
			{
				falling = false;
			}
			else
			{
				transform.position = newPosition;
			}
		}
	}
		
	public override void AttackPlayer(GameObject Player)
	{
		if(Network.isClient) return;	//Server calls everything
		if(playersHit.Contains(Player.uLinkNetworkView().viewID) == true) return;	//can't hit a player multiple times with this item
				
		//can't be hit by self
		if(Player.uLinkNetworkView().viewID == ownerViewID) return;
			
		if(Player.GetComponent<CharacterStateOPS>().IsCharacterInvulnerable()) return;
		
	
		if(Player.GetComponent<CharacterStateOPS>().IsCharacterMounted()) {
			DismountPlayer(Player);
		}
		else {
			// Broadcast to all peers with the OuchFoot animation, and ouchTime for both timing
			// arguments.
			Player.uLinkNetworkView().RPC("GetStunned",RPCMode.All,StunnedAnimations.OuchFoot,ModifierType.Other,-4f,-8f,ouchTime, ouchTime, true);
		}
		
		playersHit.Add(Player.uLinkNetworkView().viewID);
		
        if (canHitMultipleTimes) {
            StartCoroutine(DoWeaponCooldown(Player));
        }
		
		if (destroyOnHit) {
			DestroyThisWeapon();
		}
	}
}
