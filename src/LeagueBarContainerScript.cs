using UnityEngine;

public class LeagueBarContainerScript : MonoBehaviour 
{
    /// <summary>
    /// Holds the league bar sprite for other scripts to reach; this component has no behaviour of
    /// its own.
    /// </summary>
    public tk2dSprite leagueBarSprite;
	
	// Use this for initialization
	void Start () 
	{        
	}
	
	// Update is called once per frame
	void Update () 
	{
	}
}
