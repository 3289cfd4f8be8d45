/*
 * Base behaviour for network-instantiated mounts that ride on a character.
 * uLink_OnNetworkInstantiate reads the owner's view ID and five stat values from the initial data,
 * scales the tuning fields, finds the owner and parents the mount to it. Start opens the attack
 * window and applies the speed boost. Update counts attackTimer and destroyTimer down to stop the
 * attack animation and play the fade animation. On the server, Update also dismounts and destroys
 * the mount when time is up or the owner leaves the mountedRacing state. Hits flow from
 * OnTriggerStay to AttackPlayer. AttackPlayer dismounts mounted targets, kills the rest, and uses
 * playersHit to block repeat hits until DoWeaponCooldown clears them. Subclasses override these
 * steps.
 */
using System.Collections.Generic;
using UnityEngine;

public class GenericMountScript : uLink.MonoBehaviour 
{
	#region Public variables to be set in inspector
	public MountID mountID;
	public ReactionID reactionID;
	
	public float MountSpecial;
	
	public float MaxBonusRatio = 0.3f; // mounts will be 30% stronger with high mount stats
	public float MountBoostAmount = 0.5f;
	public float MountAttackDuration = 1f;
	public float RespawnTime = 2f;
	public float MountTotalDuration = 5f;
	
	public bool attackOnStart = true;
	public bool canHitMultipleTimes = true;
	
	public AudioClip creationSound;
	public SoundEnum attackSound = SoundEnum.MountAttackSound;
	public GameObject hitPSPrefab;
	
	public GameObject destroyAnimationPS;
	public SoundEnum destructionSound;
	public bool destructionAnimationInFrontOfCharacter = true;
	#endregion
	
	protected GameObject ownerCharacter;
	protected uLink.NetworkViewID ownerViewID;
	protected CharacterStateOPS ownerStateOPS;
	protected CharacterAnimationOP ownerAnimationOP;
	protected CharacterDirectorO ownerDirectorO;
	protected float[] mountParameters;
	protected bool isAppExiting = false;
	
	/// <summary>
	/// These are the view IDs of players hit recently. Membership in the list makes AttackPlayer
	/// ignore that player.
	/// </summary>
	protected List<uLink.NetworkViewID> playersHit;
	protected float MountAcceleration;
	protected int parameter1;
	protected int parameter2;
	protected int parameter3;
	protected int parameter4;
	protected int parameter5;
	
	protected float attackCooldown;
	protected float timeBeforeFade;
	
	protected float attackTimer;
	protected float destroyTimer;
	protected bool hasPlayedDestroyAnimation;
	#region Monoevents
	
	virtual public void uLink_OnNetworkInstantiate(uLink.NetworkMessageInfo data)
	{
		// The reads must follow the order in which the initial data was written: one view ID, then
		// five ints.
		ownerViewID = data.networkView.initialData.ReadNetworkViewID();
		parameter1 = data.networkView.initialData.Read<int>();
		parameter2 = data.networkView.initialData.Read<int>();
		parameter3 = data.networkView.initialData.Read<int>();
		parameter4 = data.networkView.initialData.Read<int>();
		parameter5 = data.networkView.initialData.Read<int>();
		
		// set up mount stats
		{
			// Each stat grows by up to MaxBonusRatio. For example, parameter1 = 50 gives 1 + .3 *
			// 50 / 100 = 1.15, so a MountBoostAmount of .5 becomes .575. A value of 100 gives 1.3,
			// and 0 leaves the stat unchanged.
			MountBoostAmount *= 1f + MaxBonusRatio * parameter1 / 100f;
			MountAttackDuration *= 1f + MaxBonusRatio * parameter2 / 100f;
			RespawnTime *= 1f + MaxBonusRatio * parameter3 / 100f;
			MountTotalDuration *= 1f + MaxBonusRatio * parameter4 / 100f;
			MountSpecial *= 1f + MaxBonusRatio * parameter5 / 100f;
		}
		
		MountAcceleration = 1;
		attackCooldown = .5f;
		
		// The fade animation plays when 30% of the scaled ride remains. For example, a 5s total
		// gives a fade at 1.5s left.
		timeBeforeFade = MountTotalDuration * .3f;
		
		if (uLink.Network.isServer)
		{
			ownerCharacter = ServerLogic.instance.GetCharacterFromViewID(ownerViewID); //ServerLogic looks for View ID (SERVER)
		}
		else
		{
			ownerCharacter = ClientLogic.instance.GetCharacterFromViewID(ownerViewID); //ClientLogic looks for View ID
		}
		
		// When the owner is not found, the server destroys the mount at once. A client keeps the
		// owner references null, which is why later code null-checks ownerAnimationOP and
		// ownerStateOPS.
		if (ownerCharacter != null)
		{
			ownerStateOPS = ownerCharacter.GetComponent<CharacterStateOPS>();
			ownerAnimationOP = ownerCharacter.GetComponent<CharacterAnimationOP>();
			ownerDirectorO = ownerCharacter.GetComponent<CharacterDirectorO>();
			
			// Parenting at local zero makes the mount follow the owner.
			transform.parent = ownerCharacter.transform;
			transform.localPosition = Vector3.zero;
    	}
		else if (uLink.Network.isServer)
		{
			DestroyThisWeapon();
		}
	}
	
	virtual protected void Awake()
	{
		// The list is created in Awake so that it exists before any trigger callback or
		// AttackPlayer call uses it.
		playersHit = new List<uLink.NetworkViewID>();
	}
	
	virtual protected void Start()
	{
		if (attackOnStart)
		{
			PlayMountAttackAnimation();
			attackTimer = MountAttackDuration;
		}
		else
		{
			StopMountAttackAnimation();
			attackTimer = 0f;
		}
		
		destroyTimer = MountTotalDuration;
		
		if (ownerStateOPS != null)
			ownerStateOPS.AddSpeedModifier(ModifierType.Mount, MountBoostAmount, MountAcceleration, MountAttackDuration);
		
		if (uLink.Network.isClient && creationSound != null)
			SoundManager.instance.PlaySound(creationSound, this.gameObject);
	}
	
	
	virtual protected void Update()
	{
		if (attackTimer > 0)
		{
			// Because of the > 0 guard, StopMountAttackAnimation runs only once, in the frame the
			// timer crosses zero.
			attackTimer -= Time.deltaTime;
			if (attackTimer <= 0)
			{
				StopMountAttackAnimation();
			}
		}
		
		if (destroyTimer > 0)
		{
			destroyTimer -= Time.deltaTime;
			if (destroyTimer <= timeBeforeFade)
			{
				if (hasPlayedDestroyAnimation == false)
				{
					// The flag makes the fade animation play once, even though destroyTimer stays
					// under timeBeforeFade on every later frame.
					hasPlayedDestroyAnimation = true;
					PlayDestroyAnimation();
				}
			}
		}
		
		if (uLink.Network.isServer)
		{
			if (destroyTimer <= 0)
			{
				// The owner is dismounted before the weapon is destroyed. Destroying this
				// component in DestroyThisWeapon stops further Update calls.
				DismountPlayer(ownerCharacter);
				DestroyThisWeapon();
			}
			// If the owner leaves the mountedRacing state for any reason, the mount ends early.
			if (ownerStateOPS != null && ownerStateOPS.characterState != CharacterState.mountedRacing)
			{
				DestroyThisWeapon();
			}
		}
	}
	
	//Collider only exists on server
	virtual protected void OnTriggerStay(Collider iCollider)
	{
		if (uLink.Network.isClient)
			return;
		
		//only really harm players if attack is on
		if (attackTimer <= 0)
			return;
		
		// Only objects tagged Player are passed to AttackPlayer.
		if (iCollider.gameObject.tag == "Player")
		{
			AttackPlayer(iCollider.gameObject);
		}
	}
	
	#endregion
	
	public virtual void AttackPlayer(GameObject Player)
	{
		if (uLink.Network.isClient)
			return;
		
		// Checks are ordered: a player already in the cooldown list, the owner itself, then an
		// invulnerable player. Any of them ends the hit without effect.
		if (playersHit.Contains(Player.uLinkNetworkView().viewID))
			return;
		
		if (Player.uLinkNetworkView().viewID == ownerViewID)
			return;
		
		CharacterStateOPS charState = Player.GetComponent<CharacterStateOPS>();
		
		if (charState.IsCharacterInvulnerable())
			return;
		
		if (charState.IsCharacterMounted())
		{
			// Mounted targets lose their mount instead of their life.
			DismountPlayer(Player);
		}
		else
		{
			KillPlayer(Player);
		}
		
		playersHit.Add(Player.uLinkNetworkView().viewID);
		
		// When canHitMultipleTimes is false, the view ID is never removed, so each player is hit
		// only once per mount.
		if (canHitMultipleTimes)
			StartCoroutine(DoWeaponCooldown(Player));
	}
	
	#region Kill and dismount player
	public virtual void KillPlayer(GameObject Player)
	{
		if (uLink.Network.isClient || Player == null)
			return;
		
		// The victim's respawn goes to all peers, while the death and kill counts are updated
		// through ServerLogic.
		Player.uLinkNetworkView().RPC("RespawnFromHazardOrWeapon", uLink.RPCMode.All, Player.transform.position, RespawnTime, reactionID);
		
		ServerLogic.instance.IncrementPlayerDeathCount(Player.uLinkNetworkView().viewID);
		ServerLogic.instance.IncrementPlayerKillCount(ownerViewID, WeaponID.MountAttack);
		
		Vector3 playerPosition = Player.transform.position;
		Vector2 pos = new Vector2(playerPosition.x, playerPosition.y);
		// Hit effects go to Others because the server, the sender, needs no visuals. The z
		// coordinate is dropped, and PlayAttackPS supplies it.
		this.uLinkNetworkView().RPC("PlayAttackPS", uLink.RPCMode.Others, pos);
	}
	
	public virtual void DismountPlayer(GameObject Player)
	{
		if (uLink.Network.isClient || Player == null)
			return;
		
		//Dismount the player
		Player.uLinkNetworkView().RPC("GetOffMountRPC", uLink.RPCMode.Owner);
	}
	#endregion
	
	#region Destroy this shit
	public virtual void OnDestroy()
	{
		// isAppExiting is set in OnApplicationQuit, so shutting the application down spawns no
		// destruction effect or sound.
		if (isAppExiting)
			return;
		
		if (uLink.Network.isClient && destroyAnimationPS != null)
		{
			Vector3 position = transform.position;
			// The z coordinate comes from constants so the effect draws in front of or behind the
			// character, as the inspector flag chooses.
			position.z = destructionAnimationInFrontOfCharacter ? GHConst.WEAPON_FRONT_Z : GHConst.WEAPON_BACK_Z;
			Instantiate(destroyAnimationPS, position, transform.rotation);
		}
		
		if (uLink.Network.isClient && destructionSound != SoundEnum.none)
		{
			SoundManager.instance.PlaySound(destructionSound, this.transform.position);
		}
	}
	
	
	virtual protected void OnApplicationQuit()
	{
		isAppExiting = true;
	}
	
	
	public virtual void DestroyThisWeapon()
	{
		// The weapon object is handed to WeaponHandler, and this component is destroyed as well.
		WeaponHandler.DestroyWeapon(this.gameObject);
		MonoBehaviour.Destroy(this);
	}
	
	// Server Side Only!
	public virtual void DestroyThisWeapon(float delayTime)
	{
		// The delay runs as a coroutine on this component, so it ends without destroying anything
		// if the component is destroyed first.
		StartCoroutine(DelayDestroy(delayTime));
	}

	protected System.Collections.IEnumerator DelayDestroy(float delayTime)
	{
		yield return new WaitForSeconds(delayTime);
		DestroyThisWeapon();
	}
	#endregion

	protected System.Collections.IEnumerator DoWeaponCooldown(GameObject PlayerHit)
	{
		// The wait length is attackCooldown at the moment the coroutine starts. Later changes,
		// such as the Football touchdown's 10s, affect only later hits.
		yield return new WaitForSeconds(attackCooldown);
		playersHit.Remove(PlayerHit.uLinkNetworkView().viewID);
	}
	#region Mount animations
	public virtual void PlayMountAttackAnimation()
	{
		if (ownerAnimationOP != null)
		{
			// This is the looping variant. PlayMountAttackAnimationOnce calls the one-shot
			// version.
			ownerAnimationOP.MountStartAttackAnimation();
		}
		
		if (uLink.Network.isClient)
			SoundManager.instance.PlaySound(attackSound, this.gameObject);
	}
	
	public virtual void PlayMountAttackAnimationOnce()
	{
		if (ownerAnimationOP != null)
		{
			ownerAnimationOP.MountStartAttackAnimationOnce();
		}
		
		if (uLink.Network.isClient)
			SoundManager.instance.PlaySound(attackSound, this.gameObject);
	}
	
	public virtual void StopMountAttackAnimation()
	{
		if (ownerAnimationOP != null)
		{
			ownerAnimationOP.MountStopAttackAnimation();
		}
	}
	
	public virtual void PlayDestroyAnimation()
	{
		if (ownerAnimationOP != null)
		{
			ownerAnimationOP.CharacterAnimationMountGoAwaySoon();
		}
	}
	
	[RPC]
	public virtual void PlayAttackPS(Vector2 pos)
	{
		if (hitPSPrefab != null)
		{
			// Only x and y travel in the RPC, so the effect is placed at WEAPON_FRONT_Z.
			Vector3 position = new Vector3(pos.x, pos.y, GHConst.WEAPON_FRONT_Z);
			Instantiate(hitPSPrefab, position, Quaternion.identity);
		}
		// This sound plays on every peer that receives the RPC. The attack sounds above play only
		// on clients.
		if (attackSound != SoundEnum.none)
		{
			SoundManager.instance.PlaySound(attackSound, this.gameObject);
		}
	}
	#endregion
}
