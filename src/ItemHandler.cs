/*
 * Spawns items on the server for the character behind a network view ID and tracks them in a
 * static list for later cleanup. UseItem loads prefabs by item ID and picks an item level from the
 * owner's player level or from the average AI level. It instantiates over the network when a proxy
 * prefab exists and locally otherwise, then initializes and records the item. DestroyItem and
 * ResetItems take items off the list and destroy them either locally or through uLink.
 */
using UnityEngine;
using System.Collections.Generic;

public class ItemHandler : uLink.MonoBehaviour{
	/// <summary>
	/// This list is shared by all instances and replaced in each Start. DestroyItem uses it without
	/// a null check, so Start must have run first.
	/// </summary>
	protected static List<GameObject> itemList;
	protected ServerLogic serverLogic;
	
	private void Start(){
		itemList = new List<GameObject>();
		serverLogic = ServerLogic.instance;
	}
	
	public void UseItem(ItemID itemID, uLink.NetworkViewID sendingCharacterViewID){
		GameObject itemUser = ServerLogic.instance.GetCharacterFromViewID(sendingCharacterViewID);
		
		if (itemUser == null) {
			return;
		}
		
		// For example, an item ID printing as X loads "PrefabsItems/ItemXProxy" and
		// "PrefabsItems/ItemXServer".
		string pathFormat = "PrefabsItems/Item" + itemID.ToString();
		GameObject proxyPrefab = Resources.Load(pathFormat + "Proxy") as GameObject;
		GameObject serverPrefab = Resources.Load(pathFormat + "Server") as GameObject;
		
		// Nothing spawns without a server prefab that carries ItemScript; the proxy prefab is
		// optional.
		if (serverPrefab == null || serverPrefab.GetComponent<ItemScript>() == null) {
			return;
		}
		
		ItemCategory itemCategory = serverPrefab.GetComponent<ItemScript>().itemCategory;
		//get level from either player model or AI level
		int itemLevelFromPlayerLevel = 0;
		// Characters present in ViewIDList use their login's player level; all others are treated
		// as AI and use AverageAILevel.
		if (serverLogic.ViewIDList.ContainsKey(sendingCharacterViewID)) {
			PlayerModelServer playerModelServer = PlayerModelServer.instance;
			int playerLevel = playerModelServer.playerLevel[playerModelServer.loginName[serverLogic.ViewIDList[sendingCharacterViewID]]];
			itemLevelFromPlayerLevel = GameModel.instance.itemModel.GetItemLevelFromItemCategory(itemCategory, playerLevel);
		} else {
			itemLevelFromPlayerLevel = GameModel.instance.itemModel.GetItemLevelFromItemCategory(itemCategory, serverLogic.AverageAILevel);
		}
		
		Vector3 position = itemUser.transform.position;
		Quaternion rotation = Quaternion.identity;
		
		GameObject go = null;
		
		
		if (serverPrefab != null && proxyPrefab != null) {
			// Network instantiation passes the user's view ID and the item level as initial data.
			go = uLink.Network.Instantiate(proxyPrefab, serverPrefab, position, rotation, 0, sendingCharacterViewID, itemLevelFromPlayerLevel) as GameObject;
		} else if (serverPrefab != null) {
			go = Instantiate(serverPrefab, position, Quaternion.identity) as GameObject;
		}
		
		if (go != null) {
			//Run separate script for initialization
			go.GetComponent<ItemScript>().Initialize(itemUser, itemLevelFromPlayerLevel);
			
			itemList.Add(go);
		}
	}
	
	public static void DestroyItem(GameObject itemToDestroy)
	{
		itemList.Remove(itemToDestroy);
		//Destroy on each client
		if (itemToDestroy.uLinkNetworkView() == null || itemToDestroy.uLinkNetworkView().viewID == uLink.NetworkViewID.unassigned) 
		{
			Destroy(itemToDestroy);
		}
		else
		{
			//Because network object will be destroyed too
			uLink.Network.Destroy(itemToDestroy.uLinkNetworkView().viewID);
		}
	}
	
	//Destroy all items in the item list.
	public void ResetItems(){
		if (itemList == null) {
			return;
		}
		
		print("cleaning up items...");
		
		// Iterates backwards because DestroyItem removes entries from this same list. Null entries
		// are skipped and then dropped by Clear.
		for (int i = itemList.Count-1; i >= 0; i--) {
			if (itemList[i] != null) {
				DestroyItem(itemList[i]);
			}
		}
		
		itemList.Clear();
	}
}
