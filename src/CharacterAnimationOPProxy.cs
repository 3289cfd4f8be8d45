/*
 * Smooths where a character's sprite appears. Each frame it holds the sprite helper at the world
 * position from its last step and lets the base animation update run. It then eases the helper's
 * local offset back toward the offset it had at Start. InterpolateToTargetPosition does each
 * easing step and records the resulting positions. DoTeleport snaps the helper to a zero local
 * offset once the gap stays beyond posDifToTeleport for more than framesToCauseTeleport frames in
 * a row.
 */
using UnityEngine;

public class CharacterAnimationOPProxy : CharacterAnimationOP {

	/// <summary>
	/// Counts consecutive frames in which the gap has exceeded posDifToTeleport; it goes back to
	/// zero whenever an easing step runs.
	/// </summary>
	protected int framesAtTeleportDistance;
	public float posDifToEngageInterpolation = 0.75f;
	protected float posDifToTeleport = 25f;
	protected int framesToCauseTeleport = 5;
	protected Vector3 localPositionAtStart;
	protected bool isInterpolating;
	protected Vector3 lastLocalPositionWhileInterpolating;
	protected Vector3 lastWorldPositionWhileInterpolating;


	protected override void Start() {
		base.Start();

		localPositionAtStart = characterSpriteAnimationHelper.transform.localPosition;
	}



	void InterpolateToTargetPosition(Vector3 posDif) {

		characterSpriteAnimationHelper.transform.position = lastWorldPositionWhileInterpolating;

		float correctionMultiplierFactor = 15f;
		float correctionMultiplierFactorY = 8f;


		// This is the fraction of the gap closed this frame, capped at 1 so a long frame cannot
		// overshoot. At 60 fps, x closes about 0.25 of the gap and y about 0.13, so a 2-unit x gap
		// moves 0.5 this frame.
		float xPosAdding = Time.deltaTime * correctionMultiplierFactor;
		float yPosAdding = Time.deltaTime * correctionMultiplierFactorY;
		
		if(xPosAdding > 1f) {
			xPosAdding = 1f;
		}
		if(yPosAdding > 1f) {
			yPosAdding = 1f;
		}
		float xPos = posDif.x * xPosAdding;
		float yPos = posDif.y * yPosAdding;

		float posChangeThreshHoldX = 0.07f;
		float posChangeThreshHoldY = 0.07f;

		// A minimum step of 0.07 keeps small gaps from shrinking forever, but it is clamped to the
		// gap so it never overshoots the gap in either direction.
		if(Mathf.Abs(xPos) < posChangeThreshHoldX) {
			// For example, a 0.1 gap steps by 0.07, while a 0.03 gap steps by exactly 0.03 and
			// closes.
			xPos = Mathf.Sign(posDif.x) * posChangeThreshHoldX;
			if(Mathf.Abs(xPos) > Mathf.Abs(posDif.x)) {
				xPos = posDif.x;
			}
		}
		if(Mathf.Abs(yPos) < posChangeThreshHoldY) {
			yPos = Mathf.Sign(posDif.y) * posChangeThreshHoldY;
			if(Mathf.Abs(yPos) > Mathf.Abs(posDif.y)) {
				yPos = posDif.y;
			}
		}


		
		characterSpriteAnimationHelper.transform.localPosition += new Vector3( xPos, yPos, 0 );
		// Both positions are kept so the next frame can put the helper back at this world position
		// after the base update has moved it.
		lastLocalPositionWhileInterpolating = characterSpriteAnimationHelper.transform.localPosition;
		lastWorldPositionWhileInterpolating = characterSpriteAnimationHelper.transform.position;

	}
	
	protected override void Update() {
		
		if(characterStateOPS.characterState != CharacterState.none) {

			if(!isInterpolating) {

				// The helper is put back at positionLastFrame before the base update, and the gap
				// is then measured from wherever that update leaves it.
				characterSpriteAnimationHelper.transform.position = positionLastFrame;
				
				base.Update();
				
				Vector3 posDif = localPositionAtStart - characterSpriteAnimationHelper.transform.localPosition;
				
				// In this branch a far gap only increments the counter and never teleports, so a
				// teleport can only happen once interpolation has begun.
				if( posDif.sqrMagnitude > (posDifToTeleport*posDifToTeleport) ) {
					
					framesAtTeleportDistance++;
					
				}
				else {
					isInterpolating = true;

					InterpolateToTargetPosition(posDif);

					
					framesAtTeleportDistance = 0;
					
				}
				
				
				
			
			}
			else {

				base.Update();


				characterSpriteAnimationHelper.transform.position = lastWorldPositionWhileInterpolating;

				Vector3 posDif = localPositionAtStart - characterSpriteAnimationHelper.transform.localPosition;
				
				if( posDif.sqrMagnitude > (posDifToTeleport*posDifToTeleport) ) {
					
					framesAtTeleportDistance++;
					// With the default of 5, the teleport fires on the sixth consecutive far
					// frame. The counter is not cleared here, so each later far frame teleports
					// again.
					if(framesAtTeleportDistance > framesToCauseTeleport) {
						DoTeleport();
						
					}
					
				}
				else {

					InterpolateToTargetPosition(posDif);


					framesAtTeleportDistance = 0;
					
				}

			}

		}
		else {
			base.Update();
		}
		
		
	}
	
	
	
	protected void DoTeleport() {

		// Trail particles are turned off before the snap and back on after it, so the trail is not
		// drawn across the jump.
		if(trailScript != null) {
			trailScript.DisablePS();
		}

		// The helper snaps to a zero local offset, and the new positions are stored so that easing
		// resumes from the snapped spot.
		characterSpriteAnimationHelper.transform.localPosition = Vector3.zero;
		lastLocalPositionWhileInterpolating = characterSpriteAnimationHelper.transform.localPosition;
		lastWorldPositionWhileInterpolating = characterSpriteAnimationHelper.transform.position;
	
		if(trailScript != null) {
			trailScript.EnablePS();
		}
	}
	

}
