using UnityEngine;

/// <summary>
/// Trigger that runs ahead of a bot and tells it what lies ahead; it goes when the bot goes.
/// </summary>
public class AIFrontTriggerScript : MonoBehaviour {

	// Where the trigger stays relative to its bot.
	public Vector3 offset = new Vector3(5f, 0f, 0f);

	protected CharacterInputAIScript characterInputAIScript;

	public void SetCharacerInputAIScript(CharacterInputAIScript iCharacterInputAIScript) {
		characterInputAIScript = iCharacterInputAIScript;
		transform.position = characterInputAIScript.transform.position + offset;
	}

	protected void LateUpdate() {
		if (characterInputAIScript == null) {
			Destroy(gameObject);
			return;
		}
		transform.position = characterInputAIScript.transform.position + offset;
	}

	protected void OnTriggerEnter(Collider iCollider) {
		if (characterInputAIScript != null) {
			characterInputAIScript.OnFrontTriggerEnter(iCollider);
		}
	}
}
