/*
 * A homing projectile that chases the character furthest ahead along x, leaving out its owner and
 * anyone who has finished the race. The same steering step runs every frame on server and clients.
 * On the server, Initialize starts two repeating calls: UpdateTarget picks a target once a second,
 * and OutputState sends position, heading and speed five times a second. Clients correct
 * themselves from those messages and push the state forward by the message's travel time. With no
 * target, every peer flies the shell off in a wobbling upward arc. Touching its target on the
 * server enlarges the collider and schedules destruction.
 */
using System.Collections.Generic;
using UnityEngine;

public class BlueShellWeaponScript : WeaponScript
{
	public	GameObject			sprite1;
	public	GameObject			sprite2;
	public	GameObject			sprite3;
	public	AudioClip			startSound;
	protected GameObject		targetCharacter;
	protected float				speed;
	/// <summary>
	/// Minimum speed near the target; the shell also starts at this speed.
	/// </summary>
	protected float				targetSpeed					= 30;
	public	  float				maxDistanceSpeed			= 50;
	public	  float				acceleration				= 10;
	protected float				rotationDegreesPerSecond	= 360;
	protected Vector3			heading						= Vector3.right;
	protected bool				doNoTargetAnimation;
	/// <summary>
	/// Compared squared (30 becomes 900): beyond this distance the shell speeds up, within it the
	/// shell slows down.
	/// </summary>
	protected float				maxDistanceFromTargetCharacter = 30;
	protected float				explosionRadius				= 7;
	public	  float				explosionKillTime			= 2.5f;
	protected float				destroyThisSoonTimer;
	protected float				upness;
	public	  float				animationRate				= 0.01f;
	protected float				animationTimer;
	protected int				currentSprite				= 1;
	public	  GameObject		PSEffects;
	
	protected override void Start ()
	{
		base.Start();
		
		// set initial speed
		speed = targetSpeed;
		
		// look rotation for shell model
		Vector3		hdg							= transform.position + heading - transform.position;
		Quaternion	rotation					= Quaternion.LookRotation(hdg, new Vector3(0,0,-1));
		// Clearing the x and y parts leaves only the z and w components, so the model turns only
		// around the z axis.
		rotation.x = 0.0f;
		rotation.y = 0.0f;
		transform.rotation						= rotation;
		
		// jump position
		transform.position						+= Vector3.right * 1 + Vector3.up;
		
		// find initial target character
		GetTargetCharacter();
		
		// Only clients play the start sound and show the first sprite frame.
		if (uLink.Network.isClient)
		{
			SoundManager.instance.PlaySound(startSound);
			sprite1.SetActive(true);
			sprite2.SetActive(false);
			sprite3.SetActive(false);
		}
	}

	public override void Initialize( GameObject	OwnerCharacter, int	WeaponLevel )
	{
		// called only on server
		base.Initialize(OwnerCharacter, WeaponLevel);

		// UpdateTarget update every second
		InvokeRepeating("UpdateTarget", 0.0f, 1.0f);
		// The state is sent every 0.2 s, while the target is resent only every second.
		InvokeRepeating("OutputState", 0.0f, 0.2f);
	}
	
	protected void OutputState()
	{
		// Once the fly-off has started, no more state is sent, so clients are not pulled back onto
		// a chase path.
		if (doNoTargetAnimation)
			return;
		
		// we assume this is running server side
		try
		{
			this.uLinkNetworkView().RPC("UpdateState", uLink.RPCMode.Others, new Vector2(transform.position.x, transform.position.y), new Vector2(heading.x, heading.y), speed);		
		}
		catch
		{
			Debug.LogWarning("Caught exception, RPCs cause argumentoutofrange exceptions via viewID");
		}
	}
	
	protected void UpdateTarget()
	{
		if (doNoTargetAnimation)
			return;
		
		// Runs again each second, so the shell can switch to a new leader.
		GetTargetCharacter();
		
		// we assume this is running server side
		try {
			// The RPC goes to All, so the server flips to the fly-off too. DestroyThisWeapon gets
			// 2, and CancelInvoke stops both repeating calls.
			if (targetCharacter == null)
			{
				// no targetCharacter to follow, move out of screen
				this.uLinkNetworkView().RPC("DoNoTargetAnimation", uLink.RPCMode.All);
				DestroyThisWeapon(2);
				CancelInvoke();
			}
			else
			{
				// Only others receive it, because the server already holds the target object.
				this.uLinkNetworkView().RPC("UpdateTargetRPC", uLink.RPCMode.Others, targetCharacter.uLinkNetworkView().viewID);
			}
		}
		catch
		{
			Debug.LogWarning("Caught exception, RPCs cause argumentoutofrange exceptions via viewID");
		}
	}
	
	protected void GetTargetCharacter()
	{
		float	ownerX = ownerCharacter.transform.position.x;
		List<GameObject> charList;
		// The server reads its own character list, while clients read their proxy list.
		if (uLink.Network.isServer)
			charList = ServerLogic.instance.characterList;
		else
			charList = ClientLogic.instance.proxyCharacterList;

		// drop a held target that finished the race already
		if (targetCharacter != null)
		{
			CharacterStateOPS	targetState = targetCharacter.GetComponent<CharacterStateOPS>();
			if (targetState != null && targetState.characterState == CharacterState.finishedRace)
				targetCharacter = null;
		}

		// Example: owner at x=10 and others at x=5, 20 and 35. The one at 5 is skipped because it
		// is not ahead of the owner, 20 becomes the pick, then 35 replaces it. A target kept from
		// an earlier call only has to be beaten by someone further ahead.
		foreach (GameObject	charObj in charList)
		{
			if (charObj == ownerCharacter)
				continue;

			// skip the person who finished the race already
			CharacterStateOPS	state = charObj.GetComponent<CharacterStateOPS>();
			if (state != null && state.characterState == CharacterState.finishedRace)
				continue;

			// ignore players behind us
			if (targetCharacter == null)
			{
				// While nothing is picked, only a character ahead of the owner can become the
				// first pick.
				if (charObj.transform.position.x > ownerX)
				{
					targetCharacter = charObj;
					continue;
				}
			}

			// target the player furthest ahead
			if (targetCharacter != null && charObj.transform.position.x > targetCharacter.transform.position.x)
				targetCharacter = charObj;
		}
	}
	
	// @RPC method
	[RPC]
	public void UpdateTargetRPC(uLink.NetworkViewID characterViewID)
	{
		// Clients turn the view ID into their local proxy object.
		if (uLink.Network.isClient)
			targetCharacter = ClientLogic.instance.GetCharacterFromViewID(characterViewID);
	}
	
	[RPC]
	public void DoNoTargetAnimation()
	{
		doNoTargetAnimation = true;		
	}

	[RPC]
	public void UpdateState(Vector2 position, Vector2 heading, float speed, uLink.NetworkMessageInfo info)
	{
		// target moved out of range
		if (doNoTargetAnimation)
			return;
		
		// we assume this is running client side
		double timestamp = info.timestamp;
		
		// time the state message has been under way
		float	deltaTime = (float)(uLink.Network.time - timestamp);

		// stored positioning data
		Vector3 currentPosition = new Vector3(position.x, position.y, 0);
		Vector3 currentHeading = new Vector3(heading.x, heading.y, 0);
		float currentSpeed = speed;
		
		// if we have no target the shell will not move
		if (targetCharacter == null)
			return;
		
		// 1
		Vector3	newPosition;
		// 2
		Vector3	newHeading;
		// 3
		float	newSpeed;
		// 4
		Quaternion	newRotation;
	
		// The server state is advanced by the latency in one step. Example: 0.1 s at speed 30
		// moves the shell 3 units.
		CalculatePositionSpeedHeadingRotation(targetCharacter, currentPosition, currentHeading, currentSpeed, out newPosition, out newHeading, out newSpeed, out newRotation, deltaTime);
		
		// pos in middle of frame
		transform.position = newPosition;
		transform.rotation = newRotation;

		// update values to start from end of frame
		this.speed = newSpeed;
		this.heading = newHeading;
		
	}
	
	
	
	protected void CalculatePositionSpeedHeadingRotation(GameObject targetCharacter, Vector3 currentPosition, Vector3 currentHeading, float currentSpeed, out Vector3 newPosition, out Vector3 newHeading, out float newSpeed, out Quaternion newRotation, float deltaTime)
	{
		newPosition = currentPosition;
		newHeading = currentHeading;
		newSpeed = currentSpeed;
		
		// adjust speed depending on distance to target character
		float	dist2 = (targetCharacter.transform.position - newPosition).sqrMagnitude;
			
		if (dist2 > maxDistanceFromTargetCharacter * maxDistanceFromTargetCharacter)
		{
			// speed up
			newSpeed += acceleration * deltaTime;
			if (newSpeed > maxDistanceSpeed)
				newSpeed = maxDistanceSpeed;
		}
		else
		{
			// use 2.5 times the acceleration for slowing down
			newSpeed -= acceleration * (2.5f) * deltaTime;
			if (newSpeed < targetSpeed)
				newSpeed = targetSpeed;
		}
		
		// adjust direction
		Vector3	targetHeading = (targetCharacter.transform.position + Vector3.up) - newPosition;
		
		// slowly rotate heading towards targetDirection
		newHeading = Vector3.RotateTowards(newHeading, targetHeading, Mathf.Deg2Rad * ((rotationDegreesPerSecond * deltaTime)), 1000.0f);

		// set direction towards targetCharacter
		Vector3	dir = newPosition + newHeading - newPosition;
		// Movement stays in the xy plane. The step length is speed·dt.
		dir.z = 0;
		newPosition += dir.normalized * newSpeed * deltaTime;
		
		// Rotation, set by dir
		Quaternion rotation		= Quaternion.LookRotation(dir, new Vector3(0,0,-1));
		rotation.x 				= 0.0f;
		rotation.y 				= 0.0f;
		newRotation				= rotation;
	}
	
	protected override void Update()
	{
		// bluey animation
		if (uLink.Network.isClient && animationTimer >= animationRate)
		{
			// animate model
			if (currentSprite == 1)
			{
				sprite1.gameObject.SetActive(false);
				sprite2.gameObject.SetActive(true);
				sprite3.gameObject.SetActive(false);
				currentSprite = 2;
			}
			else if (currentSprite == 2)
			{
				sprite1.gameObject.SetActive(false);
				sprite2.gameObject.SetActive(false);
				sprite3.gameObject.SetActive(true);
				currentSprite = 3;
			}
			else
			{
				sprite1.gameObject.SetActive(true);
				sprite2.gameObject.SetActive(false);
				sprite3.gameObject.SetActive(false);
				currentSprite = 1;
			}
			animationTimer = 0;
		}
		else
		{
			animationTimer += Time.deltaTime;
		}
		if (doNoTargetAnimation)
		{
				// The upward part grows with upness squared, and the sine sways x by 2 units at
				// 3.2 cycles per second. Example: at upness 1 the raw direction is (3, 3) plus
				// that sway.
				upness += Time.deltaTime;
				Vector3		dir = Vector3.right + Vector3.up * upness * upness;
				dir *= 3;
				dir += Vector3.left * 2 * Mathf.Sin(upness * 3.2f * 2 * Mathf.PI);
				// Keeps the last speed the shell had.
				transform.position += dir.normalized * speed * Time.deltaTime;
			
				Quaternion rotation		= Quaternion.LookRotation(dir, new Vector3(0,0,-1));
				rotation.x = 0.0f;
				rotation.y = 0.0f;
				transform.rotation		= rotation;
			return;
		}
		
		// no target to follow
		if (targetCharacter == null)
			return;
		
		// 1
		Vector3	newPosition;
		// 2
		Vector3	newHeading;
		// 3
		float	newSpeed;
		// 4
		Quaternion	newRotation;

		// Local simulation between server corrections. On the server it is the movement that gets
		// sent out.
		CalculatePositionSpeedHeadingRotation(targetCharacter, transform.position, heading, speed, out newPosition, out newHeading, out newSpeed, out newRotation, Time.deltaTime);
		
		transform.position = newPosition;
		transform.rotation = newRotation;
		speed = newSpeed;
		heading = newHeading;
	}

	
	// PARTICLE EFFECTS STOPPING
	protected override void OnTriggerEnter(Collider iCollider)
	{
		// Only the server handles hits.
		if (uLink.Network.isClient)
			return;
		
		// hit limit reached?
		if (canHitMultipleTimes == false && playersHit.Count > 0)
			return;
		
		// is it a character?
		if (iCollider.gameObject.tag != "Player")
			return;
		
		// explode when reaching the target
		if (iCollider.gameObject == targetCharacter)
		{
			// stop particle effects
			this.uLinkNetworkView().RPC("StopPSEffects", uLink.RPCMode.Others);
			
			// enlarge the collider for the explosion
			SphereCollider		sphere						= GetComponent<SphereCollider>();
			// Grows the trigger sphere to explosionRadius (7) just before the delayed destroy.
			sphere.radius = explosionRadius;
			
			// explode
			DestroyThisWeapon(0.01f);
			
			// Only a hit on the target writes explosionKillTime into the first RespawnTime entry.
			RespawnTime[0] = explosionKillTime;
		}

		AttackPlayer(iCollider.gameObject);
	}
	
	public override void KillPlayer( GameObject	Player )
	{
		base.KillPlayer(Player);
		
		// Clients get the victim's position so they can play the hit sound there.
		this.uLinkNetworkView().RPC("PlayAttackSound", uLink.RPCMode.Others, Player.transform.position);
	}
	
	[RPC]
	public void PlayAttackSound(Vector3	position)
	{
		if (uLink.Network.isClient)
		{
			SoundManager.instance.PlaySound(SoundEnum.ChainsawCutSound, position);
		}		
	}
	
	[RPC]
	public void StopPSEffects()
	{
		if (PSEffects != null)
		{
			// Unparenting keeps the effects alive after the shell goes. With emission off, no new
			// particles appear, and the object is removed after 2 s.
			PSEffects.transform.parent = null;
			
			ParticleSystem[]	emitters = PSEffects.GetComponentsInChildren<ParticleSystem>();
			
			foreach( ParticleSystem iPS in emitters )
			{
				iPS.enableEmission			= false;
			}
		
			PSEffects.AddComponent<DestroyThisTimed>().DestroyTime = 2.0f;
		}
	}
}
