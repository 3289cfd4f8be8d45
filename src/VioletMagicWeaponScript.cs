/*
 * A short-range magic attack attached above its owner. Its collider stays off for startUpTime,
 * then stays active until the server destroys it activeTime later. Clients show an explosion
 * visual and play a sound at the start. KillPlayer runs only on the server: it respawns the victim
 * and credits the kill.
 */
using UnityEngine;
using Network = uLink.Network;
using RPCMode = uLink.RPCMode;

public class VioletMagicWeaponScript : WeaponScript
{    
    public GameObject explosionPrefab;
	
	public GameObject attackPS;
	
	public AudioClip attackSound;
	
	//local script references
	protected GameObject explosionGO;
	
	public float startUpTime = 0.3f;
	public float activeTime = 1.5f;
	
	protected void Awake()
	{
		if(collider != null)
		{
			// Disabled on wake so nothing is hit during the start-up delay.
			collider.enabled = false;
		}
	}
	
	protected override void Start()
	{	
		base.Start();
		transform.parent = this.ownerCharacter.transform;
		// Placed 2 units above the owner's origin; as a child it follows the owner.
		transform.localPosition = new Vector3(0,2f,0.1f);
		
		Invoke("DoAttack",startUpTime);
		
		if(Network.isClient)
		{
			if(explosionPrefab != null)
			{
				explosionGO = Instantiate(explosionPrefab,transform.position,Quaternion.identity) as GameObject;
			}
			
			if(explosionGO != null)
			{
				explosionGO.transform.parent = ownerCharacter.transform;
			}
			
			SoundManager.instance.PlaySound(attackSound,ownerCharacter);
		}
	}
	
	protected void DoAttack()
	{
		if(collider != null)
		{
			collider.enabled = true;
		}
		
		if(Network.isServer)
		{
			//Timer for how long Attack is Active
			DestroyThisWeapon(activeTime);
		}
	}
	
	protected void OnTriggerStay (Collider iCollider)
	{
		// Forwards stays to the enter handler, so players already inside when the collider turns
		// on are still processed.
		OnTriggerEnter(iCollider);
	}
	
    public override void KillPlayer(GameObject Player)
    {
		if(Player == null || Network.isClient)
		{
            return;
		}
		
        float respawnTime = GetRespawnTime();
		
		Player.uLinkNetworkView().RPC("RespawnFromHazardOrWeapon",RPCMode.All, Player.transform.position, respawnTime, reactionID);
		// From the server, Others means the clients, which spawn the attack effect at the victim.
		this.uLinkNetworkView().RPC("PlayAttackPS",RPCMode.Others,Player.transform.position);
        
		//Add Responsibility for killing
		ServerLogic.instance.IncrementPlayerDeathCount(Player.uLinkNetworkView().viewID);
		ServerLogic.instance.IncrementPlayerKillCount(ownerViewID,weaponID);
    }
	
	[RPC]
	public void PlayAttackPS(Vector3 position)
	{
		if(attackPS != null)
		{
			Instantiate(attackPS,position, Quaternion.identity);
		}
	}
}
