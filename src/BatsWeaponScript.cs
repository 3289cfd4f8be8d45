/*
 * Flies a homing weapon from its owner toward the nearest other character ahead of it. The server
 * picks the target, tells clients, sends its position, headings and timer each second, and sets a
 * lifetime. Every peer steers the same way in Update: each updatePositionTick it aims one unit
 * above the target, turns at a capped rate and moves at constant speed in the xy plane. Clients
 * snap to each server update and move it forward by the message's age.
 */
using UnityEngine;
using Network = uLink.Network;
using RPCMode = uLink.RPCMode;
using NetworkViewID = uLink.NetworkViewID;
using NetworkMessageInfo = uLink.NetworkMessageInfo;

public class BatsWeaponScript : WeaponScript {
	protected bool hasPassPlayer;
	protected GameObject targetCharacter;
	protected bool isInitialized;
	protected bool isDestroying;
	
	public AudioClip hitSoundClip;
	
	public float duration = 30f;
	
	protected float speed = 30f;
	protected float updateFromServerTick = 1f;
	protected float updatePositionTick = 1f;
	protected float timer;
	protected float maximumTurningAngle = 62f;
	protected Vector3 heading = Vector3.right;
	protected Vector3 newHeading = Vector3.right;
	
	public override void Initialize(GameObject OwnerCharacter, int WeaponLevel) {
		base.Initialize(OwnerCharacter, WeaponLevel);
		
		ServerLogic serverLogic = ServerLogic.instance;
		// Keeps the character with the smallest x that is not behind the owner; for example, with
		// the owner at x 10 and others at 5, 12 and 20, it picks 12.
		for (int i = serverLogic.characterList.Count - 1 ; i>=0 ; i--){
			if (serverLogic.characterList[i] == ownerCharacter || serverLogic.characterList[i].transform.position.x < ownerCharacter.transform.position.x) {
				continue;
			}
			if (targetCharacter == null) {
				targetCharacter = serverLogic.characterList[i];
				continue;
			}
			
			if (serverLogic.characterList[i].transform.position.x < targetCharacter.transform.position.x) {
				targetCharacter = serverLogic.characterList[i];
			}
		}
		
		if (targetCharacter != null) {
			this.uLinkNetworkView().RPC("InitializeBoomerang", RPCMode.Others, targetCharacter.uLinkNetworkView().viewID);
		
			//Call Destroy function after the time lifted
			InvokeRepeating("ServerUpdatePosition", 1f, updateFromServerTick);
			DestroyThisWeapon(duration);
		} else {
			ServerDestroyProxies();
		}
		
		isInitialized = true;
	}
	
	[RPC]
	public void InitializeBoomerang(NetworkViewID targetViewID) {
		targetCharacter = ClientLogic.instance.GetCharacterFromViewID(targetViewID);
		isInitialized = true;
	}
	
	protected void ServerUpdatePosition() {
		Vector2 position = transform.position;
		Vector2 headingVector = heading;
		Vector2 newHeadingVector = newHeading;
		
		this.uLinkNetworkView().RPC("UpdatePositionsBoomerang", RPCMode.Others, position, headingVector, newHeadingVector, timer);
	}
	
	[RPC]
	public void UpdatePositionsBoomerang(Vector2 serverPos, Vector2 serverHeading, Vector2 serverNewHeading, float serverTimer, NetworkMessageInfo info) {
		if (targetCharacter == null) return;
		
		transform.position = serverPos;
		heading = serverHeading;
		newHeading = serverNewHeading;
		
		// Age of the message in seconds; the timer is shortened and the weapon advanced by it, so
		// 0.1 s at speed 30 adds 3 units.
		float timeDiff = (float) (Network.time - info.timestamp);
		
		timer = serverTimer - timeDiff;
		
		if (heading != newHeading) {
			heading = Vector3.RotateTowards(heading, newHeading, (maximumTurningAngle * timeDiff) * Mathf.Deg2Rad, 1000f);
		}
		
		Vector3 h = heading;
		h.z = 0;
		transform.position += h.normalized * speed * timeDiff;
	}
	
	protected override void Update ()
	{
		if (!isInitialized) return;
		
		//Call the function consecutively
		if (timer > 0) {
			timer -= Time.deltaTime;
		} else {
			if (!isDestroying) {
				// The aim point is refreshed only here, so between retargets it steers toward a
				// fixed spot.
				newHeading = targetCharacter.transform.position + Vector3.up - transform.position;
				timer = updatePositionTick;
			}
		}
		
		if (heading != newHeading) {
			//Update the heading vector with maximum turning angle
			heading = Vector3.RotateTowards(heading, newHeading, (maximumTurningAngle * Time.deltaTime) * Mathf.Deg2Rad, 1000f);
		}
		
		Vector3 h = heading;
		h.z = 0;
		transform.position += h.normalized * speed * Time.deltaTime;
		
		if (!hasPassPlayer && targetCharacter != null) {
			// Once past the target in x, the turn cap rises to 640 degrees per second so it can
			// swing back quickly.
			if (transform.position.x > targetCharacter.transform.position.x) {
				hasPassPlayer = true;
				maximumTurningAngle = 640f;
			}
		}
	}
	
	public override void AttackPlayer(GameObject Player)
	{
		//Server side only
		if (Network.isClient) return;
		//Check the players hit first
		if (playersHit.Contains(Player.uLinkNetworkView().viewID))
			return;
		//Ignore if hit itself
		if (Player.uLinkNetworkView().viewID == ownerViewID)
			return;
		
		CharacterStateOPS playerState = Player.GetComponent<CharacterStateOPS>();
		
		if (playerState.characterState == CharacterState.finishedRace)
			ServerDestroyProxies();
		
		if (playerState.IsCharacterInvulnerable())
			return;
		
		if (playerState.IsCharacterMounted())
			DismountPlayer(Player);
		else
			KillPlayer(Player);
		
		// used for things like spikes, where the weapon will be hurting the
		// player for its duration, but won't be "destroyed" like other weapons do
		playersHit.Add(Player.uLinkNetworkView().viewID);
		if (canHitMultipleTimes)
		{
			StartCoroutine(DoWeaponCooldown(Player));
		}
		
		if (destroyOnHit)
			DestroyThisWeapon();
		
		// Any hit that reaches this point ends the weapon unless teardown has already begun.
		if (!isDestroying)
			ServerDestroyProxies();
		
		this.uLinkNetworkView().RPC("PlayBoomerangAttackEffects", RPCMode.Others);
	}
	
	[RPC]
	public void PlayBoomerangAttackEffects() {
		//Client only
		if (Network.isServer) return;
		
		// Play the sound.
		if (hitSoundClip != null) {
			SoundManager.instance.PlaySound(hitSoundClip, gameObject);	
		}
	}
	
	protected void ServerDestroyProxies() {
		isDestroying = true;
		// CancelInvoke also stops the repeating ServerUpdatePosition, so clients get no further
		// corrections.
		CancelInvoke();
		DestroyThisWeapon(5);
		this.uLinkNetworkView().RPC("DestroyBoomerangProxies", RPCMode.Others);
	}
	
	[RPC]
	public void DestroyBoomerangProxies() {
		// isInitialized is set as well, so a client that never received a target still runs
		// Update, without retargeting.
		isDestroying = true;
		isInitialized = true;
	}
}
