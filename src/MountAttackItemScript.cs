/*
 * Activating the item spawns the owner's mount with the owner's stored part indices, then destroys
 * the item. The mount ID is looked up by the owner's view ID and the part indices by the owner's
 * login name. With no known login name, it logs an error and spawns nothing.
 */
using UnityEngine;

public class MountAttackItemScript : ItemScript
{
	public override void Activate()
	{
		CreateMount();
		DestroyItem();
	}
	
	public void CreateMount()
	{

		MountID mountID = ServerLogic.instance.characterMountList[ownerViewID];
		
		PlayerModelServer playerModelServer = PlayerModelServer.instance;
		uLink.NetworkPlayer owner = ownerCharacter.GetComponent<uLink.NetworkView>().owner;
		string loginName = string.Empty;
		if (playerModelServer.loginName.ContainsKey(owner))
		{
			loginName = playerModelServer.loginName[owner];
		}
		if (loginName == string.Empty)
		{
			Debug.LogError("Unable to grab mount information from PMS");
			return;
		}
		
		// The five part indices are read by position: head, neck, front leg, back leg and tail
		// from entries 0 to 4.
		int headIndex = playerModelServer.mountParameters[loginName][0];
		int neckIndex = playerModelServer.mountParameters[loginName][1];
		int frontLegIndex =  playerModelServer.mountParameters[loginName][2];
		int backLegIndex =  playerModelServer.mountParameters[loginName][3];
		int tailIndex =  playerModelServer.mountParameters[loginName][4];
		
		WeaponHandler.CreateMount(
			mountID, 
			ownerCharacter,
			headIndex, 
			neckIndex,
			frontLegIndex,
			backLegIndex,
			tailIndex
			);
	}
}
