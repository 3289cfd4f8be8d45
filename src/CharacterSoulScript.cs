/*
 * Moves this object toward a character so that it arrives when timeleft runs out. Each frame,
 * speed is recalculated as the remaining distance divided by the remaining time. On arrival the
 * object spawns spawnPSPrefab at the character and deactivates itself.
 */
using UnityEngine;

public class CharacterSoulScript : MonoBehaviour {

	public GameObject spawnPSPrefab;

	private bool initialized = false;
	private GameObject character;
	private float speed = 10;
	private float timeleft = 1f;

	public void Initialize(GameObject character, float timeleft)
	{
		this.character = character;
		this.timeleft = timeleft;

		Vector3 diff = transform.position - character.transform.position;
		speed = diff.magnitude / timeleft;

		initialized = true;
	}

	protected void Update () {
		if(!initialized || character == null)
			return;

		timeleft -= Time.deltaTime;
		Vector3 diff = character.transform.position - transform.position;
		speed = diff.magnitude / timeleft;

		// The object stops once this frame's step would reach or overshoot the character, or once
		// the time has run out.
		if(diff.sqrMagnitude < speed * speed * Time.deltaTime * Time.deltaTime || timeleft <= 0)
		{
			Instantiate(spawnPSPrefab, character.transform.position, Quaternion.identity);
			initialized = false;
			gameObject.SetActive(false);
			return;
		}
		
		transform.position += (diff.normalized * speed * Time.deltaTime);
	}
}
