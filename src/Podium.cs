/*
 * Holds four scene anchor points, one for each finishing place.
 */
using UnityEngine;

public class Podium : MonoBehaviour 
{
	 
	public Transform firstPosition;
	public Transform secondPosition;
	public Transform thirdPosition;
	public Transform fourthPosition;
}
