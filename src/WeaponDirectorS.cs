using UnityEngine;

/// <summary>
/// Server side of the older split weapons: knows its owner from network instantiate data and, on
/// any trigger it is handed, respawns a racer it touched and removes the weapon.
/// </summary>
public class WeaponDirectorS : uLink.MonoBehaviour {

	public ReactionID reactionID;
	public float respawnTime = 2f;

	public uLink.NetworkViewID ownerCharacterNetworkViewID { get; set; }

	public virtual void uLink_OnNetworkInstantiate(uLink.NetworkMessageInfo data) {
		// Written first by WeaponHandler.CreateWeapon.
		ownerCharacterNetworkViewID = data.networkView.initialData.ReadNetworkViewID();
	}

	protected virtual void Start() {
	}

	protected virtual void OnTriggerEnter(Collider iCollider) {
		if (iCollider.gameObject.tag == "Player") {
			if (iCollider.gameObject.uLinkNetworkView().viewID == ownerCharacterNetworkViewID)
				return;
			if (iCollider.gameObject.GetComponent<CharacterStateOPS>().IsCharacterInvulnerable())
				return;
			iCollider.gameObject.uLinkNetworkView().RPC("RespawnFromHazardOrWeapon", uLink.RPCMode.All, iCollider.transform.position, respawnTime, reactionID);
		}
		WeaponHandler.DestroyWeapon(gameObject);
	}
}
