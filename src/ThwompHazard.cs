using UnityEngine;

public class ThwompHazard : Hazard
{
	void Start()
	{
		// Defaults apply only when the Inspector values are not overridden.
		if(!OverrideDefaultValues)
		{
			reactionID = ReactionID.Burned;
			respawnTime = 1.5f;
		}
	}
}
