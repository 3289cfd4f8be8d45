using UnityEngine;
using System.Collections;

/// <summary>
/// Steps an arrow along local x every arrowSpeed seconds, then snaps it back to startPos and
/// repeats.
/// </summary>
public class SpeedArrowScript : MonoBehaviour 
{
	public enum Type
	{
		None,
		TurboPad,
		SlowPad
	};
	
	public float arrowSpeed = 1.0f; //in seconds how long the arrows will stay
	public int numOfPanels = 1; //number of arrows in scene
	public int startArrow = 1; //starting location of the arrow
	public Transform startPos; //start position
	protected float spacing = 2.9f; //Spacing between Arrows
	public SpeedArrowScript.Type ObjectType;
	protected Vector3 nextPos;

	// Use this for initialization
	protected void Start () 
	{
		StartCoroutine(LoopArrow());  //iterate through the arrows
	}

	//Moves the arrow up the chain and resets the arrows to starting pos
	IEnumerator LoopArrow()
	{
		// Slow pads move the arrows the other way; the sign flip runs once, as the coroutine
		// starts once.
		if(ObjectType == SpeedArrowScript.Type.SlowPad) //is it slow, bad arrows or boost arrows
			spacing = -spacing;
		
		while(true)
		{
			// With numOfPanels 4 the arrow makes 3 steps of 2.9, 8.7 units in total, before
			// resetting.
			for(int i = 1; i < numOfPanels; ++i)
			{
				if(i == 1) //checks if at the start to move to designated arrow
				{
					// Only the first pass starts from startArrow; if startArrow is numOfPanels or
					// more, that pass makes one step and ends.
					i = startArrow; //move designated arrow
					startArrow = 1; //reset arrow index
				}
				
				yield return new WaitForSeconds(arrowSpeed); //wait
				
				nextPos = transform.localPosition;
				nextPos.x += spacing; //next position of the x
				transform.localPosition = nextPos;
			}
			
			yield return new WaitForSeconds(arrowSpeed); //wait
			nextPos = startPos.position; //reset position
			transform.position = nextPos; //reset position
		}
	}
}
