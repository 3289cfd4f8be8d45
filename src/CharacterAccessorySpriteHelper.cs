using UnityEngine;

// This class is used to help us do all of the fancy position animations on seversal different accessory types
// Just helps to centralize all of the code spread among the many different types that need munging
public class CharacterAccessorySpriteHelper : MonoBehaviour 
{
	protected bool isSettingLocalPositionAnimation = false;
	
	protected Vector3 initialLocalPosition = Vector3.zero;
	protected float setLocalPositionAnimationSpeed = 1;
	
	protected virtual void Start()
	{
		initialLocalPosition = transform.localPosition;
	}
	
	/// <summary>
	/// Moves back toward the initial local position at a constant speed and snaps once within one
	/// frame's step.
	/// </summary>
	protected  virtual void Update()
	{
		if (isSettingLocalPositionAnimation)
		{
			Vector3 moveDir = initialLocalPosition - transform.localPosition;
			// Squared lengths are compared so no square root is needed.
			if(moveDir.sqrMagnitude < setLocalPositionAnimationSpeed * setLocalPositionAnimationSpeed * Time.deltaTime * Time.deltaTime)
			{
				transform.localPosition = initialLocalPosition;
				isSettingLocalPositionAnimation = false;
			}
			else
			{
				transform.localPosition += moveDir.normalized * setLocalPositionAnimationSpeed * Time.deltaTime;
			}
		}
	}
	
	public  virtual void SetLocalPositionToIntitial()
	{
		transform.localPosition = initialLocalPosition;
	}
	
	/// <summary>
	/// Sets the speed so the trip takes about time seconds. A time of zero gives an infinite speed,
	/// and the sprite snaps on the next frame.
	/// </summary>
	public  virtual void SetLocalPositionToIntitial(float time)
	{
		isSettingLocalPositionAnimation = true;
		Vector3 moveDir = initialLocalPosition - transform.localPosition;
		setLocalPositionAnimationSpeed = time == 0f ? float.PositiveInfinity : moveDir.magnitude/time;
	}
	
	/// <summary>
	/// Setting a position directly cancels any return animation, so Update cannot drag the sprite
	/// back.
	/// </summary>
	public  virtual void SetLocalPosition(Vector3 newLocalPosition)
	{
		transform.localPosition = newLocalPosition;
		if(isSettingLocalPositionAnimation)
		{
			isSettingLocalPositionAnimation = false;
		}
	}	
	
	public virtual void SetSpriteInvisible()
	{}
	
	public virtual void SetSpriteVisible()
	{}
	
	public virtual void SetOpacity(float opacity)
	{}
}
