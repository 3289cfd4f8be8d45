/*
 * Spring pad: a Player collider carrying CharacterStateOPS gets springVelocity as its velocity,
 * and the pad shows its raised sprite until BackDown lowers it.
 */
using UnityEngine;
using System.Collections;

public class StageSpring : MonoBehaviour
{
		public Vector2 springVelocity;

		private string down = "stageCandyLandCatDown";
		private string up = "stageCandyLandCatUp";

		void OnTriggerEnter (Collider collider)
		{
				if (collider.tag != "Player")
						return;
				//character hit a spring
				CharacterStateOPS csops = collider.GetComponent<CharacterStateOPS> ();
				if (csops != null) {
						csops.SetVelocity (springVelocity.x, springVelocity.y);
						// Cancelling first means each hit restarts the half-second timer.
						StopCoroutine ("BackDown");
						GHTool.ChangeSprite (this.gameObject, up);
						StartCoroutine ("BackDown");
				}
		}

		protected IEnumerator BackDown ()
		{
				yield return new WaitForSeconds (0.5f);
				GHTool.ChangeSprite (this.gameObject, down);

		}
}
