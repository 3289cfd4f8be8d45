using UnityEngine;

//effects usually pick one

public class TrailPSScript : MonoBehaviour
{
	/*
	There are several use cases for this:
	The ground effects (something like "StageGroundTrail FX") are attached to the player's feet, tell it when it's grounded or not.
	This effect should also be the only case where the position, or rather offset from the player's transform should be modified.

	The weapon attached trails need to know when the weapon is being used, if the weapon is a trail leaving weapon.
	*/
	public bool isGroundEffect;
	public Vector3 offsetPosition = Vector3.zero;
	protected CharacterController controller;
	protected ParticleSystem[] particleSystems;
	protected bool isActive = true;	
	protected bool PSActive = true;

	protected void Start ()
	{
		particleSystems = GetComponentsInChildren<ParticleSystem>();
		// First check runs after 1 s, then every 0.15 s, so emission lags grounding by up to that
		// interval.
		InvokeRepeating("UpdateState", 1.0f, 0.15f);
	}
	
	public void Initialize(CharacterController iController)
	{
		controller = iController;
		// Adds to the current local position, so each Initialize call shifts it again.
		transform.localPosition += offsetPosition;
	}

	protected void UpdateState()
	{
    if(!isActive)
      return;
    
		// Non-ground effects turn emission back on at the next tick after EnablePS.
		if(!PSActive && !isGroundEffect)
		{
			PSActive = true;
			foreach(ParticleSystem ps in particleSystems)
			{
				ps.enableEmission = true;
			}
		}

		if(isGroundEffect)
    {
      // Ground effects keep their state until Initialize supplies a controller.
      if(controller == null)
        return;
      if(controller.isGrounded && !PSActive)
      {
        PSActive = true;
        foreach(ParticleSystem ps in particleSystems)
        {
          ps.enableEmission = true;
        }
      }
      else if(!controller.isGrounded && PSActive)
      {
        PSActive = false;
        foreach(ParticleSystem ps in particleSystems)
        {
          ps.enableEmission = false;
        }
      }
    }
	}

  public void EnablePS()
  {
    // Only sets the flag. Emission resumes at the next UpdateState.
    isActive = true;
  }

  public void DisablePS()
  {
    isActive = false;
    PSActive = false;
    foreach(ParticleSystem ps in particleSystems)
    {
      ps.enableEmission = false;
    }
  }
}
