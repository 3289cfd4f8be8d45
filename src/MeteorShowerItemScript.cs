/*
 * Drops meteors on the leading players. It ranks up to four characters by x position, skips the
 * item's owner, and spawns a rising line of meteors above each one, with more for players further
 * ahead. It then reports the camera item use for the owner's player and destroys the item after 10
 * seconds. Clients shake the camera when the item starts.
 */
using UnityEngine;
using System.Collections.Generic;

public class MeteorShowerItemScript : ItemScript 
{
	public int numOfMeteorsForFirst = 5;
	public int numOfMeteorsForSecond = 3;
	public int numOfMeteorsForThird = 2;
	public int numOfMeteorsForFourth = 1;
	
	public override void Activate()
	{
		GameObject[] arrayOfPlayersInRanking = new GameObject[4];
		List<GameObject> players = new List<GameObject>();
		
		players.AddRange(ServerLogic.instance.characterList);
		
		// rank up to 4 players by how far along they are
		for(int j = 0; j < arrayOfPlayersInRanking.Length; j++)
		{
			GameObject playerToAdd = null;
			for(int i = 0; i < players.Count; i++)
			{
				// Picks the largest remaining x, so slot 0 is the furthest right. With fewer than
				// four players, the later slots stay null and are skipped below.
				if(playerToAdd == null || players[i].transform.position.x > playerToAdd.transform.position.x)
					playerToAdd = players[i];
			}
			
			players.Remove(playerToAdd);
			arrayOfPlayersInRanking[j] = playerToAdd;
		}
		
		// iterate on all players in ranking except the owner
		for(int j = 0; j < arrayOfPlayersInRanking.Length; j++)
		{
			if(arrayOfPlayersInRanking[j] == null)
				continue;
			
			GameObject playerToSpawnMeteors = arrayOfPlayersInRanking[j];
			
			if(playerToSpawnMeteors.GetComponent<uLink.NetworkView>().viewID == ownerViewID)
				continue;
			
			// Rank 1 gets numOfMeteorsForFirst (default 5), down to numOfMeteorsForFourth (default
			// 1) for rank 4. The owner still holds a rank, so the others keep their place's count.
			int iterationCount = j + 1;
			int numberOfMeteors = 3;
			if(iterationCount == 1)
				numberOfMeteors = numOfMeteorsForFirst;
			else if(iterationCount == 2)
				numberOfMeteors = numOfMeteorsForSecond;
			else if(iterationCount == 3)
				numberOfMeteors = numOfMeteorsForThird;
			else if(iterationCount == 4)
				numberOfMeteors = numOfMeteorsForFourth;
			
			// The first meteor starts 18 units above the player and 1.5 to 4.5 units to the left.
			// Each next one shifts 4.5 to 6.5 right and 3.5 to 6.5 up.
			Vector3 spawnPos = playerToSpawnMeteors.transform.position 
				+ (Vector3.up * 18)
				+ (Vector3.left * Random.Range(1.5f, 4.5f));
			
			for(int i = 0; i < numberOfMeteors; i++)
			{
				WeaponHandler.CreateWeapon(weaponID, itemLevel, ownerCharacter, spawnPos);
				spawnPos += 
					(Vector3.right * Random.Range(4.5f, 6.5f))
					+ (Vector3.up * Random.Range(3.5f, 6.5f));
			}
		}
		
		ServerLogic.instance.UseCameraItem(itemID, false, ownerCharacter.uLinkNetworkView().owner);
		// kill me
		DestroyItem(10);
	}
	
	protected void Start()
	{
		if(uLink.Network.isClient)
			Camera.mainCamera.GetComponent<CameraScript>().ShakeCamera(0.5f, 0.0025f);
	}
}
