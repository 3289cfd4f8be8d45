using UnityEngine;

/// <summary>
/// Yarn (WeaponID.Yarn): a racer it hits is tied up for the weapon's respawn time instead of being
/// knocked out; clients show the yarn sprite on the racer.
/// </summary>
public class YarnWeaponScript : WeaponScript
{
	public override void KillPlayer(GameObject Player)
	{
		if (uLink.Network.isClient || Player == null)
			return;
		
		float tiedUpTime = GetRespawnTime();
		Player.uLinkNetworkView().RPC("TiePlayerUp", uLink.RPCMode.All, ModifierType.Weapon, -0.9f, -1f, tiedUpTime);
		Player.uLinkNetworkView().RPC("GetTiedUp", uLink.RPCMode.Others, ItemID.Yarn, tiedUpTime);
	}
	
	public static GameObject GetTiedUpItemSprite()
	{
		GameObject tiedUpGO = Resources.Load("Prefabs/YarnPrefab") as GameObject;
		return Instantiate(tiedUpGO) as GameObject;
	}
}
