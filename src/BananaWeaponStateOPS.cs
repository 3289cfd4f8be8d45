/*
 * Drops a weapon straight down from a point two units right of and one unit above its spawn to the
 * ground below. The fall accelerates by fallAcceleration per second and spins by rotateBy degrees
 * each frame until the weapon lands.
 */
using UnityEngine;

public class BananaWeaponStateOPS : WeaponStateOPS {
	protected Vector3 startPosition;
	protected Vector3 endPosition;
	protected bool falling;
	
	public float initfallSpeed;
	public float fallAcceleration = 4f;
	public float rotateBy;
	
	protected float fallSpeed;
	
	protected override void Awake() {
		base.Awake();
		
		startPosition = transform.position;
		startPosition += Vector3.right * 2f + Vector3.up;
		transform.position = startPosition;
	}
	
	// Use this for initialization
	protected override void Start () {
		base.Start ();
		
		int layerMask = 1 << GHConst.LAYER_STAGE_GROUND;
		Ray rayForHorizontal = new Ray(startPosition, Vector3.down);
		RaycastHit hitForHorizontal;
		// The ray is 50 units long and tests only the stage ground layer; on a miss the hit point
		// keeps its default zero vector, so the fall ends at y 0.
		Physics.Raycast(rayForHorizontal, out hitForHorizontal, 50f, layerMask);	
		Vector3 horizontalOpp = hitForHorizontal.point;
		endPosition = horizontalOpp;
		
		fallSpeed = initfallSpeed;
		falling = true;
	}
	
	// Update is called once per frame
	protected override void Update () {
		if (falling) {
			Quaternion rotation = transform.rotation;
			Vector3 eularAngle = rotation.eulerAngles;
			eularAngle.z += rotateBy;
			rotation.eulerAngles = eularAngle;
			transform.rotation = rotation;

			fallSpeed += fallAcceleration * Time.deltaTime;
			Vector3 position = transform.position;
			position.y -= fallSpeed * Time.deltaTime;
			if (position.y <= endPosition.y) {
				transform.position = endPosition;
				falling = false;
			} else {
				transform.position = position;
			}
		}
	}
}
