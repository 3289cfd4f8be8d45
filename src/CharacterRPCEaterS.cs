using UnityEngine;

/*
	This script aspires to be a place all *general* functions that all characters may use should be placed.
	This script will remove all RPCs of a certain type just to keep all character's from recieving redundant functions.
*/

public class CharacterRPCEaterS : uLink.MonoBehaviour
{	
	// -------------------------------------------
	// Animation related RPCs
	// -------------------------------------------
	[RPC]
	public void CharacterAnimationGetOnMount()
	{
	}

	
	[RPC]
	public void CharacterAnimationGetOffMount()
	{
	}
	
	
	[RPC]
	public void CharacterAnimationMountGoAwaySoon()
	{
	}

	[RPC]
	public void AnimationFinishRace(int position)
	{
	}
	
	[RPC]
	public void PlayCastAnimation()
	{		
	}
	
	[RPC]
	public void HoldLauncherItem(string goToLoad)
	{		
	}
	
	[RPC]
	public void ReleaseLauncherItem()
	{		
	}
}
