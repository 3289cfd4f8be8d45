/*
 * Flies a meteor whose size, velocity and spin the server picks once and sends to every peer, so
 * all peers move it the same way. Each peer advances it every frame after the init RPC. On stage
 * ground, the server schedules destruction and clients start a delayed after-explosion; on
 * touching a player, the server attacks them.
 */
using UnityEngine;
using System.Collections;
using Network = uLink.Network;
using RPCMode = uLink.RPCMode;

public class MeteorShowerWeaponScript : WeaponScript
{
	public ParticleSystem InnerFirePS;
	public ParticleSystem OuterFirePS;
	protected Vector2 speed = new Vector2();
	protected float rotation = 0.0f;
	protected bool initalized = false;
	
	public override void Initialize(GameObject OwnerCharacter, int WeaponLevel)
	{
		base.Initialize(OwnerCharacter, WeaponLevel);
		
		Vector2 spawnPOS = transform.position;
		
		// Scale 0.5 to 1, velocity 16 to 18 right and 11 to 13 down in units/s, and spin within
		// ±90 °/s.
		networkView.RPC("MeteorShowerInit", RPCMode.All, spawnPOS, Random.Range(.5f, 1.0f), new Vector2(Random.Range(16.0f, 18.0f), Random.Range(-11.0f, -13.0f)), Random.Range(-90.0f, 90.0f));
	}
	
	[RPC]
	public void MeteorShowerInit(Vector2 spawnPOS, float scale,Vector2 velocity, float iRotation)
	{
		transform.position = spawnPOS;
		rotation = iRotation;
		speed = velocity;
		
		transform.localScale = Vector3.one * scale;
		if (InnerFirePS != null) {
			// Particle size and lifetime shrink with the meteor, so a half-size meteor gets
			// half-size, half-lived flames.
			InnerFirePS.startSize *= scale;
			InnerFirePS.startLifetime *= scale;
		}
		if (OuterFirePS != null) {
			OuterFirePS.startSize *= scale;
			OuterFirePS.startLifetime *= scale;
		}
		initalized = true;
	}
	
	protected override void Update()
	{
		base.Update();
		
		if(initalized)
		{
			Vector3 newVelocity = new Vector3(speed.x, speed.y, 0);
			transform.position += newVelocity * Time.deltaTime;
			
			transform.Rotate(0,0, rotation * Time.deltaTime);
		}
	}
	protected override void OnTriggerEnter(Collider iCollider)
	{
		if(iCollider.tag == "StageGround")
		{
			if(Network.isServer)
			{
				DestroyThisWeapon(5.0f);
			}
			else{
				// Clients wait 2 s, then ask the camera for the after-explosion at the meteor's x
				// position at that moment.
				StartCoroutine(CreateAfterExplosionPS());
			}
		}
		if(iCollider.gameObject.tag == "Player")
		{
			if(Network.isServer)
			{
				AttackPlayer(iCollider.gameObject);
			}
		}
		 
	}
	IEnumerator CreateAfterExplosionPS()
	{
		yield return new WaitForSeconds(2.0f);
		Camera.mainCamera.GetComponent<CameraScript>().CreateMeteorShowerAfterExplosion(transform.position.x);
	}
	
}
