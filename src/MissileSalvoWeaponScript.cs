/*
 * Moves a salvo missile right at constant speed, kills or dismounts players it touches, and plays
 * an explosion on all peers. The server owns hits and a 10 s auto-destruct. PlayExplosion sets a
 * flag that stops client movement, starts the explosion clip and particles, and on clients repeats
 * a sound. On destroy, the explosion particles are detached so they outlive the missile.
 */
using UnityEngine;
using System.Collections;
using Network = uLink.Network;
using RPCMode = uLink.RPCMode;

public class MissileSalvoWeaponScript : WeaponScript {
	
	
	public MissileSalvoLWFScript lwfScript;

	public AudioClip explosionSound;
	
	public ParticleSystem explosionPS;

	protected bool hasExploded;
	
	protected float speed = 30.0f;

	protected override void Start()
	{
		base.Start ();
		
		if(Network.isServer)
		{
			StartCoroutine(AutoDestruct());
		}
	}
	
	IEnumerator AutoDestruct()
	{
		yield return new WaitForSeconds(10.0f);
		
		if(!hasExploded)
		{
			this.uLinkNetworkView().RPC("PlayExplosion", RPCMode.All);
			
			DestroyThisWeapon(0.7f);			
		}
	}
	
	protected override void Update()
	{
		base.Update();
		
		// The server keeps moving the missile after it explodes; clients freeze it and drift the
		// explosion particles right at 45 units/s instead.
		if((!hasExploded && Network.isClient) || Network.isServer)
		{ //don't move if we're exploding... but if we weren't server you wouldn't even know until the pst.
			transform.position += Vector3.right * speed * Time.deltaTime;
									                      
		}
		else if(explosionPS != null)
		{
			explosionPS.transform.position += Vector3.right * 45.0f * Time.deltaTime;
		}
	}

	//We need to override a player being attacked by this weapon to play the explosion
	public override void AttackPlayer(GameObject Player)
	{
		if(Network.isClient)
		{
			return;
		}
		
		// Already-hit players, the owner and invulnerable players are ignored; a mounted player is
		// dismounted rather than killed.
		if(playersHit.Contains(Player.uLinkNetworkView().viewID))
		{
			return;
		}
		
		if(Player.uLinkNetworkView().viewID == ownerViewID)
		{
			return;
		}
		
		CharacterStateOPS playerState = Player.GetComponent<CharacterStateOPS>();
		
		if(playerState.IsCharacterInvulnerable())
		{
			return;
		}
		
		if(playerState.IsCharacterMounted())
		{
			DismountPlayer(Player);			
		}
		else{
			
			KillPlayer(Player);
			
		}
		
		playersHit.Add(Player.uLinkNetworkView().viewID);

		if (canHitMultipleTimes) {
						StartCoroutine (DoWeaponCooldown (Player));
				}
		
		if(!hasExploded)
		{
			this.uLinkNetworkView().RPC("PlayExplosion", RPCMode.All);
		}
		
		if(destroyOnHit)
		{
			DestroyThisWeapon(0.7f);
		}
	}

	[RPC]
	public void PlayExplosion()
	{
		// Repeated calls do nothing, since both the hit path and the auto-destruct send this RPC.
		if(hasExploded)
		{
			return;
		}
		
		hasExploded = true;
		
		if(lwfScript != null)
		{
			lwfScript.PlayExplosionAnimation();
		}
		
		if (explosionPS != null) {
			explosionPS.enableEmission = true;	
		}
		
		if(Network.isClient)
		{
			// Repeats every 0.3 s for as long as the object exists.
			InvokeRepeating("PlayExplosionSound", 0, .3f);
		}
	}
	
	public override void OnDestroy()
	{
		if(hasExploded && explosionPS != null)
		{
			explosionPS.enableEmission = false;
			// Unparenting lets the particles remain after the missile is gone; emission is stopped
			// so only existing particles are left.
			explosionPS.transform.parent = null;
			explosionPS.gameObject.AddComponent<DestroyThisTimed>().DestroyTime = 5;
		}
		
		base.OnDestroy();
	}
	
	protected void PlayExplosionSound()
	{
		if(explosionSound != null && Network.isClient)
		{
			SoundManager.instance.PlaySound(explosionSound, transform.position);
		}
	}
}
