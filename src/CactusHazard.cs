/*
 * Unless OverrideDefaultValues is set, Start assigns Repelled and a 1.8-second respawnTime.
 */
using UnityEngine;

public class CactusHazard : Hazard
{
	void Start()
	{
		if(!OverrideDefaultValues)
		{
			reactionID = ReactionID.Repelled;
			respawnTime = 1.8f;
		}
	}
}
