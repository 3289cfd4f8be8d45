using UnityEngine;

public class Hazard : MonoBehaviour
{
	public HazardID hazardID;
	public ReactionID reactionID;
	public float respawnTime;
	public Transform respawnLocation;
	/// <summary>
	/// Subclasses set their own reaction and respawn time in Start unless this is true.
	/// </summary>
	public bool OverrideDefaultValues = false;	//Exposes variables for editing in the Unity Editor
}
