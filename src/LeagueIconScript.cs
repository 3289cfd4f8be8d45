using UnityEngine;

public class LeagueIconScript : MonoBehaviour {

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}
	
	public void UpdateIcon(LeagueID iLeagueID)
	{
		// The icon's sprite is swapped to the name GameModel returns for the league.
		GHTool.ChangeSprite(gameObject, GameModel.instance.GetLeagueIconName(iLeagueID));
	}
}
