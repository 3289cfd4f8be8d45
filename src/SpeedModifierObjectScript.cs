using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Trigger volume that applies a timed speed and acceleration change to every Player collider
/// staying inside it.
/// </summary>
public class SpeedModifierObjectScript : MonoBehaviour 
{
	public enum Type
	{
		None,
		TurboPad,
		SlowPad
	};
	
	//Track Characters targetted by this modifier
	protected Dictionary<uLink.NetworkViewID, CharacterStateOPS> characterState;
	
	public SpeedModifierObjectScript.Type ObjectType;
	
	//Variable are overridden to custome speed values in task in stage (Custom Start //End Comment)
	public bool OverrideDefaultValues;
	
	public float SpeedModifier;
	public float AccelerationModifier;
	//How long the modifier will exist
	public float Duration = 0.1f;
	
	//increase in speed factor
	protected float TurboPadSpeedModifier = 1.0f; //for turbo pad
	protected float TurboPadAcceleration = 1.0f; //for turbo pad
	
	//reduce in speed factor
	protected float SlowPadSpeedModifier = -1.0f;
	protected float SlowPadDeceleration = -1.0f;
	protected float DurationModifier = 0.1f;
		
	protected uLink.NetworkViewID ownerViewID;
	protected bool affectsOwner;

	// Use this for initialization
	protected virtual void Start () 
	{
		// Keyed by network view so each racer's component is looked up once.
		characterState = new Dictionary<uLink.NetworkViewID, CharacterStateOPS>(GHConst.MAX_PLAYERS); //number of players
		
		//sets the type of pad
		if(!OverrideDefaultValues)
		{
			if(ObjectType == SpeedModifierObjectScript.Type.TurboPad)
			{
				SpeedModifier = TurboPadSpeedModifier;
				AccelerationModifier = TurboPadAcceleration;
				Duration = DurationModifier;
			}
			else if(ObjectType == SpeedModifierObjectScript.Type.SlowPad)
			{
				SpeedModifier = SlowPadSpeedModifier;
				AccelerationModifier = SlowPadDeceleration;
				Duration = DurationModifier;
			}
		}
	}
		
	//When run pickup is triggered
	protected virtual void OnTriggerStay(Collider iCollider)
	{
		if(iCollider.tag == "Player")
		{
			uLink.NetworkViewID tmpViewID = iCollider.uLinkNetworkView().viewID;
			
			//We do not want to affect our own character
			if(iCollider.uLinkNetworkView().viewID == ownerViewID && !affectsOwner)
			{
				return;
			}
			
			//Cache the rigid body controller from the characters
			if(!characterState.ContainsKey(tmpViewID))
			{
				// A null lookup result is stored as well, so racers without the component are
				// skipped without repeated lookups.
				characterState[tmpViewID] = iCollider.gameObject.GetComponent<CharacterStateOPS>();
			}
			
			//Return if cannot find rigid body controller
			if(!characterState.ContainsKey(tmpViewID) || characterState[tmpViewID] == null)
			{
				return;
			}
			
			//If the character is respawning, then return
			if(characterState[tmpViewID].characterState == CharacterState.respawning)
			{
				return;
			}

			//Apply powerups to the RigidBodyController
			characterState[tmpViewID].AddSpeedModifier(ModifierType.Stage, SpeedModifier, AccelerationModifier, Duration);
		}
	}
	
	public void InitOwnerID(uLink.NetworkViewID iViewID)
	{
		InitOwnerID(iViewID, false);
	}
	
	//Initialize the owner viewID, the one who throw the powerup
	public void InitOwnerID(uLink.NetworkViewID iViewID, bool doesAffectsOwner)
	{
		ownerViewID = iViewID;
		affectsOwner = doesAffectsOwner;
	}
	
	public uLink.NetworkViewID GetOwnerViewID()
	{
		return ownerViewID;
	}
	
	//Get the speed modifier value for the characters
	public float GetSpeedModifier()
	{
		return SpeedModifier;
	}
	
	//Get the acceleration modifier value for the characters
	public float GetAccelerationModifier()
	{
		return AccelerationModifier;
	}

	//Check if this is the character's object
	public bool IsClientOwner(uLink.NetworkViewID iViewID)
	{
		if(iViewID == ownerViewID)
		{
			return true;
		}
		return false;
	}
}
