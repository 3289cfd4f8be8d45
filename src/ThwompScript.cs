/*
 * After delayTime, moves the object by moveVec and back again forever, pausing pauseTime at each
 * end.
 */
using UnityEngine;
using System.Collections;

public class ThwompScript : MonoBehaviour
{
	public float delayTime;
	public float moveTime;
	public float pauseTime;
	public Vector2 moveVec;
	
	protected void Start()
	{
		StartCoroutine(StompLoop());
	}
	
	#region Loops
	
	protected IEnumerator StompLoop()
	{
		yield return new WaitForSeconds(delayTime);
		while(true)
		{
			GHTool.MoveBy(gameObject, moveVec, moveTime);
			// Waits the move's moveTime plus pauseTime. For example, 0.5 + 1 gives 1.5 s before
			// the return move.
			yield return new WaitForSeconds(moveTime+pauseTime);
			GHTool.MoveBy(gameObject, -moveVec, moveTime);
			yield return new WaitForSeconds(moveTime+pauseTime);
		}
	}
	
	#endregion
}
