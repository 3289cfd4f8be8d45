using UnityEngine;
using System.Collections;

public class RoboCarMissileScript : MonoBehaviour {

	public bool startNegitive;

	public Vector3 upperScale;
	public Vector3 lowerScale;

	private bool goingUp;

	//values
	public int steps = 10;
	public float cycle = 1;
	public float amp = 1;

	//animates a sin wave with this object. does not take control of velocity nor physics.
	void Start () {
		goingUp = !startNegitive;
		StartCoroutine (SineAnim ());
	}

	/// <summary>
	/// Runs for the object's whole life; each cycle is split into equal steps, with one scale tween
	/// for each half.
	/// </summary>
	IEnumerator SineAnim() {
		while (true) {
			//start moving towards end-point from 1st step
			//last step of the cycle will take it to start-amplitude
			for (int i = 0; i < steps ; i ++) {
				//figure out the degree from 0 to 360, based on step.
				float degree = 360 * (i * (1f /steps));
				if(goingUp == false){
					if(degree < 180){
						GHTool.ScaleTo(gameObject, upperScale, cycle/2f); //will execute only once
						goingUp = true;
					}
				}
				else{
					if(degree >= 180){
						GHTool.ScaleTo(gameObject, lowerScale, cycle/2f); //will execute only once
						goingUp = false;
					}
				}

				Vector3 newPos = transform.localPosition;
				newPos.y = amp * Mathf.Sin(Mathf.Deg2Rad * degree);
				if(startNegitive){
					newPos.y *= -1;
				}

				transform.localPosition = newPos;
				yield return new WaitForSeconds(cycle/(float)steps);
			}
		}
	}
}
