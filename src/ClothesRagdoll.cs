/*
 * Holds the sprite objects for each body part of a clothes ragdoll, assigned in the inspector; it
 * has no behaviour.
 */
using UnityEngine;

public class ClothesRagdoll : MonoBehaviour {

	
    
	public GameObject bodySprite;
	public GameObject leftArmSprite;
	public GameObject leftLegSprite;
	public GameObject rightArmSprite;
	public GameObject rightLegSprite;
	public GameObject tailSprite;

}
