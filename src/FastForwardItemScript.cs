/*
 * Runs the same boost flow as the fart item with a different look. Activate resolves the leveled
 * boost amount, acceleration and duration, has all peers add the speed modifier to the owner, has
 * the other peers run DoFastForwardEffects, then destroys the item after five seconds. On clients
 * the effect spawns a trail particle system at the owner's attach point, sets every TrailRenderer
 * under it to the leveled trail time and plays the turbo sound.
 */
using UnityEngine;

public class FastForwardItemScript : ItemScript {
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
	
	public FastForwardItemScript() {
	}
	
	// ===========================================================
	// Methods
	// ===========================================================
		
    public override void Activate() {
        float _boostAmount = 0.0f;
        float _boostAcceleration = 0.0f;
        float _boostTime = 0.0f;
        
        // An index past the end falls back to the last entry, so a level above the configured ones
        // keeps the top values.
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
        
        if (ownerCharacter != null) {
            ownerCharacter.uLinkNetworkView().RPC(
                "AddSpeedModifierToPlayer", 
                uLink.RPCMode.All, 
                ModifierType.Item, 
                _boostAmount, 
                _boostAcceleration, 
                _boostTime);
            
            // Sent to Others, so the activating side does not run the effects itself.
            this.uLinkNetworkView().RPC("DoFastForwardEffects", uLink.RPCMode.Others, itemLevel);
        }

        DestroyItem(5.0f);
    }
    
    [RPC]
    public void DoFastForwardEffects(int itemLevel) {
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
        if (trailPS != null) {
            if (ownerAnimationOP.AttachPSToThisGO != null) {
                trailPS.transform.parent = ownerAnimationOP.AttachPSToThisGO.transform;
                // This offset differs from the fart trail's; it is in the attach point's local
                // space because the trail was just parented to it.
                trailPS.transform.localPosition = new Vector3(-0.6f,1.4f,1.0f);
                trailPS.AddComponent<BoostPSHelper>().SetBoostTime(GetFloatFromLeveledArray(BoostTime, itemLevel));
                float trailTime = 0.0f;
                // TrailTime is clamped like the boost arrays; with TrailTime {0.5, 1.0} and level
                // 3, each trail keeps its points for 1.0 seconds.
                if (TrailTime != null && itemLevel < TrailTime.Length) {
                    trailTime = TrailTime[itemLevel];
                } else if (itemLevel >= TrailTime.Length) {
                    trailTime = TrailTime[TrailTime.Length-1];
                }
                // GetComponentsInChildren also returns a TrailRenderer on trailPS itself.
                TrailRenderer[] trails = trailPS.GetComponentsInChildren<TrailRenderer>();
                foreach (TrailRenderer trail in trails) {
                    trail.time = trailTime;
                }
            }
        }
        
        SoundManager.instance.PlaySound(SoundEnum.TurboSound, gameObject);
    }
}
