/*
 * Singleton that builds a list of loading tips and hands them out. Each tip is an array of strings
 * indexed by language. Awake publishes the instance and Start fills the list. GetNextTip walks the
 * tips in list order using the player's stored lastReadLobbyHint counter, and switches to random
 * picks once every tip has been read. GetCurrentTip returns the chosen tip in the player's current
 * language.
 */
using UnityEngine;
using System.Collections.Generic;

public class TutorialModel : MonoBehaviour
{
	/// <summary>
	/// Assigned in Awake, so the most recently awakened instance is the one returned.
	/// </summary>
	static private TutorialModel sharedInstance;
	static public TutorialModel instance { get{ return sharedInstance; } }


	List<string[]> allTips = new List<string[]>();
	/// <summary>
	/// Index into allTips, which stays empty until Start runs InitAllTips.
	/// </summary>
	int tipIndex = 0;

	void Awake()
	{
		sharedInstance = this;
	}

	// Use this for initialization
	void Start () 
	{
		InitAllTips();
	}
	
	// Update is called once per frame
	void Update () 
	{

	}

	public string GetNextTip()
	{
		// With 29 tips and lastReadLobbyHint at 3, tip 3 is chosen and the counter becomes 4. At
		// 29 or more, Range returns a random index from 0 to 28.
		if (GameModel.instance.playerModel.lastReadLobbyHint < allTips.Count)
		{
			tipIndex = GameModel.instance.playerModel.lastReadLobbyHint ;
			GameModel.instance.playerModel.lastReadLobbyHint ++;
		}
		else
		{
			tipIndex = UnityEngine.Random.Range(0, allTips.Count);
		}
		return GetCurrentTip();
	}

	/// <summary>
	/// The tip GetNextTip last gave, in the current language.
	/// </summary>
	public string GetCurrentTip()
	{
		string[] thisTip = allTips[tipIndex];

		// The language enum's integer value selects the entry in the per-language array.
		return thisTip[(int)GameModel.instance.playerModel.optionLanguage];
	}

	void InitAllTips()
	{
		allTips.Add(LocalizationModel.GetLocalizedStrings(LocID.LoadingText1));
		allTips.Add(LocalizationModel.GetLocalizedStrings(LocID.LoadingText2));
		allTips.Add(LocalizationModel.GetLocalizedStrings(LocID.LoadingText3));
		allTips.Add(LocalizationModel.GetLocalizedStrings(LocID.LoadingText4));
		allTips.Add(LocalizationModel.GetLocalizedStrings(LocID.LoadingText5));
		allTips.Add(LocalizationModel.GetLocalizedStrings(LocID.LoadingText6));
		allTips.Add(LocalizationModel.GetLocalizedStrings(LocID.LoadingText7));
		allTips.Add(LocalizationModel.GetLocalizedStrings(LocID.LoadingText8));
		allTips.Add(LocalizationModel.GetLocalizedStrings(LocID.LoadingText9));
		allTips.Add(LocalizationModel.GetLocalizedStrings(LocID.LoadingText10));
		allTips.Add(LocalizationModel.GetLocalizedStrings(LocID.LoadingText11));
		// LoadingText17 is added before 12 to 15, so list position, not the ID number, decides the
		// reading order.
		allTips.Add(LocalizationModel.GetLocalizedStrings(LocID.LoadingText17));
		
		// These four tips contain an <amount> placeholder that is filled in below before they are
		// added.
		string[] textLoading12_1 = LocalizationModel.GetLocalizedStrings(LocID.LoadingText12_1);
		string[] textLoading13_1 = LocalizationModel.GetLocalizedStrings(LocID.LoadingText13_1);
		string[] textLoading14_1 = LocalizationModel.GetLocalizedStrings(LocID.LoadingText14_1);
		string[] textLoading15_1 = LocalizationModel.GetLocalizedStrings(LocID.LoadingText15_1);
		
		// Each language's text gets the bonus for its own position: 12 gets index 0, 13 gets 1, 14
		// gets 2 and 15 gets 3. The values are fixed when Start runs.
		for (int i = 0; i < GHConst.LANGUAGE_COUNT; i++)
		{
			textLoading12_1[i] = GHTool.ReplaceStringInString(textLoading12_1[i], "<amount>", ServerVarsModel.bonusCoinsPerPosition[0] + string.Empty);
			textLoading13_1[i] = GHTool.ReplaceStringInString(textLoading13_1[i], "<amount>", ServerVarsModel.bonusCoinsPerPosition[1] + string.Empty);
			textLoading14_1[i] = GHTool.ReplaceStringInString(textLoading14_1[i], "<amount>", ServerVarsModel.bonusCoinsPerPosition[2] + string.Empty);
			textLoading15_1[i] = GHTool.ReplaceStringInString(textLoading15_1[i], "<amount>", ServerVarsModel.bonusCoinsPerPosition[3] + string.Empty);
		}
		allTips.Add(textLoading12_1);
		allTips.Add(textLoading13_1);
		allTips.Add(textLoading14_1);
		allTips.Add(textLoading15_1);
			
		allTips.Add(LocalizationModel.GetLocalizedStrings(LocID.LoadingText16));
		allTips.Add(LocalizationModel.GetLocalizedStrings(LocID.LoadingText18));
		allTips.Add(LocalizationModel.GetLocalizedStrings(LocID.LoadingText19));
		allTips.Add(LocalizationModel.GetLocalizedStrings(LocID.LoadingText20));
		allTips.Add(LocalizationModel.GetLocalizedStrings(LocID.LoadingText21));
		allTips.Add(LocalizationModel.GetLocalizedStrings(LocID.LoadingText22));
		allTips.Add(LocalizationModel.GetLocalizedStrings(LocID.LoadingText23));
		allTips.Add(LocalizationModel.GetLocalizedStrings(LocID.LoadingText24));
		allTips.Add(LocalizationModel.GetLocalizedStrings(LocID.LoadingText25));
		allTips.Add(LocalizationModel.GetLocalizedStrings(LocID.LoadingText26));
		allTips.Add(LocalizationModel.GetLocalizedStrings(LocID.LoadingText27));
		allTips.Add(LocalizationModel.GetLocalizedStrings(LocID.LoadingText28));
		allTips.Add(LocalizationModel.GetLocalizedStrings(LocID.LoadingText29));

	
	}
}
