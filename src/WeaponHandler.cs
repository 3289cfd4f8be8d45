/*
 * Static registry for network-spawned weapons and mounts. CreateWeapon and CreateMount load a
 * Proxy and a Server prefab from Resources, spawn them through uLink with the owner's view ID in
 * the initial data, and record the result in the shared weaponList; DestroyWeapon and ClearWeapons
 * remove entries and network-destroy them. The list exists only after some WeaponHandler's Start
 * has run, so creating anything earlier throws on Add, and each Start replaces the list, dropping
 * earlier records.
 */
using UnityEngine;
using System.Collections.Generic;
public class WeaponHandler : MonoBehaviour {

	//list of all weapons that are created
	protected static List<GameObject> weaponList;

	// Use this for initialization
	protected void Start () {
		weaponList = new List<GameObject> ();
	}

	public static WeaponScript CreateWeapon(WeaponID weaponID, int weaponLevel, GameObject sendingCharacter)
	{
		if(sendingCharacter == null)
			return null;
		return CreateWeapon(weaponID, weaponLevel, sendingCharacter, sendingCharacter.transform.position);
	}
  
	public static WeaponScript CreateWeapon(WeaponID weaponID, int weaponLevel, GameObject sendingCharacter, Vector3 spawnPosition)
	{//create the weapon prefabs, server and proxies, and return server instance
		if(sendingCharacter == null)
			return null;
		Debug.Log("Attempting to create weapon " + weaponID);
		string curWeaponName = "PrefabsWeapons/Weapon"+weaponID;
		GameObject curWeaponProxy = Resources.Load(curWeaponName+"Proxy") as GameObject;
		GameObject curWeaponServer = Resources.Load(curWeaponName+"Server") as GameObject;
		Quaternion spawnRotation = Quaternion.identity;
   
		// A missing prefab returns null before anything is spawned; callers must handle null here
		// as well as for a null sender.
		if(curWeaponProxy == null || curWeaponServer == null)
			return null;
		// The initial data is sent as the owner's view ID followed by the level.
		GameObject weaponGO = uLink.Network.Instantiate(curWeaponProxy, curWeaponServer, spawnPosition, spawnRotation, 0, 
			new object[]{sendingCharacter.uLinkNetworkView().viewID, weaponLevel});
		WeaponScript weaponScript = null;
		if(weaponGO != null)
		{
			// Recorded before the component check, so an object without WeaponScript is still
			// tracked and cleared while the caller gets null.
			weaponList.Add(weaponGO);
				weaponScript = weaponGO.GetComponent<WeaponScript>();
				if(weaponScript != null)
				{
					weaponScript.Initialize(sendingCharacter, weaponLevel);
				}
		}
		return weaponScript;
	}

	public static void CreateMount(MountID mountID, GameObject sendingCharacter, 
		int param1, int param2, int param3, int param4, int param5)
	{//create the mount prefabs, server and proxies
		if(sendingCharacter == null)
			return;
		Debug.Log("Attempting to create mount " + mountID);
		string curMountName = "PrefabsMount/Mount"+mountID;
		GameObject curMountProxy = Resources.Load(curMountName+"Proxy") as GameObject;
		GameObject curMountServer = Resources.Load(curMountName+"Server") as GameObject;
		Vector3 spawnPosition = sendingCharacter.transform.position;
		Quaternion spawnRotation = Quaternion.identity;
		
		GameObject mountGO = uLink.Network.Instantiate(curMountProxy, curMountServer, spawnPosition, spawnRotation, 0, 
			new object[]{sendingCharacter.uLinkNetworkView().viewID, param1, param2, param3, param4, param5});
		if(mountGO != null)
		{
			weaponList.Add(mountGO);
		}
	}


	public static void DestroyWeapon(GameObject weaponToDestroy)
	{
		weaponList.Remove(weaponToDestroy);
		// The list entry is already removed even if the network destroy throws; the exception is
		// only logged.
		try
		{
			uLink.Network.Destroy(weaponToDestroy.uLinkNetworkView().viewID);
		}
		catch
		{
			Debug.LogWarning("Caught Excpetion with " + weaponToDestroy.name);
		}
	}

	public static void ClearWeapons()
	{
    if(weaponList == null)
      return;
    
    print("cleaning up weapons....");
    // Entries already destroyed compare equal to null in Unity and are skipped.
    for(int currentWeapon = weaponList.Count-1; currentWeapon >= 0; --currentWeapon)
    {
      if(weaponList[currentWeapon] != null)
        {
          uLink.Network.Destroy(weaponList[currentWeapon]);//declared as network.instantiate
        }
    }
    weaponList.Clear();
	}

}
