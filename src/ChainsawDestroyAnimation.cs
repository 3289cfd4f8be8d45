/*
 * Throws the object it is attached to in a spinning arc. It starts at 10.5 units/s right and 3.5
 * up, gravity of -30 bends the path down, it spins 200°/s around z, and it destroys itself after 5
 * s.
 */
using UnityEngine;

public class ChainsawDestroyAnimation : MonoBehaviour
{
	private float	velocityY		= 3.5f;
	private float	velocityX		= 10.5f;
	
	private float	gravity			= -30.0f;
	private float	rotationSpeed	= 200.0f;
	
	private float	destroyTimer	= 5.0f;
	
	// Use this for initialization
	void Start ()
	{
		tk2dAnimatedSprite	sprite = GetComponentInChildren<tk2dAnimatedSprite>();
		if (sprite != null)
			sprite.Pause();
	}
	
	// Update is called once per frame
	void Update ()
	{
		Vector3		pos = transform.position;
		
		// Upward speed reaches zero after about 0.12 s, then the object falls.
		velocityY	+= gravity * Time.deltaTime;
		
		pos.y		+= velocityY * Time.deltaTime;
		pos.x		+= velocityX * Time.deltaTime;
		
		transform.position = pos;
		
		Vector3		rot	= transform.rotation.eulerAngles;
		
		rot.z		+= rotationSpeed * Time.deltaTime;
		
		transform.rotation = Quaternion.Euler(rot);
		
		destroyTimer		-= Time.deltaTime;
		
		if (destroyTimer < 0.0f)
			Destroy(gameObject);
	}
}
