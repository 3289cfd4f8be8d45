/*
 * Steers a homing missile toward a target character in the x-y plane, with a capped turn rate and
 * a speed that rises when far and settles back when close. The server picks the target in
 * Initialize and broadcasts either a no-target RPC or the target's view ID and level. Every peer
 * then runs the same motion step each frame, and the server also sends position, heading and speed
 * every 0.1 s so clients re-base and extrapolate by packet age. The server destroys the missile
 * when its lifetime or its short no-target timer runs out, while clients blink a light faster as
 * lifetime drains.
 */
using UnityEngine;
using Network = uLink.Network;
using RPCMode = uLink.RPCMode;
using NetworkViewID = uLink.NetworkViewID;
using NetworkMessageInfo = uLink.NetworkMessageInfo;

	// Type inherited from WeaponScript
	public class HomingMissileWeaponScript : WeaponScript
	{
		public tk2dSprite lightSprite;
		
		/// <summary>
		/// Stays null until the server's lookup or the state RPC resolves it; homing is skipped
		/// while it is null.
		/// </summary>
		protected GameObject targetCharacter;

		protected float speed; //misssile moves at this speed

		protected bool isLightOn = false;

		/// <summary>
		/// Once set, Update flies a fixed wobbling path and incoming server state is ignored.
		/// </summary>
		protected bool doNoTargetAnimation = false;

		/// <summary>
		/// Only set on the server when no target is found; while above zero it decides destruction
		/// instead of lifetimeTimer.
		/// </summary>
		protected float destroyThisSoonTimer = 0;

		protected float upness = 0;

		public float maxDistanceFromTargetCharacter = 40.0f;

		public float targetSpeed = 25.0f;

		public float maxDistanceSpeed = 50.0f;

		public float acceleration = 10.0f;

		public float[] rotationDegreesPerSecondByLevel = new float[]{60.0f,75.0f,85.0f,95.0f,100.0f};

		public float[] lifetimeByLevel = new float[]{15.0f,15.0f,15.0f,15.0f,15.0f};

		protected float rotationDegreesPerSecond = 60; //missile rotation rate used for homing

		protected Vector3 heading = Vector3.right; //current heading of the missile

		/// <summary>
		/// Denominator for the blink interval; only clients replace the default of 1 through
		/// SetLifetime.
		/// </summary>
		protected float lifetime = 1.0f;

		protected float lightOffBaseTime = 0.5f;

		protected float switchLightTimer = 0.15f;

						
		public float lifetimeTimer
		{ //This timer keeps track of how long before the missile destroys itself
			get;
			protected set;
		}

						
		protected override void Start()
		{
			base.Start();
			
			speed = targetSpeed;
			
			//Setup up initial missile rotation to face its heading
			Vector3 direction = (transform.position + heading) - transform.position;
			// Zeroing x and y keeps only the spin about the z-axis, so the sprite faces its
			// heading without tilting out of the 2D plane; later rotations repeat this step.
			Quaternion newRotation = Quaternion.LookRotation(direction, new Vector3(0, 0, -1));
			newRotation.x = 0;
			newRotation.y = 0;
			transform.rotation = newRotation;
			
			transform.position += (Vector3.right * 1 + Vector3.up);
			
						
			if(Network.isServer)
			{
				// Starts at once and repeats every 0.1 s, so clients get server state ten times a
				// second.
				InvokeRepeating("OutputState", 0, .1f);
			}
		}

		public override void Initialize(GameObject OwnerCharacter, int WeaponLevel)
		{

			base.Initialize (OwnerCharacter, WeaponLevel);
						
			//Setup missile owner and find initial target

			targetCharacter = ServerLogic.instance.GetTargetCharacter(OwnerCharacter, false);

			// With no target the missile lives 1.2 s on the server and every peer switches to the
			// scripted no-target flight.
			if(targetCharacter == null)
			{
				destroyThisSoonTimer = 1.2f;
				this.uLinkNetworkView().RPC("DoNoTargetAnimation", RPCMode.All);
			}
			else{
				// The target travels as its view ID, and each peer maps it back to its own
				// character object.
				this.uLinkNetworkView().RPC("InitializeHomingMissileWeaponState", RPCMode.All, targetCharacter.uLinkNetworkView().viewID, weaponLevel);	
			}

			
		}

		[RPC]
		public void InitializeHomingMissileWeaponState(NetworkViewID characterViewID, int level)
		{
			// Runs on every peer, the server included under RPCMode.All, so turn rate and lifetime
			// match everywhere.
			rotationDegreesPerSecond = GetFloatFromLeveledArray(rotationDegreesPerSecondByLevel, level);
			lifetimeTimer = GetFloatFromLeveledArray(lifetimeByLevel, level);

			if(Network.isClient)
			{
				SetLifetime(lifetimeTimer);
			}

			if(Network.isClient)
			{
				targetCharacter = ClientLogic.instance.GetCharacterFromViewID(characterViewID);	
			}
			else{
				targetCharacter = ServerLogic.instance.GetCharacterFromViewID(characterViewID);
			}
		}
		
		public void SetLifetime(float lifetime)
		{
			this.lifetime = lifetime;
			
			lightSprite.renderer.enabled = false;
		}

		[RPC]
		public void DoNoTargetAnimation()
		{
			doNoTargetAnimation = true;
		}
		
		

		[RPC]
		public void UpdateState(Vector2 position, Vector2 heading, float speed, NetworkMessageInfo info)
		{
			if(doNoTargetAnimation)
			{
				return;
			}
			//get the difference of time stamps between a packet sent by a player and the current time on a server. 
			
			double timestamp = info.timestamp;
			
			// Packet age, used as the step to push the server's reported state forward; e.g. 0.05
			// s at speed 25 moves the missile about 1.25 units past the reported point.
			double deltaTime = Network.time - timestamp;
			
			Vector3 position3 = new Vector3(position.x,position.y,0);
			Vector3 heading3 = new Vector3(heading.x,heading.y,0);
			

			float linearSpeed = speed;
			
			if(targetCharacter == null)
			{
				return;
			}
			
			Vector3 newPosition;
			Vector3 newHeading;
			float newSpeed;
			Quaternion newRotation;

			// The per-frame step is reused with the packet age as delta, so the client lands where
			// the server's missile should be now.
			CalculatePositionSpeedHeadingRotation(targetCharacter, position3, heading3, linearSpeed, out newPosition, out newHeading, out newSpeed, out newRotation, (float) deltaTime);
			
			transform.position = newPosition;
			transform.rotation = newRotation;
			
			//now get ready for the next packet
			this.speed = newSpeed;
			this.heading = newHeading;
			
		}

		protected void CalculatePositionSpeedHeadingRotation(GameObject targetCharacter, Vector3 currentPosition, Vector3 currentHeading, float currentSpeed, out Vector3 newPosition, out Vector3 newHeading, out float newSpeed, out Quaternion newRotation, float deltaTime)
		{
			newPosition = currentPosition;
			newHeading = currentHeading;
			newSpeed = currentSpeed;
			
			
			// Squared distances avoid a square root; with the default 40 the threshold is 1600.
			float distanceSquaredFromTargetCharacter = (targetCharacter.transform.position - newPosition).sqrMagnitude;

			if(distanceSquaredFromTargetCharacter > (maxDistanceFromTargetCharacter * maxDistanceFromTargetCharacter))
			{ //Increase speed when too far
				// With defaults, speed 25 and a 0.1 s step give 26; reaching the cap of 50 takes
				// 2.5 s of being far.
				newSpeed += acceleration * deltaTime;
				
				if(newSpeed > maxDistanceSpeed)
				{
					newSpeed = maxDistanceSpeed;	
				}
			}
			else{
				
				
				//Restore speed when caught up
				newSpeed -= (acceleration * 2.5f * deltaTime);
				
				
				// Slowing runs at 2.5 times the acceleration, 25 units/s² by default, so 50 drops
				// back to 25 in 1 s; the clamp keeps cruise speed as the floor.
				if(newSpeed < targetSpeed)
				{
					newSpeed = targetSpeed;
				}
			}
			
			//hover a little above the center of the character
			Vector3 newTargetPosition = targetCharacter.transform.position + Vector3.up;
			
			Vector3 directionVector = newTargetPosition - newPosition;
			
			//Angle missile heading towards directionVector keeping into account rotation speed can't be faster than a max amount
			Vector3 finalHeading = Vector3.RotateTowards(newHeading, directionVector, Mathf.Deg2Rad * (rotationDegreesPerSecond * deltaTime), 1000);
			newHeading = finalHeading;

			//calculate missile position
			Vector3 newPosDirectionVect = (newPosition + newHeading) - newPosition;
			newPosDirectionVect.z = 0; //Lock movements to the x-y plane (2D)
			
			// Normalizing makes the distance moved depend only on speed, not on the heading's
			// length.
			newPosition = newPosition + ((newPosDirectionVect.normalized) * newSpeed * deltaTime);

			
			//calculate missile rotation
			Quaternion newRot = Quaternion.LookRotation(newPosDirectionVect, new Vector3(0,0,-1));
			newRot.x = 0;
			newRot.y = 0;
			newRotation = newRot;
		}
		
		protected void OutputState()
		{
			if(doNoTargetAnimation)
			{
				return;
			}
			try{
				// Runs every 0.1 s, so while the target has finished the race the remaining
				// lifetime halves on each call, e.g. 12, 6, 3, 1.5 s.
				if(targetCharacter.GetComponent<CharacterStateOPS>().characterState == CharacterState.finishedRace)
				{
					lifetimeTimer /= 2.0f;
				}

				// Sent only to others; position and heading go as 2D vectors because z plays no
				// part in the motion.
				this.uLinkNetworkView().RPC("UpdateState", RPCMode.Others, 
				                new Vector2(transform.position.x,transform.position.y),
				                new Vector2(heading.x,heading.y), 
				                speed);
			}
			catch{
				Debug.LogWarning("Caught exception, RPCs cause argumentoutofrange exceptions via viewID"); // :(
				
			}
			
		}
		
		protected override void Update()
		{

			if(doNoTargetAnimation)
			{
				upness += Time.deltaTime;

				// Ignores any target: the path climbs more steeply as upness² grows while x
				// wobbles by ±2 at 3.2 cycles per second; e.g. at upness 1 the direction is about
				// (1.1, 3, 0).
				Vector3 newTargetPos = Vector3.right * 3 + Vector3.up * upness * upness * 3;
				newTargetPos += Vector3.left * 2 * Mathf.Sin(upness * 3.2f * 2.0f * Mathf.PI);

				transform.position += newTargetPos.normalized * speed * Time.deltaTime;
				Quaternion newRot = Quaternion.LookRotation(newTargetPos, new Vector3(0,0,-1));
				newRot.x = 0;
				newRot.y = 0;
				transform.rotation = newRot;
			}
			else{

				if(targetCharacter == null)
				{
					// Returns before the destroy and blink steps below, so only the countdown
					// runs.
					lifetimeTimer -= Time.deltaTime;
					return;
				}
						//per frame only accurate with some perturbations from the server's authoritative calculation, and mostly converging to consistency after some time. not any worse than the position slerping that's done later, and feel a bit more dynamic.
				lifetimeTimer -= Time.deltaTime;
				
				Vector3 newPosition;
				Vector3 newHeading;
				float newSpeed;
				Quaternion newRotation;
				
				// Every peer steps the homing locally each frame; on clients, server packets
				// correct the drift.
				CalculatePositionSpeedHeadingRotation(targetCharacter, transform.position, heading, speed, out newPosition, out newHeading, out newSpeed, out newRotation, Time.deltaTime);
				
				//now get ready for the next packet
				transform.position = newPosition;
				transform.rotation = newRotation;
				speed = newSpeed;
				heading = newHeading;

			}

			if(Network.isServer)
			{
				if(destroyThisSoonTimer > 0)
				{
					destroyThisSoonTimer -= Time.deltaTime;
					if(destroyThisSoonTimer <= 0)
					{
						DestroyThisWeapon();
					}
				}
				else if(lifetimeTimer <= 0)
				{
					DestroyThisWeapon();
				}
			}


			if(Network.isClient)
			{
				// Lit and dark phases alternate; each phase lasts the remaining share of the
				// lifetime times lightOffBaseTime.
				switchLightTimer -= Time.deltaTime;
				if(switchLightTimer <= 0)
				{
					if(isLightOn)
					{
						lightSprite.renderer.enabled = false;
						isLightOn = false;
						
						float theLifetimeTimer = lifetimeTimer;
						if(theLifetimeTimer <= .04f)
						{
							theLifetimeTimer = .04f;
						}
						
						// E.g. lifetime 15 with 7.5 s left gives 0.5 × 0.5 = 0.25 s; the 0.04
						// floor keeps the interval positive, about 0.0013 s near the end.
						float nextBlinkProportion = (theLifetimeTimer / lifetime); // From 0 - 1
						float switchOut = nextBlinkProportion * lightOffBaseTime;
						
						switchLightTimer = switchOut;
					}
					else{
						lightSprite.renderer.enabled = true;
						isLightOn = true;
						
						// A beep starts each lit phase, so the beeps speed up with the blinking.
						SoundManager.instance.PlaySound(SoundEnum.Beep1Sound, gameObject);
						
						float theLifetimeTimer = lifetimeTimer;
						if(theLifetimeTimer <= .04f)
						{
							theLifetimeTimer = .04f;
						}
						
						float nextBlinkProportion = (theLifetimeTimer / lifetime); // From 0 - 1
						float switchOut = nextBlinkProportion * lightOffBaseTime;
						
						switchLightTimer = switchOut;
					}
				}
			}
		}
	}
