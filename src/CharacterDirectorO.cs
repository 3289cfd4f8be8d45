/*
 * Runs one racer's gameplay rules. Input calls from a keyboard or AI script become jumps, item use
 * and mounting; coins and diamonds are counted; item-box rewards arrive after a delay; and hazard
 * hits send respawn requests. Most actions are first checked against CharacterStateOPS and then
 * broadcast to all peers as uLink RPCs. isBotFlag marks an AI-driven instance and skips the HUD,
 * sound and web calls meant for a human player.
 */
using UnityEngine;
using System.Collections.Generic;

[RequireComponent(typeof(CharacterStateOPS))]
public class CharacterDirectorO : uLink.MonoBehaviour {

	public CharacterStateOPS characterStateOPS;

	public float mountTime = 7.5f;
	public float whenToStartPlayingMountGoAwayAnimation = 4f;
	public float timeToUseMount = 5f;
	/// <summary>
	/// The item button must be held this many seconds while racing before the character is slowed;
	/// a shorter hold counts as a tap.
	/// </summary>
	public float timeTillHoldItemSlow = 0.3f;

	/// <summary>
	/// Delay in seconds between touching an item box and the rolled item becoming currentItem.
	/// </summary>
	public float timeToGetItem = 1.5f;


	public GameObject indicatorSprite;











	/// <summary>
	/// A 1-based race rank. It is set only through SetPositionInRace and passed to the item-box
	/// roll.
	/// </summary>
	public int positionInRace {
		get;
		private set;
	}
	
	public int coinCount {
		get;
		private set;
	}

	public int diamondCount {
		get;
		private set;
	}
	
	/// <summary>
	/// Coins counted toward the mount. Unlike coinCount, it goes back to zero when the mount is
	/// used.
	/// </summary>
	public int mountCoin {
		get;
		private set;
	}
	
	public int deathsThisRace {
		get;
		private set;
	}
	
	public int killsThisRace {
		get;
		private set;
	}
	
	public ItemID currentItem {
		get;
		private set;
	}
	
	/// <summary>
	/// itemToGet holds a rolled item while timerToGetItem runs; ItemID.none means nothing is
	/// pending.
	/// </summary>
	protected float timerToGetItem;
	protected ItemID itemToGet;

	public bool isBotFlag;
	protected float timerTillHoldItemSlow;
	protected BaseCharacterID baseCharacterID = BaseCharacterID.Dust;
	/// <summary>
	/// Records the state at the moment of pressing, so that a hold which began during a respawn
	/// does not clear the item.
	/// </summary>
	protected CharacterState stateWhenPressed = CharacterState.none;



	private void Start() {
		
		coinCount			= 0;
		diamondCount		= 0;
		currentItem			= ItemID.none;
		deathsThisRace		= 0;
		killsThisRace		= 0;
		
		
		
		// If not assigned in the inspector, it is looked up on the same object, where the
		// RequireComponent attribute expects it to exist.
		if(characterStateOPS == null) {
			characterStateOPS = gameObject.GetComponent<CharacterStateOPS>();
			if(characterStateOPS == null) {
				Debug.LogError("CharacterDirectorO has no Character State OPS");
			}
		}

		// When the client wants every player AI-driven, an AI input script is added here, and that
		// script's Start sets isBotFlag.
		if(ClientLogic.instance.wantAllAIPlayers)
		{
			gameObject.AddComponent<CharacterInputAIScript>();
		}


	}


	private void Update() {


		// The pending item-box reward moves into currentItem after timeToGetItem seconds. With the
		// default 1.5, a box touched at t=10.0 yields its item on the first frame after t=11.5.
		if(itemToGet != ItemID.none) {

			timerToGetItem += Time.deltaTime;
		
			if(timerToGetItem > timeToGetItem) {

				currentItem = itemToGet;
				itemToGet = ItemID.none;

				if(!isBotFlag) {

					SoundManager.instance.PlaySound(SoundEnum.ItemBoxCollectSound);
					ClientLogic.instance.GotItem(currentItem);
				}

			}

		}


		if(!isBotFlag) {


			// The race HUD buttons are enabled only while the character is running the race and
			// not incapacitated; this is re-evaluated every frame.
			if(characterStateOPS.isCharacterIncapacitated() || !characterStateOPS.IsCharacterRunningRace()) {

				MenuHandler.instance.raceHud.ToggleButtonsUseState(false);
			}
			else {

				MenuHandler.instance.raceHud.ToggleButtonsUseState(true);	
			}



		}

	}

	/// <summary>
	/// All checks run before the network call, so an item is spent only when it can be used. On
	/// success the slot is cleared and, for a human, the HUD is told it is empty.
	/// </summary>
	protected void UseItem() {

		if(!characterStateOPS.IsCharacterRunningRace()) {
			return;
		}
		
		if(currentItem == ItemID.none) {
			return;
		}
		
		if(characterStateOPS.isCharacterIncapacitated()) {
			return;
		}


		ClientLogic.instance.UseItem(currentItem, this.uLinkNetworkView().viewID);

		currentItem = ItemID.none;
		
		if(!isBotFlag) {
			ClientLogic.instance.GotItem(ItemID.none);
		}
		
	}
	

	/// <summary>
	/// This is the second half of a respawn. For a human player it points the camera back at the
	/// character and spawns the soul effect, both using the remaining respawn time.
	/// </summary>
	public void CharacterRespawnHalfwayDone(float timeLeft) {
		
		if(!isBotFlag) {

			Camera.mainCamera.GetComponent<CameraScript>().SetCameraToFollowPlayerAfterRagdoll(gameObject, timeLeft);
			
			
			GetComponent<CharacterAnimationOP>().CreateSoul(timeLeft);
		}
		
	}
	

	/// <summary>
	/// Every gate must pass. mountCoin is zeroed before the RPC, so a repeated press fails the
	/// first check, and mounting also fires the MountAttack item through ClientLogic.
	/// </summary>
	protected void GetOnMount() {

		if(mountCoin < ServerVarsModel.coinsToGetOnMount) {
			return;
		}
		
		if(characterStateOPS.IsCharacterMounted()) {
			return;
		}

		if(!characterStateOPS.IsCharacterRunningRace()) {
			return;
		}
		
		if(characterStateOPS.isCharacterIncapacitated()) {
			return;
		}
		
		if(characterStateOPS.isInHiddenPath) {
			return;
		}

		mountCoin = 0;


		if(!isBotFlag) {
			ClientLogic.instance.HideMountButton();
		}

		this.uLinkNetworkView().RPC("GetOnMountRPC", uLink.RPCMode.All);
		
		ClientLogic.instance.UseItem(ItemID.MountAttack, this.uLinkNetworkView().viewID);


}


	/// <summary>
	/// Only x and y of the target are sent, because the mount respawn RPC takes a Vector2.
	/// </summary>
	public void GetOffMount(Vector3 respawnPosition) {

		Vector2 respawnPos2d = new Vector2(respawnPosition.x, respawnPosition.y);

		this.uLinkNetworkView().RPC("RespawnFromMount", uLink.RPCMode.All, respawnPos2d );


		
	}

	/// <summary>
	/// RPC entry point that dismounts at the character's current position.
	/// </summary>
	[RPC]
	public void GetOffMountRPC() {
		
		GetOffMount(transform.position);
		
	}

	/// <summary>
	/// Falls are ignored while a respawn is already in progress. An invincible character is set
	/// back to racing with its invincibility timer cleared before the respawn RPC. A mounted
	/// character loses the mount instead of taking the normal respawn.
	/// </summary>
	protected void GetOutOfHole(Vector3 respawnPosition, float respawnTime, ReactionID reactionID) {

		if( characterStateOPS.characterState == CharacterState.mountedRespawning ||
		    characterStateOPS.characterState == CharacterState.respawning  ) {
			return;
		}


		if(characterStateOPS.IsCharacterInvincible()) {

			characterStateOPS.SetCharacterState(CharacterState.racing);
			characterStateOPS.SetRespawnInvincibilityTimer(0f);

			this.uLinkNetworkView().RPC("RespawnFromHazardOrWeapon", uLink.RPCMode.All, respawnPosition, respawnTime, reactionID );
		}
		else {
			if(characterStateOPS.IsCharacterMounted()) {
				
				Vector2 respawnPos2d = new Vector2(respawnPosition.x, respawnPosition.y);
				
				this.uLinkNetworkView().RPC("RespawnFromMount", uLink.RPCMode.All, respawnPos2d );
			}
			else {
				this.uLinkNetworkView().RPC("RespawnFromHazardOrWeapon", uLink.RPCMode.All, respawnPosition, respawnTime, reactionID );
			}
			
		}
		
	}


	public void JumpButtonHeld() {

		if(!characterStateOPS.IsCharacterRacing()) {
			return;
		}
		
	
	}

	public void JumpButtonUp() {
		
		if(!characterStateOPS.IsCharacterRacing()) {
			return;
		}


	}

	/// <summary>
	/// Jumps are refused outside racing and while respawning, electrocuted or stunned; the jump RPC
	/// carries the current 2D position to every peer.
	/// </summary>
	public void MakeCharacterJump() {
		
		if(!characterStateOPS.IsCharacterRacing()) {
			return;
		}

		if( (characterStateOPS.characterState == CharacterState.respawning) ||
		   	characterStateOPS.isElectrocuted ||
		   	characterStateOPS.isStunned ) {
			return;
		}



		networkView.RPC("DoJump", uLink.RPCMode.All, new Vector2(transform.position.x, transform.position.y) );
		
	}




	/// <summary>
	/// Pressing restarts the hold timer only while running the race, but the state is always
	/// recorded so ItemButtonHeld can tell whether the hold began during a respawn.
	/// </summary>
	public void ItemButtonPressed() {

		if(characterStateOPS.IsCharacterRunningRace()) {
			timerTillHoldItemSlow = 0f;
		}
		stateWhenPressed = characterStateOPS.characterState;
	}

	/// <summary>
	/// After more than timeTillHoldItemSlow seconds of holding (0.3 by default), the character is
	/// slowed and the icon shakes, and both are re-applied every frame while the hold continues.
	/// </summary>
	public void ItemButtonHeld() {
		
		if(characterStateOPS.IsCharacterRunningRace()) {
			timerTillHoldItemSlow += Time.deltaTime;
			if(timerTillHoldItemSlow > timeTillHoldItemSlow) {
				characterStateOPS.SetItemButtonSlowed(true);

				if(!isBotFlag) {
					ClientLogic.instance.MakeItemIconShake();
				}


			}
		}
		else if( (characterStateOPS.characterState == CharacterState.mountedRespawning) ||
		         (stateWhenPressed == CharacterState.respawning) ) {
			
		}
		else { //you got hit and lost your item
			currentItem = ItemID.none;
		
			if(!isBotFlag) {
				ClientLogic.instance.GotItem(ItemID.none);
			}
		}
		
	}

	/// <summary>
	/// The tap sound plays only for a human with an empty slot after a short hold; otherwise the
	/// timer is reset. Only a normal-state release uses the item. The slow and the icon shake are
	/// cleared in every case, even outside the race.
	/// </summary>
	public void ItemButtonReleased(ItemButtonState bttnState) {
		
		if(characterStateOPS.IsCharacterRunningRace()) {


			if(currentItem == ItemID.none) {

				if(!isBotFlag && (timerTillHoldItemSlow <= timeTillHoldItemSlow)) {
					SoundManager.instance.PlaySound(SoundEnum.PressItemButtonSound);
				}
				else {
					timerTillHoldItemSlow = 0f;
				}
			}
		
			if(bttnState == ItemButtonState.normal) {
				UseItem();
			}

			
		}
		
		
		
		characterStateOPS.SetItemButtonSlowed(false);

		if(!isBotFlag) {
			ClientLogic.instance.StopItemIconShake();
		}
		
	}
	
	public void MountButtonPressed() {
		
		if(!characterStateOPS.IsCharacterRacing()) {
			return;
		}
		
		GetOnMount();
	}
	
	/// <summary>
	/// Positions outside 1 to GHConst.MAX_PLAYERS are ignored, so the previous value is kept.
	/// </summary>
	public void SetPositionInRace(int position) {
		
		if(position < 1 || position > GHConst.MAX_PLAYERS) {
			return;
		}
		
		positionInRace = position;
	}

	public void SetBaseCharacterID(BaseCharacterID baseCharacterID) {
		this.baseCharacterID = baseCharacterID;
	}







	protected void OnTriggerEnter( Collider iCollider ) {

		if(iCollider.gameObject.tag == "Hazard") {

			WeaponScript weapon = iCollider.GetComponent<WeaponScript>();
			Hazard hazard = iCollider.gameObject.GetComponent<Hazard>();


			if(weapon != null) { //dont want it to be caught in this cause we lose a lot of items this way
				return;
			}

			if(hazard == null) {
				Debug.LogWarning("Hit GO tagged \"Hazard\" with no Hazard Script");
				return;
			}


			// Falls go to GetOutOfHole, which handles the invincible and mounted cases itself.
			// Other hazards are skipped while invulnerable.
			if(hazard.hazardID == HazardID.Fall) {

				GetOutOfHole(hazard.respawnLocation.position, hazard.respawnTime, hazard.reactionID);
			}
			else {

				if(characterStateOPS.IsCharacterInvulnerable()) {
					return;
				}

				if(characterStateOPS.IsCharacterMounted()) {

					GetOffMount(hazard.respawnLocation.position);

				}
				else {

					this.uLinkNetworkView().RPC("RespawnFromHazardOrWeapon", uLink.RPCMode.All, hazard.respawnLocation.position, hazard.respawnTime, hazard.reactionID );
				}


			}

		}
		else if(iCollider.gameObject.tag == "ItemBox") {

			

					// A box rolls a new item only when none is held or pending. For a human player
					// the box is still collected either way.
					if( (currentItem == ItemID.none) && 
							(itemToGet == ItemID.none) ) {
						
						itemToGet = GameModel.instance.itemModel.GetItemBoxItemID(positionInRace, baseCharacterID);
				
						timerToGetItem = 0f;
				

						if(!isBotFlag) {
							ClientLogic.instance.PlayRandomizeItemAnimation();
						}
					}
					
					
					
					if(!isBotFlag) {
						iCollider.gameObject.GetComponent<ItemBox>().CollectItemBox();
	               	}


		}
		else if(iCollider.gameObject.tag == "Coin") {

			if(iCollider.gameObject.GetComponent<Coin>()) {

				Coin coinScript = iCollider.gameObject.GetComponent<Coin>();

				if(coinScript.coinType == CoinType.Coin) {
					IncrementCoinCount();
				}
				else if (coinScript.coinType == CoinType.BlueCoin) {
					IncrementBlueCoinCount();
				}
				else if (coinScript.coinType == CoinType.Diamond) {
					IncrementDiamondCount();
				}

				if(!isBotFlag) {
					coinScript.CollectCoin();
				}

				// The equality check shows the mount button once, when single coins reach the
				// threshold exactly. Blue coins add 10 and can pass the threshold without landing
				// on it, so IncrementBlueCoinCount has its own >= check. With a threshold of 20
				// and 15 coins, a blue coin gives 25, and only that check catches it.
				if(mountCoin == ServerVarsModel.coinsToGetOnMount) {

					if(!isBotFlag) {
						ClientLogic.instance.ShowMountButton();
					}

				}

			}

		}
		else if(iCollider.gameObject.tag == "Finish") {



			// For a human player, crossing the finish switches the camera to post-race mode and
			// removes the indicator sprite.
			if(!isBotFlag) {

				Camera.mainCamera.gameObject.GetComponent<CameraScript>().DoPostRaceCamera();

				if(indicatorSprite != null) {
					Destroy(indicatorSprite);
				}
			}
			
			
		}

	}



    /// <summary>
    /// A static hook shared by every instance. It receives the new coin total and the amount just
    /// added, and is called only for non-bot players.
    /// </summary>
    public delegate void UpdateRaceCoinDelegate(float iCurrentAmount, float iAmountToBeAdded);
    public static UpdateRaceCoinDelegate updateRaceCoinDelegate;

	private void IncrementCoinCount() {
		coinCount++;

		mountCoin++;



		if(!isBotFlag && updateRaceCoinDelegate != null)
        	updateRaceCoinDelegate(coinCount, 1);

	}

	private void IncrementBlueCoinCount() {

		coinCount += 10;


		mountCoin += 10;



		if(!isBotFlag && updateRaceCoinDelegate != null)
        	updateRaceCoinDelegate(coinCount, 10);



		if(!isBotFlag && mountCoin >= ServerVarsModel.coinsToGetOnMount){
			ClientLogic.instance.ShowMountButton();
		}
	}

	/// <summary>
	/// Diamonds are counted only for human players. Each one triggers a web request whose handlers
	/// only print the result.
	/// </summary>
	private void IncrementDiamondCount() {

		if(isBotFlag) {
			return;
		}


		diamondCount++;

		WebModel.instance.CollectADailyDiamond(DailyDiamondSuccessfulHandler, DailyDiamondFailedHandler);

	}

	private void DailyDiamondSuccessfulHandler(Dictionary<string, object> iResult, object iSenderID)
	{
		print("GOT DIAMOND ");


	}

	//Called when collecting a daily diamond fails
	private void DailyDiamondFailedHandler(string iErrorCode, string iErrorMessage, Dictionary<string, object> iResult, object iSenderID)
	{
		print(" NO DIAMOND   " + iErrorMessage + " .......... " + iErrorCode);

	}

}
