/*
 * Turns an item activation into a timed speed boost. Activate picks the boost amount, acceleration
 * and duration for the item's level, has every peer add that speed modifier to the owner, then has
 * the other peers run DoFartEffects. That method works only on clients: it spawns a trail particle
 * system on the owner's attach point, plays the fart animation for the boost time and plays the
 * fart sound. The item is destroyed five seconds after activation, whatever the boost time is.
 */
using UnityEngine;

/// <summary>
/// Speed boost item that gives its owner a speed modifier on every peer and has other peers play
/// the fart effect.
/// </summary>
public class FartItemScript : ItemScript {
	// ===========================================================
	// Fields
	// ===========================================================

    public float[] BoostAmount;
    public float[] BoostAcceleration;
    public float[] BoostTime;
    public float[] TrailTime;
    public GameObject trailPSPrefab;

	// ===========================================================
	// Constructors
	// ===========================================================
	
	public FartItemScript() {
	}
	
	// ===========================================================
	// Methods
	// ===========================================================
		
    public override void Activate() {
        float _boostAmount = 0.0f;
        float _boostAcceleration = 0.0f;
        float _boostTime = 0.0f;
        
        // Each leveled array is read at itemLevel and, past its end, at its last entry; with
        // BoostTime {2, 3} and itemLevel 4, _boostTime is 3.
        if (BoostAmount != null && itemLevel < BoostAmount.Length) {
            _boostAmount = BoostAmount[itemLevel];
        } else if (itemLevel >= BoostAmount.Length) {
            _boostAmount = BoostAmount[BoostAmount.Length-1];
        }
        if (BoostAcceleration != null && itemLevel < BoostAcceleration.Length) {
            _boostAcceleration = BoostAcceleration[itemLevel];
        } else if (itemLevel >= BoostAcceleration.Length) {
            _boostAcceleration = BoostAcceleration[BoostAcceleration.Length-1];
        }
        if (BoostTime != null && itemLevel < BoostTime.Length) {
            _boostTime = BoostTime[itemLevel];
        } else if (itemLevel >= BoostTime.Length) {
            _boostTime = BoostTime[BoostTime.Length-1];
        }
        
        // Without an owner neither RPC is sent, but the item is still scheduled for destruction.
        if (ownerCharacter != null) {
            // Sent to every peer, the owner that moves the runner included; RPCMode.Others keeps the
            // sender from replaying the effects.
            ownerCharacter.uLinkNetworkView().RPC(
                "AddSpeedModifierToPlayer", 
                uLink.RPCMode.All, 
                ModifierType.Item, 
                _boostAmount, 
                _boostAcceleration, 
                _boostTime);
            
            // The level travels as the RPC argument, which shadows the itemLevel field inside
            // DoFartEffects.
            this.uLinkNetworkView().RPC("DoFartEffects", uLink.RPCMode.Others, itemLevel);
        }
        DestroyItem(5.0f);
    }
    
    [RPC]
    public void DoFartEffects(int itemLevel) {
        // Effects are client-only; the server returns before touching owner components.
        if (uLink.Network.isServer) {
            return;
        }
        if (ownerCharacter == null || ownerAnimationOP == null) {
            return;
        }
        
        GameObject trailPS = null;
        if (trailPSPrefab != null) {
            trailPS = Instantiate(trailPSPrefab, ownerCharacter.transform.position, Quaternion.identity) as GameObject;
        }
        // If AttachPSToThisGO is missing, the trail stays unparented at the owner's spawn position
        // with no BoostPSHelper.
        if (trailPS != null) {
            if (ownerAnimationOP.AttachPSToThisGO != null) {
                // Parenting first keeps the world position; the next line then replaces it with an
                // offset local to the attach point.
                trailPS.transform.parent = ownerAnimationOP.AttachPSToThisGO.transform;
                trailPS.transform.localPosition = new Vector3(-0.4f,0.7f,1.0f);
                // BoostTime is read through GetFloatFromLeveledArray, which also clamps a negative
                // level to the first entry.
                trailPS.AddComponent<BoostPSHelper>().SetBoostTime(GetFloatFromLeveledArray(BoostTime, itemLevel));
                float trailTime = 0.0f;
                if (TrailTime != null && itemLevel < TrailTime.Length) {
                    trailTime = TrailTime[itemLevel];
                } else if (itemLevel >= TrailTime.Length) {
                    trailTime = TrailTime[TrailTime.Length-1];
                }
            }
        }
        
        ownerAnimationOP.PlayFart(GetFloatFromLeveledArray(BoostTime, itemLevel));

        SoundManager.instance.PlaySound(SoundEnum.Fart1Sound, gameObject);
    }
}
