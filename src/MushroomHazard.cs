using UnityEngine;

public class MushroomHazard : Hazard
{
	void Start()
	{
		// Defaults apply only when the Inspector values are not overridden.
		if(!OverrideDefaultValues)
		{
			reactionID = ReactionID.Repelled;
			respawnTime = 1.7f;
		}
	}
}
