/*
 * Defines a MonoBehaviour whose Start and Update callbacks are empty.
 */
using UnityEngine;

public class dM : MonoBehaviour {

	void Start () {	
	}
	
	void Update () {
		
	}
}
