/*
 * A falling bolt weapon. When network-instantiated it finds the ground below, then falls with
 * growing speed until it reaches a point just above that ground. On clients, a repeating check
 * stops its animation and idle sound once the local player has moved far past it. The server
 * resolves hits: mounted players are dismounted and others are electrocuted, each player once
 * unless the base cooldown applies.
 */
using UnityEngine;
using Network = uLink.Network;
using RPCMode = uLink.RPCMode;

public class TinyBoltWeaponScript : WeaponScript
{
	public tk2dSpriteAnimator animatorScript;
	public AudioClip idleSound;
	protected AudioSource idle;

	protected Vector3 startPosition;
	protected Vector3 endPosition;
	protected bool falling;
	protected float fallSpeed;
	
	public float fallAcceleration = 40f;
	
	public override void uLink_OnNetworkInstantiate(uLink.NetworkMessageInfo data) //Called immediately after when instantiated
	{
		base.uLink_OnNetworkInstantiate(data);
		
		Vector3 sPosition = transform.position + Vector3.up;
		
		// The ray starts 1 unit above the spawn point, reaches 50 units down and only sees stage
		// ground. With no hit, the target is 100 units below.
		int mask = 1 << GHConst.LAYER_STAGE_GROUND;
		Ray ray = new Ray(sPosition, Vector3.down);
		RaycastHit hit;
		Physics.Raycast (ray, out hit, 50, mask);
		
		Vector3 ePosition = sPosition + new Vector3(0,-100,0);
		
		if(hit.collider != null)
		{
			ePosition = hit.point;
		}
		
		transform.position = sPosition;
		transform.Rotate(Vector3.forward * Random.Range(0,360));
		startPosition = sPosition;
		// The bolt rests 0.5 units above the ground point.
		endPosition = ePosition + Vector3.up*0.5f;
		
		falling = true;
		
		//Player plays sound
		if(idleSound != null)
		{
			idle = SoundManager.instance.PlaySound(idleSound,this.gameObject);
		}
		
		// The first check runs after 1 second, then every 3 seconds.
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
				
				if(idle != null)
				{
					idle.Stop();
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
			// With acceleration 40, the fall speed is 20 after half a second.
			fallSpeed += fallAcceleration * Time.deltaTime;
			
			Vector3 newPosition = transform.position;
			newPosition.y -= fallSpeed*Time.deltaTime;
			
			// The bolt stops at its last position above the target rather than snapping onto it.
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
			Player.uLinkNetworkView().RPC("GetElectrocuted",RPCMode.All,0.5f);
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
