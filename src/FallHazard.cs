/*
 * Unless OverrideDefaultValues is set, Start assigns Tripped and a 1.9-second respawnTime.
 */
using UnityEngine;

public class FallHazard : Hazard
{
	void Start()
	{
		if(!OverrideDefaultValues)
		{
			reactionID = ReactionID.Tripped;
			respawnTime = 1.9f;
		}
	}
}
