/*
 * Flies a thrown weapon along a ballistic arc, facing its direction of travel, until it touches
 * ground or a hazard and sticks to it. Killing a player broadcasts HitPlayer to every peer, which
 * stops the flight and collider, pins the weapon to the victim's ragdoll on clients, and plays the
 * impact effect and sound while stopping the flight sound started in Start.
 */
using UnityEngine;
using Network = uLink.Network;
using RPCMode = uLink.RPCMode;
using NetworkViewID = uLink.NetworkViewID;

public class BambooWeaponScript : WeaponScript {
	public GameObject hitPS;
	static int groundLayer = LayerMask.NameToLayer("StageGround");
	
	protected float currentAngle;
	protected float verticalVelocity;
	protected AudioSource flyingSource;
	protected AudioSource throwingSource;
	
	public float speed = 45;
	public float gravity = 20;
	
	protected bool doUpdate = true;
	
	protected override void Start()
	{
		base.Start();
		
		if (SoundManager.instance != null)
		{
			flyingSource = SoundManager.instance.PlaySound(SoundEnum.Swing1Sound, gameObject);
		}
	}
	
	[RPC]
	public void Init(Vector3 iPosition)
	{
		iPosition.z = (weaponInFrontOfCharacter) ? GHConst.WEAPON_FRONT_Z : GHConst.WEAPON_BACK_Z;
		transform.position = iPosition;
		doUpdate = true;
	}
	protected override void Update()
	{
		base.Update();
		if (doUpdate)
		{
			// Horizontal speed stays constant while vertical velocity drops by gravity each
			// second; with the defaults of 45 and 20 and no initial lift, after 1 s it moves right
			// at 45 and down at 20 units per second.
			verticalVelocity -= gravity * Time.deltaTime;
			Vector3 newPosition = transform.position;
			
			newPosition.x += speed * Time.deltaTime;
			newPosition.y += verticalVelocity * Time.deltaTime;
			
			Quaternion newRotation = Quaternion.LookRotation(newPosition - transform.position);
			newRotation.x = 0;
			newRotation.y = 0;
			
			transform.rotation = newRotation;
			transform.position = newPosition;
		}
	}
	
	protected override void OnTriggerEnter(Collider iCollider)
	{
		base.OnTriggerEnter(iCollider);
		
		if (iCollider.gameObject.layer == groundLayer || iCollider.gameObject.tag == "Hazard")
		{
			// Disabling the collider and motion keeps later triggers and Update from moving the
			// weapon once it is attached.
			collider.enabled = false;
			
			doUpdate = false;
			
			Vector3 newPosition = transform.position;
			// Ground contact puts it at z 0, while a hazard puts it at the behind-hazard depth.
			newPosition.z = (iCollider.gameObject.tag == "Hazard") ? GHConst.WEAPON_BEHIND_HAZARD_Z : 0;
			transform.position = newPosition;
			
			transform.parent = iCollider.transform;
		}
	}
	
	public override void KillPlayer(GameObject Player)
	{
		// RPCMode.All makes the server run HitPlayer too, stopping its own copy as well.
		networkView.RPC("HitPlayer", RPCMode.All, Player.uLinkNetworkView().viewID);
		
		base.KillPlayer(Player);
	}
	
	[RPC]
	public void HitPlayer(NetworkViewID characterViewID)
	{
		doUpdate = false;
		collider.enabled = false;
		
		// Only clients move the weapon back and attach it to the ragdoll; the server skips the
		// character lookup.
		if (Network.isClient)
		{
			transform.position = new Vector3(transform.position.x, transform.position.y, GHConst.WEAPON_BACK_Z);
			GameObject playerHit = ClientLogic.instance.GetCharacterFromViewID(characterViewID);
			playerHit.GetComponent<CharacterAnimationOP>().AttachGOToRagdoll(gameObject);
		}
		
		// create impact effect
		if (hitPS != null) 
		{
			Vector3 newPosition = transform.position;
			newPosition.z = (destructionAnimationInFrontOfCharacter) ? GHConst.WEAPON_FRONT_Z : GHConst.WEAPON_BACK_Z;
			
			GameObject.Instantiate(hitPS, newPosition, transform.rotation);
		}
		if (SoundManager.instance != null)
		{
			SoundManager.instance.PlaySound(SoundEnum.Impact1Sound, gameObject);
		}
		if (flyingSource != null)
		{
			flyingSource.Stop();
		}
		
	}
}
