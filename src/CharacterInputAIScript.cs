/*
 * Drives a character through CharacterDirectorO without a player, using the same jump, item and
 * mount calls as keyboard input. Start marks the director as a bot. Update re-arms trigger-stay
 * handling once per AILogicTick and, every AILogicDodgeTick while racing, double-jumps when
 * forward progress stalls. Trigger hits on jump markers, item boxes, coins and front-trigger
 * obstacles start jumps, item use or mounting, often after a random delay run in a coroutine.
 */
using UnityEngine;
using System.Collections;

public class CharacterInputAIScript : MonoBehaviour {

	
	public CharacterDirectorO characterDirectorO;
	
	// AI
	private float AISkillLevel = 5f; 
	
	
	public float AILogicTick = 1f; // How often, in time, the AI re-evaluates its situation
	
	//same as above, used for avoiding dodgeable obstacles or jumpable items
	public float AILogicDodgeTick = 0.3f;
	
	private float minAttackWaitTime = 3f;
	private float maxAttackWaitTime = 6f;
	
	private float maxMountWaitTime = 6f;
	
	private Transform theTransform;
	
	// Timer that measures AI thinking time
	private float timerCount;
	
	private bool dontJumpAtStart = true;
	
	private float dodgeTimerCount;   
	
	private float doubleJumpWait = 0.35f;
	
	private float stuckThreshHold = 0.01f;

	/// <summary>
	/// Set after one trigger-stay reaction and cleared each AILogicTick, which limits stay
	/// reactions to one per tick.
	/// </summary>
	private bool triggerStayedResetFlag;
	
	// Front barrier object
	public GameObject frontTriggerPrefab;
	
	private AIFrontTriggerScript aIFrontTriggerScript;
	
	// The previous X position of this unit
	private float lastXPosition;
	
	void Awake () {		
		
		theTransform = transform;
		
		// create front trigger
		if(frontTriggerPrefab != null) {
			// The front trigger is a separately instantiated object that reports hits back through
			// OnFrontTriggerEnter.
			aIFrontTriggerScript = (Instantiate(frontTriggerPrefab) as GameObject).GetComponent<AIFrontTriggerScript>();

			aIFrontTriggerScript.SetCharacerInputAIScript(this);
		}
	}
	
	private void Start () {
		timerCount = Time.time;


		if(characterDirectorO == null) {
			characterDirectorO = gameObject.GetComponent<CharacterDirectorO>();
		}

	
		characterDirectorO.isBotFlag = true;
	}
	
	
	private void Update () {
		
		if(Time.time > timerCount + AILogicTick) {
			timerCount = Time.time;
			
			triggerStayedResetFlag = false;
		}
		
		//dodging logic
		if(Time.time > dodgeTimerCount + AILogicDodgeTick && characterDirectorO.characterStateOPS.IsCharacterRacing() ) {
			
			dodgeTimerCount = Time.time;
			
			float xPosition = theTransform.position.x;
			
			float xDifference = xPosition - lastXPosition;
			
			lastXPosition = theTransform.position.x;
			
			//AI is stuck, jump!
			if(xDifference < stuckThreshHold && !dontJumpAtStart) {
				DoDoubleJump();
			}
			else if(dontJumpAtStart) {
				dontJumpAtStart = false;
			}
			
			
			
		}
		
	}
	
	
	
	
	
	
	// Called by front trigger script when it hits something
	public void OnFrontTriggerEnter(Collider iCollider) {
		
		bool validTag = false;
		
		if(iCollider.tag == "Hazard" || iCollider.tag == "Slow") {
			validTag = true;
		}
		
		if(validTag && AvoidBasedOnSkillLevel()) {
			DoRandomJump();
		}
		
		
		
	}
	
	protected void OnTriggerEnter( Collider iCollider ) {
		
		if(iCollider.gameObject.name == "AI_Jump") {
			// At skill 5 the threshold is 10, the top of the Random.Range(1f,10f) range, so the
			// immediate jump is taken on nearly every roll.
			if(Random.Range(1f,10f) < 5f + AISkillLevel)
				characterDirectorO.MakeCharacterJump();
			else {
				StartCoroutine(AIJump());
			}
		}
		else if( iCollider.gameObject.tag == "ItemBox") {
			StartCoroutine(AIAttack());
			
		}
		else if( (iCollider.gameObject.tag == "Coin") && (characterDirectorO.coinCount >= 10) ) { //prevent this since we're calling it on a multiple of ten
			StartCoroutine(AIMount());
		}
		
	}
	protected void OnTriggerStay( Collider iCollider ) {
		
		if(!triggerStayedResetFlag) {
			
			if(iCollider.gameObject.name == "AI_Jump") {
				
				
				if(Random.Range(1f,10f) < 5f + AISkillLevel)
					characterDirectorO.MakeCharacterJump();
				else {
					StartCoroutine(AIJump());
				}
			}
			
			triggerStayedResetFlag = true;
		}
	}
	
	public IEnumerator AIAttack() {
		yield return new WaitForSeconds(Random.Range(minAttackWaitTime, maxAttackWaitTime));
		characterDirectorO.ItemButtonReleased(ItemButtonState.normal);
	}
	
	public IEnumerator AIMount() {
		yield return new WaitForSeconds(Random.Range(0f, maxMountWaitTime));
		characterDirectorO.MountButtonPressed();
	}
	
	
	
	public IEnumerator AIJump() {
		
		// Waits between 0.3 and 0.3 + (0.5 − 0.1 × skill) seconds, which at skill 5 is exactly
		// 0.3.
		yield return new WaitForSeconds(Random.Range(0.3f,0.3f+(0.5f - 0.1f * AISkillLevel)));
		characterDirectorO.MakeCharacterJump();
	}
	
	protected void DoSingleJump() {
		characterDirectorO.MakeCharacterJump();
	}
	
	protected void DoDoubleJump() {
		DoSingleJump();
		StartCoroutine(DoDoubleJumpSoon());
	}
	
	protected IEnumerator DoDoubleJumpSoon() {
		yield return new WaitForSeconds(doubleJumpWait);
		DoSingleJump();
	}
	
	protected bool AvoidBasedOnSkillLevel() {
		// Integer Random.Range excludes its maximum, so the roll is 1 to 10; at skill 5 the check
		// passes on every roll.
		int myDice = Random.Range(1, 10 + 1);
		
		return  (myDice <= 5 + AISkillLevel);
	}
	
	protected void DoRandomJump() {
		
		// One jump in ten is a single jump; the rest are double jumps.
		if(Random.value < 0.1f) {
			DoSingleJump();
		}
		else {
			DoDoubleJump();
		}
		
		
		
	}
	
	[RPC]
	public void AiSetSkillLevel(int setlevel)
	{
	}
}
