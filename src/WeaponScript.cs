/*
 * Shared weapon logic for server and clients. The owner comes from instantiate data on any peer or
 * from Initialize on the server, and Start takes the reaction and per-level respawn times from the
 * cached weapon table. Only the server handles triggers and lifetime: AttackPlayer skips players
 * already hit, the owner and invulnerable players, then dismounts a mounted player or respawns and
 * scores an unmounted one. On clients OnDestroy plays the destruction effect and sound.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Base weapon, on the server prefab and the proxies alike: the server decides the hits and the
/// removal, clients read the owner and level from network instantiate data and show the effects.
/// </summary>
public class WeaponScript : uLink.MonoBehaviour
{
	#region Public variables to be set in inspector
	public WeaponID weaponID;
	
	/// <summary>
	/// After attackCooldown seconds DoWeaponCooldown drops a hit player from playersHit, so the
	/// same player can be hit again; without it each player is hit at most once by this weapon.
	/// </summary>
	public bool canHitMultipleTimes = false;
	public bool destroyOnHit = true;
	public float maxLifeTime = 30f;
	
	public GameObject destroyAnimationPS;
	public SoundEnum destructionSound;
	public bool weaponInFrontOfCharacter = true;
	public bool destructionAnimationInFrontOfCharacter = true;
	#endregion
	
	/// <summary>
	/// Static for all weapons; OnApplicationQuit sets it so weapons torn down while quitting spawn
	/// no destruction effect or sound.
	/// </summary>
	public static bool isAppExiting = false;
	
	protected GameObject ownerCharacter;
	protected uLink.NetworkViewID ownerViewID;
	protected CharacterStateOPS ownerStateOPS;
	protected CharacterAnimationOP ownerAnimationOP;
	protected int weaponLevel;
	
	// From the weapon's row of Documents/WeaponInfo when the weapon starts.
	protected ReactionID reactionID;
	/// <summary>
	/// One entry per weapon level, read through GetFloatFromLeveledArray; it stays null for a
	/// weapon with no table row.
	/// </summary>
	protected float[] RespawnTime;
	
	protected List<uLink.NetworkViewID> playersHit = new List<uLink.NetworkViewID>();
	protected float attackCooldown = .5f;
	protected float lifeTimer;
	
	/// <summary>
	/// Filled from the table on the first GetWeaponInfo call and shared by every weapon afterwards.
	/// </summary>
	protected static Dictionary<WeaponID, WeaponInfo> allWeaponInfo;
	
	#region Monoevents
	public virtual void uLink_OnNetworkInstantiate(uLink.NetworkMessageInfo data)
	{
		// Read order must match WeaponHandler.CreateWeapon: owner view ID, then weapon level.
		ownerViewID = data.networkView.initialData.ReadNetworkViewID();
		weaponLevel = data.networkView.initialData.ReadInt32();
		
		if (uLink.Network.isServer)
		{
			ownerCharacter = ServerLogic.instance.GetCharacterFromViewID(ownerViewID);
		}
		else
		{
			ownerCharacter = ClientLogic.instance.GetCharacterFromViewID(ownerViewID);
		}
		
		// An owner not found leaves the component references null, while ownerViewID still lets
		// AttackPlayer skip the owner and credit the kill.
		if (ownerCharacter != null)
		{
			ownerStateOPS = ownerCharacter.GetComponent<CharacterStateOPS>();
			ownerAnimationOP = ownerCharacter.GetComponent<CharacterAnimationOP>();
		}
	}
	
	// Server only, called by WeaponHandler right after the weapon is instantiated.
	public virtual void Initialize(GameObject OwnerCharacter, int weaponLevel)
	{
		ownerCharacter = OwnerCharacter;
		ownerViewID = OwnerCharacter.uLinkNetworkView().viewID;
		ownerStateOPS = OwnerCharacter.GetComponent<CharacterStateOPS>();
		ownerAnimationOP = OwnerCharacter.GetComponent<CharacterAnimationOP>();
		this.weaponLevel = weaponLevel;
	}
	
	virtual protected void Start()
	{
		lifeTimer = maxLifeTime;
		
		WeaponInfo weaponInfo = GetWeaponInfo(weaponID);
		if (weaponInfo != null)
		{
			reactionID = weaponInfo.reactionID;
			// A copy, since a weapon may change its own respawn times.
			RespawnTime = (float[])weaponInfo.respawnTime.Clone();
		}
	}
	
	virtual protected void Update()
	{
		// The server removes a weapon once it is too old.
		lifeTimer -= Time.deltaTime;
		if (uLink.Network.isServer && lifeTimer <= 0)
		{
			DestroyThisWeapon();
		}
	}
	
	//Collider only exists on server
	virtual protected void OnTriggerEnter(Collider iCollider)
	{
		if (uLink.Network.isClient)
			return;
		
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
		
		// None of these early returns marks the player as hit, so a player who is invulnerable now
		// can still be hit on a later touch.
		if (playersHit.Contains(Player.uLinkNetworkView().viewID))
			return;
		
		if (Player.uLinkNetworkView().viewID == ownerViewID)
			return;
		
		CharacterStateOPS charState = Player.GetComponent<CharacterStateOPS>();
		
		if (charState.IsCharacterInvulnerable())
			return;
		
		// A mounted player is only knocked off the mount, with no respawn and no score.
		if (charState.IsCharacterMounted())
		{
			DismountPlayer(Player);
		}
		else
		{
			KillPlayer(Player);
		}
		
		// Recorded after either outcome, so a dismounted player is not killed by this weapon on
		// the next touch unless the cooldown has cleared them.
		playersHit.Add(Player.uLinkNetworkView().viewID);
		
		if (canHitMultipleTimes)
			StartCoroutine(DoWeaponCooldown(Player));
		
		if (destroyOnHit)
			DestroyThisWeapon();
	}
	
	#region Kill and dismount player
	public virtual void KillPlayer(GameObject Player)
	{
		if (uLink.Network.isClient || Player == null)
			return;
		
		Player.uLinkNetworkView().RPC("RespawnFromHazardOrWeapon", uLink.RPCMode.All, Player.transform.position, GetRespawnTime(), reactionID);
		
		ServerLogic.instance.IncrementPlayerDeathCount(Player.uLinkNetworkView().viewID);
		// The kill is credited by view id, so it counts even when the owner's GameObject was not
		// found.
		ServerLogic.instance.IncrementPlayerKillCount(ownerViewID, weaponID);
	}
	
	public void DismountPlayer(GameObject Player)
	{
		if (uLink.Network.isClient || Player == null)
			return;
		
		// Sent only to the player's owning peer, not to every peer as the respawn is.
		Player.uLinkNetworkView().RPC("GetOffMountRPC", uLink.RPCMode.Owner);
	}
	#endregion
	
	#region Destroy
	public virtual void OnDestroy()
	{
		if (isAppExiting)
			return;
		
		// Effect and sound play on clients only, with the effect placed at GHConst's front or back
		// depth.
		if (uLink.Network.isClient && destroyAnimationPS != null)
		{
			Vector3 position = transform.position;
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
		WeaponHandler.DestroyWeapon(this.gameObject);
		MonoBehaviour.Destroy(this);
	}
	
	// Server Side Only!
	public void DestroyThisWeapon(float delayTime)
	{
		StartCoroutine(DelayDestroy(delayTime));
	}
	
	protected IEnumerator DelayDestroy(float delayTime)
	{
		yield return new WaitForSeconds(delayTime);
		DestroyThisWeapon();
	}
	#endregion
	
	protected IEnumerator DoWeaponCooldown(GameObject PlayerHit)
	{
		yield return new WaitForSeconds(attackCooldown);
		playersHit.Remove(PlayerHit.uLinkNetworkView().viewID);
	}
	
	public float GetRespawnTime()
	{
		return GetFloatFromLeveledArray(RespawnTime, weaponLevel);
	}
	
	/// <summary>
	/// Clamps the level into the array: with {3, 2, 1.5}, level -1 gives 3, level 1 gives 2 and
	/// level 5 gives 1.5; a null or empty array logs an error and gives 0.
	/// </summary>
	public float GetFloatFromLeveledArray(float[] array, int level)
	{
		float result = 0;
		if (array == null || array.Length <= 0)
		{
			Debug.LogError("Trying to get value from uninitialized array on " + gameObject.name);
			return result;
		}
		if (level < 0)
		{
			result = array[0];
		}
		else if (level >= array.Length)
		{
			result = array[array.Length-1];
		}
		else
		{
			result = array[level];
		}
		return result;
	}
	
	/// <summary>
	/// Rows: WeaponID, ItemID, ReactionID, then the respawn time for each weapon level from 0.
	/// </summary>
	protected static WeaponInfo GetWeaponInfo(WeaponID iWeaponID)
	{
		if (allWeaponInfo == null)
		{
			allWeaponInfo = new Dictionary<WeaponID, WeaponInfo>();
			TextAsset ta = (TextAsset)Resources.Load(GHConst.WEAPON_INFO_FILE, typeof(TextAsset));
			string[] lines = ta.text.Split('\n');
			// Starts at 1 to skip the header row; blank lines are skipped too.
			for (int i = 1; i < lines.Length; ++i)
			{
				if (lines[i].Trim() == string.Empty)
					continue;
				
				string[] tokens = GHTool.ParseRow(lines[i]);
				// Every cell after the first three is one level's respawn time, so a row of five
				// cells gives levels 0 and 1.
				float[] respawnTime = new float[tokens.Length - 3];
				for (int j = 0; j < respawnTime.Length; ++j)
				{
					respawnTime[j] = (float)System.Convert.ToDouble(tokens[j + 3]);
				}
				WeaponID weaponID = (WeaponID)GHTool.GetEnum(typeof(WeaponID), tokens[0]);
				allWeaponInfo[weaponID] = new WeaponInfo(weaponID, (ItemID)GHTool.GetEnum(typeof(ItemID), tokens[1]),
					(ReactionID)GHTool.GetEnum(typeof(ReactionID), tokens[2]), respawnTime);
			}
		}
		WeaponInfo weaponInfo;
		allWeaponInfo.TryGetValue(iWeaponID, out weaponInfo);
		return weaponInfo;
	}
}
