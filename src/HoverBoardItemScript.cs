/*
 * Gives the owner a speed boost that lasts as long as a hoverboard ride. Activate resolves the
 * leveled boost, has all peers add the speed modifier, has the other peers mount the board through
 * AttachHoverBoard, and schedules destruction after the boost time. While the item is alive, the
 * server destroys it early if the owner respawns, finishes, is tied up or is turned into a dog. On
 * clients, OnDestroy dismounts the owner and plays the board's destroy animation, so a timed end
 * and an early end both remove the board.
 */
using UnityEngine;

public class HoverBoardItemScript : ItemScript {
	// ===========================================================
	// Fields
	// ===========================================================
    
    protected float destroyTimer;
    protected GameObject hoverBoardGO;
    
    public float[] BoostAmount;
    public float[] BoostAcceleration;
    public float[] BoostTime;
    public GameObject hoverBoardPrefab;

	// ===========================================================
	// Constructors
	// ===========================================================
	
	public HoverBoardItemScript() {
	}
	
	// ===========================================================
	// Methods
	// ===========================================================
		
    public override void Activate() {
        float _boostAmount = 0.0f;
        float _boostAcceleration = 0.0f;
        float _boostTime = 0.0f;
        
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
            
            this.uLinkNetworkView().RPC("AttachHoverBoard", uLink.RPCMode.Others, itemLevel);
        }

        // The delay equals the boost time, so the board goes when the boost would end; with
        // BoostTime {3, 4} and level 1, that is 4 seconds.
        DestroyItem(_boostTime);
    }
    
    private void Update() {
        // Runs only on the server, where ownerCharacter was set by Initialize.
        if (uLink.Network.isServer) {
            if (ownerCharacter.GetComponent<CharacterStateOPS>().characterState == CharacterState.respawning ||
                ownerCharacter.GetComponent<CharacterStateOPS>().characterState == CharacterState.finishedRace ||
                ownerCharacter.GetComponent<CharacterStateOPS>().isCharacterTiedUp ||
                ownerCharacter.GetComponent<CharacterStateOPS>().isTransformedToDog) {
                DestroyItem();
            }
        }
    }
    
    private void OnDestroy() {
        // isAppExiting is set by OnApplicationQuit, so no dismount runs while the application
        // closes.
        if (isAppExiting) {
            return;
        }
        if (uLink.Network.isServer) {
            return;
        }
        if (ownerAnimationOP == null) {
            return;
        }
        // Destroy HoverBoard
        ownerAnimationOP.GetOffHoverBoard();
        if (hoverBoardGO != null) {
            hoverBoardGO.transform.parent = null;
            hoverBoardGO.AddComponent<ChainsawDestroyAnimation>();
            hoverBoardGO.GetComponent<HoverBoardHelper>().PlayDestroyAnimation();
        }
    }
    
    [RPC]
    public void AttachHoverBoard(int itemLevel) {
        if (uLink.Network.isServer) {
            return;
        }
        
        if (ownerAnimationOP == null) {
            return;
        }
        
        // Create HoverBoard
        hoverBoardGO = Instantiate(hoverBoardPrefab, Vector3.zero, Quaternion.identity) as GameObject;
        // The board spawns at the origin; InitializeHoverBoard and GetOnHoverBoard take it from
        // there.
        hoverBoardGO.GetComponent<HoverBoardHelper>().InitializeHoverBoard(itemLevel);
        ownerAnimationOP.GetOnHoverBoard(hoverBoardGO);
        
        SoundManager.instance.PlaySound(SoundEnum.TurboSound, gameObject);
    }
}
