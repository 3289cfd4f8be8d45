using UnityEngine;

/// <summary>
/// Boomerang flying at a fixed speed of 30. It aims at the nearest racer ahead of the owner, then
/// turns sharply once past them.
/// </summary>
public class BoomerangWeaponScript : WeaponScript
{
	public tk2dSprite			sprite;
	public AudioClip			hitSoundClip;
	
	public	float[]		duration;
	
	protected GameObject	targetCharacter;	// player being attacked
	protected bool			hasPassPlayer;		// has it moved past the player it wants to hit
	protected bool			isInitialized;		// one off initialization
	protected bool			isDestroying;
	
	protected float			speed					= 30.0f;	// fixed speed
	protected Vector3		heading					= Vector3.right;			// start direction
	protected Vector3	 	newHeading				= Vector3.right;
	protected float			timer;
	protected float			updateFromServerTick	= 0.5f;
	protected float			updatePositionTick		= (1-0.1f);
	/// <summary>
	/// The turn rate is 62 degrees per second until the target is passed, then 540.
	/// </summary>
	protected float			maximumTurningAngle		= 90-28;
	
	protected float			spriteRotation			= 1080.0f;
	
	public override void Initialize( GameObject	OwnerCharacter, int	WeaponLevel )
	{
		base.Initialize(OwnerCharacter, WeaponLevel);
		
		// only called server side

		// find first player to hit
		ServerLogic		serverLogic = ServerLogic.instance;
		
		// Among racers at or ahead of the owner's x, the one with the smallest x is kept.
		for (int charNr = serverLogic.characterList.Count - 1; charNr >= 0; charNr--)
		{
			if (serverLogic.characterList[charNr] == ownerCharacter || serverLogic.characterList[charNr].transform.position.x < ownerCharacter.transform.position.x)
				continue;
			if (targetCharacter == null)
				targetCharacter = serverLogic.characterList[charNr];
			else if (serverLogic.characterList[charNr].transform.position.x < targetCharacter.transform.position.x)
				targetCharacter = serverLogic.characterList[charNr];
			
		}
		if (targetCharacter != null)
		{
			// tell proxies who the target is
			this.uLinkNetworkView().RPC("InitializeBoomerang", uLink.RPCMode.Others, targetCharacter.uLinkNetworkView().viewID);
			
			// Corrections go out every 0.5 s after a 1 s delay.
			InvokeRepeating("ServerUpdatePosition", 1.0f, updateFromServerTick);
			
			// destroy self
			DestroyThisWeapon(GetFloatFromLeveledArray(duration, WeaponLevel));
		}
		else
		{
			// With no target, proxies are told to stop and the object is removed after 5 s.
			ServerDestroyProxies();
		}
			
		isInitialized = true;
	}
	
	[RPC]
	public void InitializeBoomerang(uLink.NetworkViewID targetViewID)
	{
		targetCharacter = ClientLogic.instance.GetCharacterFromViewID(targetViewID);
		isInitialized = true;
	}
	
	// Called server side
	protected void ServerUpdatePosition()
	{
		// send pos heading and speed to proxies
		Vector2		pos			= transform.position;
		Vector2		hdg			= heading;
		Vector2		newHdg		= newHeading;
		
		this.uLinkNetworkView().RPC("UpdatePositionsBoomerang", uLink.RPCMode.Others, pos, hdg, newHdg, timer);
	}
	
	[RPC]
	public void UpdatePositionsBoomerang(Vector2 serverPos, Vector2 serverHeading, Vector2 serverNewHeading, float serverTimer, uLink.NetworkMessageInfo info)
	{
		if (targetCharacter == null)
			return;

		transform.position	= serverPos;
		heading				= serverHeading;
		newHeading			= serverNewHeading;
		
		float				rpcTotalTime = (float)(uLink.Network.time - info.timestamp);
		// The client's retarget timer is shifted by the message latency so it fires at about the
		// same moment as the server's.
		timer = serverTimer - rpcTotalTime;
		
		if (heading != newHeading)
			heading = Vector3.RotateTowards(heading, newHeading, Mathf.Deg2Rad * ((maximumTurningAngle) * rpcTotalTime), 1000.0f);
		
		Vector3 dir = heading;
		dir.z = 0;
		transform.position += dir.normalized * speed * rpcTotalTime;
	}
	
	protected override void Update()
	{
		if (isInitialized == false)
			return;
		
		if (uLink.Network.isServer)
		{
			// destroy when having hit a player
			if (playersHit.Count > 0 && isDestroying == false)
			{
				ServerDestroyProxies();
			}
		}
	
		if (timer > 0.0f)
			timer -= Time.deltaTime;
		else if (isDestroying == false)
		{
			// calculate direction towards targetCharacter
			if (targetCharacter != null)
				newHeading = (targetCharacter.transform.position + Vector3.up) - transform.position;
			// The heading toward the target is refreshed every 0.9 s, not every frame.
			timer = updatePositionTick;
			if (hasPassPlayer)
				maximumTurningAngle = 540;
		}

		if (heading != newHeading)
			heading = Vector3.RotateTowards(heading, newHeading, Mathf.Deg2Rad * ((maximumTurningAngle) * Time.deltaTime), 1000.0f);
		Vector3 dir = heading;
		dir.z = 0;
		transform.position += dir.normalized * speed * Time.deltaTime;

		if (sprite != null)
			sprite.transform.Rotate(Time.deltaTime * spriteRotation * Vector3.forward);
	
		// check when player is behind
		if (targetCharacter != null)
		{
			if (transform.position.x > targetCharacter.transform.position.x)
			{
				hasPassPlayer = true;
			}
		}
	}
	
	// called when hitting a players collider
	// only the server processes hits
	public override void AttackPlayer( GameObject Player )		
	{
		if (uLink.Network.isClient)
			return;
		
		// only attack every player once
		if (playersHit.Contains(Player.uLinkNetworkView().viewID))
			return;
		
		// don't hit weapon owner
		if (Player.uLinkNetworkView().viewID == ownerViewID)
			return;
		
		// destroy the boomerang when reaching people who finished the race already
		CharacterStateOPS	state = Player.GetComponent<CharacterStateOPS>();
		// A finished racer ends the boomerang but does not stop the attack checks below.
		if (state.characterState == CharacterState.finishedRace)
			ServerDestroyProxies();
		
		// don't hit people who are invulnerable for some reason
		if (state.IsCharacterInvulnerable())
			return;
		
		if (state.IsCharacterMounted())
			DismountPlayer(Player);
		else
			KillPlayer(Player);
		
		// no multiple hits for each player and this projectile
		playersHit.Add(Player.uLinkNetworkView().viewID);
				
		// do cooldown timer, don't attack again until cooldown done
		if (canHitMultipleTimes)
			StartCoroutine(DoWeaponCooldown(Player));
		
		// destroy this weapon
		if (destroyOnHit)
			DestroyThisWeapon();
		
		// play attack effects
		this.uLinkNetworkView().RPC("PlayBoomerangAttackEffects", uLink.RPCMode.Others);
	}
	
	[RPC]
	public void PlayBoomerangAttackEffects()
	{
		if (uLink.Network.isServer)
			return;
		
		// hitsound
		if (hitSoundClip != null)
		{
			SoundManager.instance.PlaySound(hitSoundClip, gameObject);
		}
	}
	
	protected void ServerDestroyProxies()
	{
		// boomerang has hit something, it will not respawn
		isDestroying = true;
		
		DestroyThisWeapon(5.0f);

		// Proxies keep flying on their last heading until the 5 s destroy, because isDestroying
		// stops retargeting.
		this.uLinkNetworkView().RPC("DestroyBoomerangProxies", uLink.RPCMode.Others);
	}
	
	override
	public void DestroyThisWeapon()
	{
		CancelInvoke();
		base.DestroyThisWeapon();
	}
	
	[RPC]
	public void DestroyBoomerangProxies()
	{
		isDestroying = true;
		// isInitialized is set so a proxy that missed InitializeBoomerang still moves.
		isInitialized = true;
	}
}
