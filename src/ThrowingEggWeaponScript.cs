/*
 * A thrown egg that flies in a spinning arc with a line trail; the server turns its hits into a
 * slow, a dismount or a splat, and sends each ending by RPC so every peer finishes it the same
 * way. It only moves once EggProxyInitialize sets doUpdate. Update keeps shifting the trail buffer
 * until FadeTrail clears trail. OnTriggerEnter and AttackPlayer run only on the server and choose
 * DestroyAndStickToCharacter, DestroyAndStickInGround or DestroyAndStickInHazard. Those RPCs stop
 * motion, fade the trail and add client-side effects, and a ground hit on a client can leave the
 * egg behind as a slow trap.
 */
using UnityEngine;
using System.Collections;
using Network = uLink.Network;
using RPCMode = uLink.RPCMode;
using NetworkViewID = uLink.NetworkViewID;

public class ThrowingEggWeaponScript : WeaponScript
{
	public float speed = 45;
	public float rotationSpeed = 180;
	public float launchUpVelocity = 30;
	public float gravity = 20;
	
	public float xOffset = 0;
	public float yOffset = 0;
	
	/// <summary>
	/// Accumulated spin in degrees about the view axis, seeded from the spawn rotation so the spin
	/// continues from the thrown angle.
	/// </summary>
	protected float currentAngle;
	protected float verticalVelocity;
	
	protected int NUM_OF_POINTS = 20;
	/// <summary>
	/// Buffer of recent trail positions with the newest at index 0; its length sets the
	/// LineRenderer vertex count.
	/// </summary>
	protected Vector3[] trailPoints;
	protected float trailTime;
	public LineRenderer trail;
	public int updatePerSecond = 10;
	/// <summary>
	/// Stays false until EggProxyInitialize runs, so the egg does not move before its start
	/// position and offsets are set.
	/// </summary>
	protected bool doUpdate;
	
	protected bool hasKilledPlayer;
	
	public GameObject eggImage;
	public string hitImageName;
	
	public GameObject playerEggDripPS;
	public GameObject eggSlowTrap;
	
	protected AudioSource flyingSource;
	protected AudioSource throwingSource;
		
	/// <summary>
	/// Per-level tables, read at weaponLevel in SlowPlayer.
	/// </summary>
	public float[] SlowAmount;
	public float[] SlowAcceleration;
	public float[] SlowTime;
	
	//awards
	protected bool didJoshiThrowThis = false;
	
	protected override void Start ()
	{
		base.Start();
		
		if(Network.isClient)
		{
			// The looping flight sound is kept so PlayHitSound can stop it on impact.
			flyingSource = SoundManager.instance.PlaySound(SoundEnum.Swing1Sound,this.gameObject);
			if(flyingSource != null)
			{
				flyingSource.loop = true;
			}
		}
		
		// Moves the egg 1.5 units right and 1 unit up from its spawn point before the arc starts.
		transform.position += Vector3.right*1.5f + Vector3.up;
		currentAngle = transform.rotation.eulerAngles.z;
		// Adds rather than assigns, so any vertical velocity already present is kept; with the
		// defaults the egg starts rising at 30 units per second.
		verticalVelocity += launchUpVelocity;
		
		trailPoints = new Vector3[NUM_OF_POINTS];
		if(trail != null)
		{
			trail.SetVertexCount(NUM_OF_POINTS);
			// Every point starts at the trail's own position, so the first frames draw no line
			// back to the world origin.
			for(int j = 0; j < NUM_OF_POINTS; ++j)
			{
				trailPoints[j] = trail.gameObject.transform.position;
				trail.SetPosition(j, trailPoints[j]);
			}
		}
		
		if(Network.isClient)
		{
			SoundManager.instance.PlaySound(SoundEnum.Swing1Sound,transform.position);
		}
	}

	[RPC]
	public void EggProxyInitialize(Vector3 iPosition, int weaponNumberCreated)
	{
		transform.position = iPosition;
		// Spreads out later eggs of a multi-throw: with weaponNumberCreated 2 and yOffset 3 the
		// vertical velocity gains 6, and speed gains twice xOffset.
		verticalVelocity += weaponNumberCreated * yOffset;
		speed += weaponNumberCreated * xOffset;
		doUpdate = true;
	}
	
	protected override void Update ()
	{
		if(doUpdate)
		{
			base.Update();
			// Ballistic step: with gravity 20 and launch velocity 30 the egg peaks after 1.5
			// seconds, then falls faster each frame.
			verticalVelocity -= gravity*Time.deltaTime;
			Vector3 newPosition = transform.position;
			
			newPosition.x += speed*Time.deltaTime;
			newPosition.y += verticalVelocity*Time.deltaTime;
			
			transform.position = newPosition;
			currentAngle += rotationSpeed*Time.deltaTime;
			// The rotation is rebuilt from the accumulated angle each frame; at 180 degrees per
			// second the egg makes half a turn per second.
			transform.rotation = Quaternion.AngleAxis(currentAngle,Vector3.back);
		}
		
		//update tail stuff
		if(trail != null)
		{
			// This runs even after doUpdate is cleared, so the trail keeps catching up to the
			// stopped egg until FadeTrail sets trail to null. Shifting from the end moves each
			// point one slot older per frame.
			for(int j = NUM_OF_POINTS-1; j > 0; --j)
			{
				trailPoints[j] = trailPoints[j-1];
				trail.SetPosition(j, trailPoints[j]);
			}
			trailPoints[0] = trail.gameObject.transform.position;
			trail.SetPosition(0,trailPoints[0]);
		}
	}
	
	protected override void OnTriggerEnter (Collider iCollider)
	{
		if(Network.isClient) return;	//Server calls everything
		
		//check for duplicated items
		if(playersHit.Count > 0) return;
				
		//check for collisions
		if(iCollider.gameObject.tag == "Player")
		{
			// Because of the playersHit check above, every trigger after the first player hit is
			// ignored, so the egg acts on at most one player.
			AttackPlayer(iCollider.gameObject);
		}
		else if(iCollider.gameObject.tag == "StageGround")
		{
			// The collider is removed before the broadcast so no further triggers reach this egg.
			// The owner's view ID is sent along so the owner's client can tag the slow trap.
			Destroy(collider);
			networkView.RPC("DestroyAndStickInGround",RPCMode.All,transform.position, ownerViewID);
			
			return;			
		}
		else if(iCollider.gameObject.tag == "Hazard")
		{
			Destroy(collider);
			// A hazard hit always ends the egg, with no trap.
			networkView.RPC("DestroyAndStickInHazard",RPCMode.All,transform.position);
			
			return;			
		}
	}

	public override void AttackPlayer(GameObject Player)
	{
		if(Network.isClient) return;	//Server calls everything
		if(playersHit.Contains(Player.uLinkNetworkView().viewID) == true) return;	//can't hit a player multiple times with this item
				
		//can't be hit by self
		if(Player.uLinkNetworkView().viewID == ownerViewID) return;
			
		if(Player.GetComponent<CharacterStateOPS>().IsCharacterInvulnerable()) return;
		
		// Unmounted players are slowed. Mounted players are only knocked off their mount and get
		// no slow.
		if(!Player.GetComponent<CharacterStateOPS>().IsCharacterMounted()) {
			SlowPlayer(Player);
		}
		else {
			DismountPlayer(Player);
		}
		
		// Recorded after either outcome, so the same player is never processed twice.
		playersHit.Add(Player.uLinkNetworkView().viewID);
	}
	
	/// <summary>
	/// Handles a hit on an unmounted player on the server: it broadcasts the stick-to-character
	/// ending, credits the owner and sends the slow modifier.
	/// </summary>
	public void SlowPlayer(GameObject Player)
	{
		//change matter state to destroyed
		this.uLinkNetworkView().RPC("DestroyAndStickToCharacter",RPCMode.All, Player.uLinkNetworkView().viewID);
		
		float speedAmount = 0;
		float speedAcceleration = 0;
		float speedTime = 0;
		
		speedAmount = GetFloatFromLeveledArray(SlowAmount,weaponLevel);
		speedAcceleration = GetFloatFromLeveledArray(SlowAcceleration,weaponLevel);
		speedTime = GetFloatFromLeveledArray(SlowTime,weaponLevel);
		
		// The owner's kill count goes up even though the player is only slowed.
		ServerLogic.instance.IncrementPlayerKillCount(ownerViewID,WeaponID.ThrowingEgg);
		// Sent to Others, which from the server means the clients, with the amount, acceleration
		// and duration for this level.
		Player.uLinkNetworkView().RPC("AddSpeedModifierToPlayer",RPCMode.Others,ModifierType.Item, speedAmount, speedAcceleration, speedTime);
	}
	
	public override void DestroyThisWeapon ()
	{
		// The collider is removed before the base destruction runs, so nothing can be hit during
		// it.
		Destroy(collider);
		base.DestroyThisWeapon();
	}
	
	public void PlayHitSound()	//Client receives RPC when server has destroyed the object.
	{
		if(Network.isServer) return;	//Server doesn't need to do anything this code does.
		SoundManager.instance.PlaySound(SoundEnum.Impact1Sound,this.gameObject);
		// Stops the looping flight sound started in Start. It is null on the server, or when no
		// source was returned.
		if(flyingSource != null)
		{
			flyingSource.Stop();
		}
	}
	
	[RPC]
	public void DestroyAndStickToCharacterRagdoll(NetworkViewID characterViewID)
	{
		print("destroy stick to character called");
		PlayHitSound();
		doUpdate = false;		//server syncs to where this should be
		StartCoroutine(FadeTrail());
		
		if(Network.isClient)	//Server doesn't need to do anything this code does.
		{
			GameObject characterGO = ClientLogic.instance.GetCharacterFromViewID(characterViewID);
			CharacterAnimationOP characterAnimScript = characterGO.GetComponent<CharacterAnimationOP>();
			
			characterAnimScript.AttachGOToRagdoll(gameObject);
		}
	}

	
	[RPC]
	public void DestroyAndStickToCharacter(NetworkViewID characterViewID)
	{
		PlayHitSound();
		doUpdate = false;		//server syncs to where this should be
		StartCoroutine(FadeTrail());
		
		if(Network.isClient)	//Server doesn't need to do anything this code does.
		{
			GameObject character = ClientLogic.instance.GetCharacterFromViewID(characterViewID);
			CharacterAnimationOP characterAnimScript = character.GetComponent<CharacterAnimationOP>();
			
			//change appearance
			GameObject temp = Instantiate(playerEggDripPS) as GameObject;
			temp.transform.parent = characterAnimScript.AttachPSToThisGO.transform;
			// Both effects sit at local (0, 1.4, -10) under the character's attach point, so they
			// move with the character.
			temp.transform.localPosition = new Vector3(0,1.4f,-10);
			GameObject temp2 = Instantiate(destroyAnimationPS) as GameObject;
			temp2.transform.parent = characterAnimScript.AttachPSToThisGO.transform;
			temp2.transform.localPosition = new Vector3(0,1.4f,-10);
		}
		// Runs on every peer, so each side removes its own copy.
		Destroy(gameObject);
	}
	
	[RPC]
	public void DestroyAndStickInHazard(Vector3 endPosition)	//Client receives RPC when server has destroyed the object.
	{
		// Snaps to the impact point reported by the server, so all peers end at the same spot.
		transform.position = endPosition;
		PlayHitSound();
		doUpdate = false;		//server syncs to where this should be
		StartCoroutine(FadeTrail());
		
		if(Network.isClient && destroyAnimationPS != null)	//Animations are Client Side
		{
			Vector3 effectPosition = transform.position;
			// Depth comes from the shared front/back constants, not from the egg's own z.
			effectPosition.z = destructionAnimationInFrontOfCharacter ? GHConst.WEAPON_FRONT_Z : GHConst.WEAPON_BACK_Z;
			Instantiate(destroyAnimationPS, effectPosition, Quaternion.identity);
		}
		
		if(Network.isClient && destructionSound != SoundEnum.none)
		{
			SoundManager.instance.PlaySound(destructionSound,transform.position);
		}
		
		Destroy(this.gameObject);
	}

	[RPC]
	public void DestroyAndStickInGround(Vector3 endPosition, NetworkViewID iViewID)	//Client receives RPC when server has destroyed the object.
	{
		transform.position = endPosition;
		PlayHitSound();
		doUpdate = false;		//server syncs to where this should be
		StartCoroutine(FadeTrail());
		
		if(Network.isClient && destroyAnimationPS != null)	//Animations are Client Side
		{
			// Resetting the rotation makes transform.up point world up, so the 1.2-unit ray below
			// goes straight down instead of along the spun egg.
			gameObject.transform.rotation = Quaternion.identity;
			RaycastHit hit = new RaycastHit();
			
			Vector3 effectPosition = transform.position;
			effectPosition.z = destructionAnimationInFrontOfCharacter ? GHConst.WEAPON_FRONT_Z : GHConst.WEAPON_BACK_Z;
			Instantiate(destroyAnimationPS, effectPosition, Quaternion.identity);

			if (Physics.Raycast(endPosition, -(transform.up), out hit, 1.2f))
			{
				// On a Slow-tagged surface the splat takes that object's position, 0.3 lower, and
				// that object's rotation.
				if(hit.collider.tag == "Slow") //wind lane
				{
					Vector3 splatPosition = hit.transform.position;
					splatPosition.y -= 0.3f;
					transform.position = splatPosition;
					transform.rotation = hit.transform.rotation;						
					
					GHTool.ChangeSprite(eggImage.GetComponent<tk2dSprite>(),"eggSplatter");
				}
				else if(hit.collider.name != "WeaponThrowingEggServer") //no trap on top of a trap
				{
					Vector3 splatPosition = transform.position;
					splatPosition.y -= 0.3f;
					transform.position = splatPosition;
					// Aligns the splat with the surface normal the ray hit.
					transform.up = hit.normal;
					
					GHTool.ChangeSprite(eggImage.GetComponent<tk2dSprite>(),"eggSplatter");
				}
				else
				{
					Destroy(this.gameObject);
					return;
				}
				
				//turn into trap
				if(eggSlowTrap != null)
				{
					// The trap is parented to the egg, so it lasts as long as the egg object does.
					GameObject go = Instantiate(eggSlowTrap,effectPosition, hit.transform.rotation) as GameObject;
					if(go != null)
					{
						go.transform.parent = transform;
						go.transform.up = hit.normal;
						
						// Only on the throwing player's client does the trap receive the owner's
						// view ID.
						if(ClientLogic.instance != null && ClientLogic.instance.ownerCharacter.uLinkNetworkView().viewID == iViewID)
						{
							SpeedModifierObjectScript script = go.GetComponent<SpeedModifierObjectScript>();
							script.InitOwnerID(iViewID);
						}
					}
				}
			}
			else		//default case
			{				
				// Nothing within 1.2 units below means no trap, so the egg is removed.
				Destroy(this.gameObject);
			}
		}
		
		// Destroy is deferred to the end of the frame, so transform.position can still be read
		// here.
		if(Network.isClient && destructionSound != SoundEnum.none)
		{
			SoundManager.instance.PlaySound(destructionSound,transform.position);
		}
	}

	IEnumerator FadeTrail()
	{
		// Each step waits about 1/15 of a second.
		yield return new WaitForSeconds(0.066666667f);	//fade for a few frames
		Color clientAlpha = Color.white;
		clientAlpha.a = 1;
		
		Color endAlpha = Color.white;
		endAlpha.a = 1;
		LineRenderer clientTrail = gameObject.GetComponentInChildren<LineRenderer>();
		// The start colour loses 0.1 per step and hits zero after 10 steps. The end colour loses
		// about 0.067 per step and needs about 15, roughly one second, which ends the loop. The
		// loop also stops once the child LineRenderer is gone.
		while(clientTrail && endAlpha.a > 0)
		{
			clientAlpha.a -= 0.1f;
			endAlpha.a -= 0.06666667f;
			if(clientAlpha.a < 0)
			{
				clientAlpha.a = 0;
			}
			
			if(endAlpha.a < 0)
			{
				endAlpha.a = 0;
			}
			
			clientTrail.SetColors(clientAlpha, endAlpha);
			yield return new WaitForSeconds(0.066666667f);
		}
		// Clearing trail stops Update from moving the trail points.
		trail = null;
	}

	public override void OnDestroy ()
	{
		// Overrides without calling the base, so none of the base destroy behaviour runs for this
		// egg.
		if(isAppExiting) return;

	}

	public void SetJoshi()
	{
		didJoshiThrowThis = true;
	}
}
