/*
 * Holds an attachment point and a color as data set in the inspector, with no behaviour of its
 * own.
 */
using UnityEngine;

public class CharacterLookAccesoryInfo : MonoBehaviour {

	
	public Vector3 attachmentPoint;
	
	public Color color;
}
