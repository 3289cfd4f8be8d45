using UnityEngine;

public class MushroomSmallHazard : Hazard
{
	void Start()
	{
		// Defaults apply only when the Inspector values are not overridden.
		if(!OverrideDefaultValues)
		{
			reactionID = ReactionID.Tripped;
			respawnTime = 1.0f;
		}
	}

}
