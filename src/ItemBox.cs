/*
 * Spawns the item-box pickup effect loaded from Resources in Awake, if it loaded, then removes
 * only the tk2dSprite component and leaves the GameObject in place.
 */
using UnityEngine;

public class ItemBox : MonoBehaviour {

	protected GameObject itemBoxGetPSPrefab;
	
	// Use this for initialization
	void Awake () {
		itemBoxGetPSPrefab = Resources.Load("Prefabs/ItemBoxPS") as GameObject;
	}
	
	public void CollectItemBox()
	{
		if (itemBoxGetPSPrefab != null) {
			Instantiate(itemBoxGetPSPrefab, transform.position, transform.rotation);
		}
		
		Destroy(GetComponent<tk2dSprite>());
	}
}
