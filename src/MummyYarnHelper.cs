/*
 * Plays a creation sound when the object starts and, when it is destroyed, plays a destroy sound
 * and spawns DestroyPS at its position, unless the application is quitting.
 */
using UnityEngine;

public class MummyYarnHelper : MonoBehaviour
{
	public GameObject DestroyPS;
	
	public SoundEnum createSound;
	public SoundEnum destroySound;
	
	void Start()
	{
		SoundManager.instance.PlaySound(createSound, gameObject);
	}
	
	protected bool isAppExiting = false;
	protected virtual void OnApplicationQuit()
	{
		isAppExiting = true;
	}
	
	void OnDestroy()
	{
		// Don't initiate anything if the app is quiting
		if(isAppExiting) return;
		
		SoundManager.instance.PlaySound(destroySound, transform.position);
		Instantiate(DestroyPS, this.transform.position, Quaternion.identity);
	}
}
