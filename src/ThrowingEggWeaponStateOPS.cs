/*
 * Moves a thrown egg along a spinning arc the same way as ThrowingEggWeaponScript, but with no
 * start gate, so it moves from the first frame; ThrowingEggInitialize supplies its velocities.
 */
using UnityEngine;

public class ThrowingEggWeaponStateOPS : WeaponStateOPS {

	public float speed = 25;
	public float rotationSpeed = 600;
	public float launchUpVelocity = 30;
	public float gravity = 60;
	protected float currentAngle;
	protected float verticalVelocity;
	// Use this for initialization
	protected override void Start ()
	{
		base.Start();
		transform.position += Vector3.right*1.5f + Vector3.up;
		currentAngle = transform.rotation.eulerAngles.z;
	}
	
	// Update is called once per frame
	protected override void Update ()
	{
		base.Update();
		verticalVelocity -= gravity*Time.deltaTime;
		Vector3 newPosition = transform.position;
		
		newPosition.x += speed*Time.deltaTime;
		newPosition.y += verticalVelocity*Time.deltaTime;
		
		transform.position = newPosition;
		currentAngle += rotationSpeed*Time.deltaTime;
		transform.rotation = Quaternion.AngleAxis(currentAngle,Vector3.back);
	}
	
	[RPC]
	public void ThrowingEggInitialize(float VelocityX, float VelocityY)
	{
		// Replaces both velocities outright. Before this RPC the egg has zero vertical velocity.
		verticalVelocity = VelocityY;
		speed = VelocityX;
	}
}
