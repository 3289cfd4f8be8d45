/*
 * Removes its object with probability chanceToDisappear; a value of 0 always keeps it.
 */
using UnityEngine;

public class RandomBackgroundObject : MonoBehaviour 
{
	public float chanceToDisappear = 0f;

	public void RollAndDestroy()
	{
		if(Random.value < chanceToDisappear)
		{
			Destroy(gameObject);
		}
	}
}
