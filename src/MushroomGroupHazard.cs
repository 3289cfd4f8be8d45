using UnityEngine;

public class MushroomGroupHazard : Hazard
{
	void Start()
	{
		// Defaults apply only when the Inspector values are not overridden.
		if(!OverrideDefaultValues)
		{
			reactionID = ReactionID.TrippedUp;
			respawnTime = 1.8f;
		}
	}
}
