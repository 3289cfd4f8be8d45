/*
 * Tracks the player's objectives. It loads each objective's definition from a text resource
 * together with saved progress, keeps three active slots (objectiveA/B/C), and feeds match results
 * and purchases into progress counters. It also exchanges collect and skip requests with the
 * server through WebModel. InitializeObjectiveModel subscribes to the login and purchase events
 * once and then asks the server for the current objectives; the success handler fills the slots,
 * syncs customization-count progress and recomputes which objectives are shown.
 * LoadAllObjectiveInfo must have filled allObjectiveInfo before server replies and match reports
 * arrive, because most lookups index that dictionary directly and throw on a missing ID.
 * GetJSONObjectives writes the slot progress back out, and the static delegates tell listeners
 * when a collect or skip succeeds or fails.
 */
using UnityEngine;
using System;
using System.Linq;
using System.Xml.Serialization;
using System.Collections.Generic;

/// <summary>
/// Unity component that holds all objective state; other code in this class also reaches it through
/// GameModel.instance.objectiveModel.
/// </summary>
public class ObjectiveModel : MonoBehaviour
{
	/// <summary>
	/// Raised after a successful collect or skip, with the objective just collected and
	/// numCollectedObjective already incremented.
	/// </summary>
	public delegate void CollectObjectiveDelegate( ObjectiveID iObjectiveID, int iCollectedCount );
	/// <summary>
	/// Raised first in both the collect and skip failure handlers, before the error is logged or
	/// any funding panel is opened.
	/// </summary>
	public delegate void FailedObjectiveDelegate(); 
	
	/// <summary>
	/// Set on the first InitializeObjectiveModel call so later calls do not subscribe the handlers
	/// again; without it each purchase or login would run the handlers once per call.
	/// </summary>
	private bool objectivesDelegatesSet = false;
	
	/// <summary>
	/// Static, so listeners can subscribe without a reference to the component; every instance
	/// raises through the same delegates.
	/// </summary>
	public static CollectObjectiveDelegate collectObjectiveDelegate;
	public static FailedObjectiveDelegate failedObjectiveDelegate; 
	
	/// <summary>
	/// True after a successful objectives fetch and false after a failed one; the objective button
	/// on the status bar is shown or hidden to match.
	/// </summary>
	public bool gotCurrentObjectives { get; private set; }
	
 	/// <summary>
 	/// The three active slots. Awake seeds them with Objective1..3, the server reply replaces them,
 	/// and each collect or skip swaps the matching slot for the next ID the server returns, which
 	/// may be TheEnd1, TheEnd2 or TheEnd3.
 	/// </summary>
 	public ObjectiveID objectiveA { get; private set; }
	public ObjectiveID objectiveB { get; private set; }
	public ObjectiveID objectiveC { get; private set; }
	public ObjectiveID newestObjective { get; private set; }
	/// <summary>
	/// Set from the server as the highest current slot ID minus 3, overridable from PlayerModel,
	/// and incremented once per successful collect or skip.
	/// </summary>
	public int numCollectedObjective { get; private set; }
	public bool loadedFromSaved { get; private set; }
	/// <summary>
	/// Set only at the end of GetCurrentObjectivesSuccessfulHandler; a failed fetch leaves it
	/// unchanged.
	/// </summary>
	public bool isInitialized { get; private set; }

	/// <summary>
	/// Last customization ID that was counted toward objectives; a later successful purchase report
	/// with the same ID is ignored. Starts at 0.
	/// </summary>
	private int invalidCustization;
	/// <summary>
	/// Set after a counted purchase whose ID ends in 1, so that the next different successful
	/// purchase report is skipped instead of counted.
	/// </summary>
	private bool ignoreNext = false;
	/// <summary>
	/// Scratch value written by CheckWinSteakObjective; it holds the streak last computed for
	/// whichever streak objective was processed.
	/// </summary>
	private int winSteak;

	/// <summary>
	/// Keyed by ObjectiveID and filled by LoadAllObjectiveInfo. Dictionary.Add throws on a repeated
	/// key, so the table must not list an ID twice and the load must run only once.
	/// </summary>
	private Dictionary<ObjectiveID, ObjectiveInfo> allObjectiveInfo = new Dictionary<ObjectiveID, ObjectiveInfo>();
	
	/// <summary>
	/// Resets the load flags and seeds default slots so that GetJSONObjectives has three keys to
	/// write even before the server has answered.
	/// </summary>
	void Awake()
	{
		loadedFromSaved = false;
		isInitialized = false;
		
		objectiveA = ObjectiveID.Objective1;
		objectiveB = ObjectiveID.Objective2;
		objectiveC = ObjectiveID.Objective3;
	}
	
	/// <summary>
	/// Every call sends a new objectives request, even though the event subscriptions happen only
	/// on the first call.
	/// </summary>
	public void InitializeObjectiveModel()
	{
		if( !objectivesDelegatesSet )
		{
			PlayerModel.newAccountLoggedInDelegate += NewAccountLoggedInHandler;
			GameModel.instance.customizationModel.purchaseCustomizationResultDelegate += PurchaseCustomizationHandler;
			
			objectivesDelegatesSet = true;
		}
		
		UpdateCurrentObjectivesFromServer();
	}

	#region cache objective variables

	/// <summary>
	/// Lets PlayerModel set the count directly; a later successful objectives fetch overwrites it.
	/// </summary>
	public void SetNumCollectedObjectiveByPlayerModel( int iNumCollectedObjective )
	{
		numCollectedObjective = iNumCollectedObjective;
	}

	/// <summary>
	/// Returns the largest of the three IDs minus 3, the same formula used in
	/// GetCurrentObjectivesSuccessfulHandler. Example: 4, 7, 5 gives 7 − 3 = 4; the starting slots
	/// 1, 2, 3 give 0.
	/// </summary>
	public static int GetNumCollectedObjectiveByCurrentObjectives( int iObjective1, int iObjective2, int iObjective3 )
	{
		int iNumCollectedObjective = iObjective1;
		if( iObjective2 > iNumCollectedObjective )
		{
			iNumCollectedObjective = iObjective2;
		}
		if( iObjective3 > iNumCollectedObjective )
		{
			iNumCollectedObjective = iObjective3;
		}
		return iNumCollectedObjective-3;
	}

	/// <summary>
	/// Picks an icon name by comparing the objective's English title with fixed strings. An unknown
	/// ID or an unlisted title falls back to "Molly" and logs an error. Two titles map to the same
	/// "Joe" icon.
	/// </summary>
	public string GetObjectiveIconString( ObjectiveID iObjectiveID )
	{
		string strIconImage = "Molly";
		if( allObjectiveInfo.ContainsKey(iObjectiveID) )
		{
			string strTitle = allObjectiveInfo[iObjectiveID].GetEnglishTitle();
			if( strTitle == "Money In The Bank" )
			{
				strIconImage = "Dust";
			}
			else if( strTitle == "Killing Spree"  )
			{
				strIconImage = "Robot";
			}
			else if( strTitle == "Weapon Master"  )
			{
				strIconImage = "Joe";
			}
			else if( strTitle == "Ready Set Go!"  )
			{
				strIconImage = "Spoon";
			}
			else if( strTitle ==  "King Of The Hill"  )
			{
				strIconImage = "Joe";
			}
			else if( strTitle == "Shop Till You Drop"  )
			{
				strIconImage = "Macie";
			}
			else if( strTitle == "Let's Play Together"  )
			{
				strIconImage = "Molly";
			}
			else
			{
				Debug.LogError( "Objective Title NOT FOUND!!!:" + strTitle );
			}
		}
		else
		{
			Debug.LogError( "Objective ID " + iObjectiveID + " not found!" );
		}
		return strIconImage;
	}

	#endregion

	#region objectives

	/// <summary>
	/// Builds allObjectiveInfo from the ObjectiveInfo text asset. Every row starts in the Collected
	/// state, and CalculateObjectiveStates later changes the state of the slot IDs and of any ID
	/// above all three slots. Saved progress from the player's save file is attached per ID, and
	/// the daily progress counter on PlayerModel is restored or reset first.
	/// </summary>
	public void LoadAllObjectiveInfo( PlayerSaveFile iSaveFile )
	{
		Dictionary<string,int> dictSaveObjectiveProgress = GetObjectivesFromJSON( iSaveFile );
		
		// Daily progress is restored only when this is not the first play of the day and the save
		// holds the key; otherwise it restarts at 0.
		if( ! GameModel.instance.playerModel.firstPlayOfDay && dictSaveObjectiveProgress.ContainsKey( "dailyObjectiveProgress" ) )
		{
			GameModel.instance.playerModel.SetCurrentDailyObjectiveProgress( dictSaveObjectiveProgress[ "dailyObjectiveProgress" ] );
		}
		else
		{
			GameModel.instance.playerModel.SetCurrentDailyObjectiveProgress( 0 );
		}
		
		int iCurrentLine = 0;
		string strFilePath = "Documents/ObjectiveInfo";
		// Loads from a Resources folder by path without extension; the error is logged when the
		// asset is missing.
		TextAsset iTextAsset = (TextAsset)Resources.Load( strFilePath, typeof(TextAsset) );
		if( iTextAsset == null ){ Debug.LogError ( "Can't load ObjectiveInfo.txt" ); }
		string strReadTextAsset = iTextAsset.text;
		
		// Rows are split on '\n'. Each field is trimmed before use, so '\r' left from Windows line
		// endings does not reach the IDs or text.
		string[] lines = strReadTextAsset.Split('\n');
		// Starts at 1 so the first row, treated as a header, is never parsed.
		for( int iLineIndex = 1 ; iLineIndex < lines.Length ; ++iLineIndex )
		{
			string line = lines[iLineIndex];
			if( line.Trim() == string.Empty )
			{
				continue;
			}
			
			string[] args = GHTool.ParseRow( line );
			
			// A first field of "*" or an empty first field marks a row to skip.
			if( args[0].Trim() == "*" )
			{
				continue;
			}
			
			if( args[0].Trim() == string.Empty )
			{
				continue;
			}
			
			string strID = args[0].Trim();
			
			// GetEnum returns null for a name that is not an ObjectiveID member; that row is
			// warned about and skipped instead of aborting the load.
			object iObejctID = GHTool.GetEnum( typeof(ObjectiveID), strID );
			
			if( iObejctID == null )
			{
				Debug.LogWarning( strID + " is not found in GHConst.ObjectiveID" );
				continue;
			} 
			
			ObjectiveID iObjectiveID =  (ObjectiveID)iObejctID;

			// Language 0 takes its title and description from columns 1 and 2; the other languages
			// are read further along the row.
			string[] strTitle = new string[GHConst.LANGUAGE_COUNT];
			string[] strDescription = new string[GHConst.LANGUAGE_COUNT];
			
			strTitle[0] = args[1].Trim();
			strDescription[0] = args[2].Trim();

			// Other languages are interleaved from column 8: title at 8 + (i−1)*2, description at
			// 9 + (i−1)*2. Example: language 1 uses columns 8 and 9, language 2 columns 10 and 11,
			// so with three languages a row needs 12 columns.
			for( int i=1 ; i<GHConst.LANGUAGE_COUNT ; ++i )
			{
				strTitle[i] = args[ 8 + (i-1)*2 ].Trim();
			}
			
			for( int i=1 ; i<GHConst.LANGUAGE_COUNT ; ++i )
			{
				strDescription[i] = args[ 9 + (i-1)*2 ].Trim();
			}

			// Columns 3 to 7 must hold integers; Convert.ToInt32 throws on other text, which stops
			// the whole load.
			int iRewareTotal = Convert.ToInt32( args[3] );
			int iTotalProgress = Convert.ToInt32( args[4] );
			int iCurrentProgress = Convert.ToInt32( args[5] );
			int iSavedProgress = Convert.ToInt32( args[6] );
			int iSkipDiamond = Convert.ToInt32( args[7] );

			// Saved progress is looked up by the enum member name, the same key GetJSONObjectives
			// writes; an ID with no saved entry starts at 0.
			int iSaveProgress = 0;
			if( dictSaveObjectiveProgress.ContainsKey( iObjectiveID.ToString() ) )
			{
				iSaveProgress = dictSaveObjectiveProgress[ iObjectiveID.ToString() ];
			}

			ObjectiveState iObjectiveState = ObjectiveState.Collected;
			
			ObjectiveInfo iObjectiveInfo = new ObjectiveInfo( iObjectiveID
			                                                 , iObjectiveState
			                                                 , strTitle
			                                                 , strDescription
			                                                 , iRewareTotal
			                                                 , iTotalProgress
			                                                 , iCurrentProgress
			                                                 , iSaveProgress
			                                                 , iSkipDiamond
			                                                 , iSavedProgress	);


			// Add throws if the same ID was already added, either earlier in the table or by a
			// previous load.
			allObjectiveInfo.Add( iObjectiveInfo.objectiveID, iObjectiveInfo );
			++iCurrentLine;
		}
		
		loadedFromSaved = true;
	}
	
	/// <summary>
	/// Turns the save file's objective JSON into a name-to-int map. An empty string yields an empty
	/// map, so later lookups fall back to their defaults.
	/// </summary>
	public Dictionary<string,int> GetObjectivesFromJSON( PlayerSaveFile iSaveFile )
	{
		Dictionary<string,int> dictRet = new Dictionary<string, int>();
		if( iSaveFile.objectiveJSON == string.Empty )
		{
			return dictRet;
		}
		
		Dictionary<string,object> dictSave = new Dictionary<string, object>();
		dictSave = MiniJSON.Json.Deserialize( iSaveFile.objectiveJSON ) as Dictionary<string,object>;
		// Every key is copied, including "dailyObjectiveProgress", which LoadAllObjectiveInfo
		// reads separately from the per-objective entries.
		foreach( string strKey in dictSave.Keys )
		{
			object iValue = dictSave[ strKey ];
			int iSavedProgress = Convert.ToInt32( iValue );
			dictRet[ strKey ] = iSavedProgress;
		}
		
		return dictRet;
	}
	
	/// <summary>
	/// Serializes the current progress of the three slots, keyed by enum name, plus the daily
	/// progress counter. If nothing is loaded or objectiveA is not in the dictionary, all three
	/// slots are written as 0 and the daily key is left out. Example output:
	/// {"Objective1":0,"Objective2":0,"Objective3":0}.
	/// </summary>
	public string GetJSONObjectives()
	{
		string strRet = string.Empty;
		Dictionary<string,int> dictSave = new Dictionary<string, int>();
		
		if( allObjectiveInfo == null || allObjectiveInfo.Count < 1 || ! allObjectiveInfo.ContainsKey( objectiveA ) )
		{
			dictSave[ objectiveA.ToString() ] = 0;
			dictSave[ objectiveB.ToString() ] = 0;
			dictSave[ objectiveC.ToString() ] = 0;
		}
		else
		{
			if( allObjectiveInfo.ContainsKey( objectiveA ) )
			{
				dictSave[ objectiveA.ToString() ] = allObjectiveInfo[ objectiveA ].currentProgress;
			}
			else
			{
				dictSave[ objectiveA.ToString() ] = 0;
			}
			
			// A slot whose ID has no loaded entry, such as a TheEnd value not in the table, is
			// written as 0.
			if( allObjectiveInfo.ContainsKey( objectiveB ) )
			{
				dictSave[ objectiveB.ToString() ] = allObjectiveInfo[ objectiveB ].currentProgress;
			}
			else
			{
				dictSave[ objectiveB.ToString() ] = 0;
			}
			
			if( allObjectiveInfo.ContainsKey( objectiveC ) )
			{
				dictSave[ objectiveC.ToString() ] = allObjectiveInfo[ objectiveC ].currentProgress;
			}
			else
			{
				dictSave[ objectiveC.ToString() ] = 0;
			}
			
			// The daily counter is written only in this branch; on load its absence makes
			// LoadAllObjectiveInfo reset daily progress to 0.
			dictSave[ "dailyObjectiveProgress" ] = GameModel.instance.playerModel.currentDailyObjectiveProgress;
		}

		strRet = MiniJSON.Json.Serialize( dictSave );
		
		return strRet;
	}
	
	/// <summary>
	/// Returns null for an unknown ID. The collect and skip handlers and ReportToObjectives
	/// dereference the result directly.
	/// </summary>
	public ObjectiveInfo GetObjectiveInfo( ObjectiveID iObjectiveID )
	{
		if( allObjectiveInfo.ContainsKey(iObjectiveID) )
		{
			return allObjectiveInfo[iObjectiveID];
		}
		return null;
	}
	
	/// <summary>
	/// Adds progress regardless of the objective's state and then checks for completion. It throws
	/// for an ID that was never loaded; TryAndAddProgress is the guarded variant.
	/// </summary>
	public void AddProgress( ObjectiveID iObjectiveID, int iAmount  )
	{
		allObjectiveInfo[ iObjectiveID ].AddProgress( iAmount );
		CheckIfComplete( iObjectiveID );
	}
	
	/// <summary>
	/// Returns true when the objective is already Completed, or when progress has reached the
	/// total, in which case it is marked Completed first. Example: total 10 and current 10
	/// completes; current 9 returns false.
	/// </summary>
	public bool CheckIfComplete( ObjectiveID iObjectiveID )
	{
		ObjectiveInfo iObjectiveInfo = allObjectiveInfo[ iObjectiveID ];
		
		if( iObjectiveInfo.objectiveState == ObjectiveState.Completed )
		{
			return true;
		}
				
		if( iObjectiveInfo.currentProgress >= iObjectiveInfo.totalProgress )
		{
			iObjectiveInfo.CompleteObjective();
			return true;
		}
		
		return false;
	}
	
	/// <summary>
	/// Sets display states from the slots. Enum values compare by their numbers. An ID above all
	/// three slots is hidden. A slot ID is either clamped and completed or shown. Any other ID
	/// keeps its loaded state. Example: with slots 4, 7 and 5, IDs 8 and up are hidden, 4, 5 and 7
	/// are evaluated, and 1–3 and 6 stay Collected.
	/// </summary>
	private void CalculateObjectiveStates()
	{
		// Iterates a copy of the keys; only the ObjectiveInfo values are changed inside the loop.
		List<ObjectiveID> iIDList = new List<ObjectiveID>( allObjectiveInfo.Keys );
		
		foreach( ObjectiveID iObjectiveID in iIDList )
		{
			if( iObjectiveID > objectiveA && iObjectiveID > objectiveB && iObjectiveID > objectiveC )
			{
				allObjectiveInfo[ iObjectiveID ].NotShowObjective();
			}
			else if( iObjectiveID == objectiveA || iObjectiveID == objectiveB || iObjectiveID == objectiveC )
			{
				// Overshoot is clamped so a finished objective shows exactly its total, for
				// example 12 of 10 becomes 10 of 10.
				if( allObjectiveInfo[ iObjectiveID].currentProgress >= allObjectiveInfo[ iObjectiveID].totalProgress )
				{
					allObjectiveInfo[ iObjectiveID].SetProgress( allObjectiveInfo[ iObjectiveID].totalProgress );
					allObjectiveInfo[ iObjectiveID ].CompleteObjective();
				}
				else
				{
					allObjectiveInfo[ iObjectiveID ].ShowObjective();
				}
			}
		}
	}
	
	/// <summary>
	/// Adds progress only to objectives in the Showing state and silently ignores unknown IDs, so
	/// match reports can name every candidate objective. Unlike AddProgress, it does not call
	/// CheckIfComplete.
	/// </summary>
	public void TryAndAddProgress( ObjectiveID iObjectiveID, int iProgress  )
	{
		if( allObjectiveInfo.ContainsKey(iObjectiveID) )
		{
			if( allObjectiveInfo[iObjectiveID].objectiveState == ObjectiveState.Showing )
			{
				allObjectiveInfo[ iObjectiveID ].AddProgress( iProgress );
			}
		}
	}
	#endregion	
	
	
	#region access from outside

	/// <summary>
	/// Sends the skip request. The objective ID travels as the sender object so the asynchronous
	/// handlers can recover which objective it was.
	/// </summary>
	public void SkipObjective( ObjectiveID iObjectiveID )
	{
		WebModel.instance.SkipCurrentObjective( (int)iObjectiveID, new WebModel.ConnectionSuccessfulDelegate( SkipCurrentObjectiveSuccessfulHandler ),  new WebModel.ConnectionFailedDelegate( SkipCurrentObjectiveFailedHandler ), iObjectiveID );
	}
	
	/// <summary>
	/// On success, marks the skipped objective collected, shows the next one, moves it into the
	/// slot the skipped ID held, resyncs customization-count progress for it, bumps the count,
	/// syncs the player and notifies listeners.
	/// </summary>
	void SkipCurrentObjectiveSuccessfulHandler( Dictionary<string, object> iResult, object iSenderID )
	{
		int iInt = (int) iSenderID;
		ObjectiveID iObjectiveID =  (ObjectiveID)iInt;
		GetObjectiveInfo( iObjectiveID ).CollectObjective();
		
		// A TheEnd value means there is nothing more to show, so its info is not looked up.
		ObjectiveID iNextObjectiveID = (ObjectiveID)WebModel.GetIntFromResponseData( GHConst.field_next_objective, iResult );
		if( iNextObjectiveID != ObjectiveID.TheEnd1 && iNextObjectiveID != ObjectiveID.TheEnd2 && iNextObjectiveID != ObjectiveID.TheEnd3 )
		{
			GetObjectiveInfo( iNextObjectiveID ).ShowObjective();
		}
		
		// Only the first slot holding the skipped ID is replaced; if none holds it, the slots stay
		// as they are but the count still increases.
		if( objectiveA == iObjectiveID )
		{
			objectiveA = iNextObjectiveID;
			CheckIfAlreadyComplete( objectiveA );
		}
		else if( objectiveB == iObjectiveID )
		{
			objectiveB = iNextObjectiveID;
			CheckIfAlreadyComplete( objectiveB );
		}
		else if( objectiveC == iObjectiveID )
		{
			objectiveC = iNextObjectiveID;
			CheckIfAlreadyComplete( objectiveC );
		}
		
		newestObjective = iNextObjectiveID;
		numCollectedObjective++;
		GameModel.instance.playerModel.SyncPlayerModel();
		
		if( collectObjectiveDelegate != null )
		{
			collectObjectiveDelegate( iObjectiveID, numCollectedObjective );
		}
	}
	
	/// <summary>
	/// Notifies listeners and logs the error. A "400" error code opens the funding panel with the
	/// objective's skip cost in diamonds and the objective number as a string.
	/// </summary>
	void SkipCurrentObjectiveFailedHandler( string iErrorCode, string iErrorMessage, Dictionary<string, object> iResult, object iSenderID )
	{
		if( failedObjectiveDelegate != null )
		{
			failedObjectiveDelegate();
		}

		int iInt = (int) iSenderID;
		ObjectiveID iObjectiveID =  (ObjectiveID)iInt;
		
		Debug.LogError( "GH: SkipCurrentObjective: ( " + iErrorCode + " ) " + iErrorMessage + ". ObjectiveID: " + iObjectiveID );
		
		if( iErrorCode == "400" )
		{
			ObjectiveInfo iObjectiveInfo = GameModel.instance.objectiveModel.GetObjectiveInfo( iObjectiveID ) ;
			// The objective number is passed as text, for example "15", so the purchase flow can
			// identify which skip to retry.
			MenuHandler.CreateFundingPanel( false, iObjectiveInfo.skipDiamond, IAPConvertType.SkipObjective, ""+ (int)iInt );
		}
	}
	




	/// <summary>
	/// Same request-and-handler pattern as SkipObjective, but on the collect endpoint and without a
	/// funding panel on failure.
	/// </summary>
	public void CollectObjective( ObjectiveID iObjectiveID )
	{
		WebModel.instance.CollectCurrentObjective( (int)iObjectiveID, new WebModel.ConnectionSuccessfulDelegate( CollectCurrentObjectiveSuccessfulHandler ),  new WebModel.ConnectionFailedDelegate( CollectCurrentObjectiveFailedHandler), iObjectiveID );
	}
	
	/// <summary>
	/// Mirrors SkipCurrentObjectiveSuccessfulHandler step for step: collect, show the next
	/// objective, replace the slot, resync, count, sync and notify.
	/// </summary>
	void CollectCurrentObjectiveSuccessfulHandler( Dictionary<string, object> iResult, object iSenderID )
	{
		int iInt = (int) iSenderID;
		ObjectiveID iObjectiveID =  (ObjectiveID)iInt;
		GetObjectiveInfo( iObjectiveID ).CollectObjective();
		
		ObjectiveID iNextObjectiveID = (ObjectiveID)WebModel.GetIntFromResponseData( GHConst.field_next_objective, iResult );
		if( iNextObjectiveID != ObjectiveID.TheEnd1 && iNextObjectiveID != ObjectiveID.TheEnd2 && iNextObjectiveID != ObjectiveID.TheEnd3 )
		{
			GetObjectiveInfo( iNextObjectiveID ).ShowObjective();
		}
		
		if( objectiveA == iObjectiveID )
		{
			objectiveA = iNextObjectiveID;
			CheckIfAlreadyComplete( objectiveA );
		}
		else if( objectiveB == iObjectiveID )
		{
			objectiveB = iNextObjectiveID;
			CheckIfAlreadyComplete( objectiveB );
		}
		else if( objectiveC == iObjectiveID )
		{
			objectiveC = iNextObjectiveID;
			CheckIfAlreadyComplete( objectiveC );
		}

		newestObjective = iNextObjectiveID;
		numCollectedObjective++;
		GameModel.instance.playerModel.SyncPlayerModel();

		if( collectObjectiveDelegate != null )
		{
			collectObjectiveDelegate( iObjectiveID, numCollectedObjective );
		}
	}
	
	void CollectCurrentObjectiveFailedHandler( string iErrorCode, string iErrorMessage, Dictionary<string, object> iResult, object iSenderID )
	{
		if( failedObjectiveDelegate != null )
		{
			failedObjectiveDelegate();
		}

		int iInt = (int) iSenderID;
		ObjectiveID iObjectiveID =  (ObjectiveID)iInt;

		Debug.LogError( "GH: CollectCurrentObjective: ( " + iErrorCode + " ) " + iErrorMessage + ". ObjectiveID: " + iObjectiveID );
	}
	
	/// <summary>
	/// Called on initialization and whenever a new account logs in.
	/// </summary>
	void UpdateCurrentObjectivesFromServer()
	{
		WebModel.instance.GetCurrentObjectives( new WebModel.ConnectionSuccessfulDelegate( GetCurrentObjectivesSuccessfulHandler ),  new WebModel.ConnectionFailedDelegate( GetCurrentObjectivesFailedHandler ) );
	}
	
	/// <summary>
	/// Reads the first three entries of the current objectives list into the slots and sets the
	/// count to the highest ID minus 3. Example: [4, 7, 5] gives slots 4, 7, 5 and count 4. If the
	/// field is missing, the slots and count keep their values, but states are still recomputed and
	/// isInitialized is still set.
	/// </summary>
	void GetCurrentObjectivesSuccessfulHandler( Dictionary<string, object> iResult, object iSenderID )
	{
		gotCurrentObjectives = true;
		MenuHandler.instance.statusBar.objectiveButton.gameObject.SetActive( true );
		
		List<object> iObjectiveIDs = new List<object>();
		if( iResult.ContainsKey( GHConst.field_current_objectives ) )
		{
			iObjectiveIDs = iResult[ GHConst.field_current_objectives ] as List<object> ;
			
			// iTestValue tracks the largest of the three IDs seen so far.
			int iObjectiveIDInt = Convert.ToInt32( iObjectiveIDs[0] );
			int iTestValue = iObjectiveIDInt;
			objectiveA = (ObjectiveID)iObjectiveIDInt;
			// Each slot is synced from owned customization counts as it is set, so a
			// purchase-count objective can start already partly or fully done.
			CheckIfAlreadyComplete( objectiveA );
			
			iObjectiveIDInt = Convert.ToInt32( iObjectiveIDs[1] );
			if( iObjectiveIDInt > iTestValue )
			{
				iTestValue = iObjectiveIDInt;
			}
			objectiveB = (ObjectiveID)iObjectiveIDInt;
			CheckIfAlreadyComplete( objectiveB );
			
			iObjectiveIDInt = Convert.ToInt32( iObjectiveIDs[2] );
			if( iObjectiveIDInt > iTestValue )
			{
				iTestValue = iObjectiveIDInt;
			}
			objectiveC = (ObjectiveID)iObjectiveIDInt;
			CheckIfAlreadyComplete( objectiveC );
			
			numCollectedObjective = iTestValue-3;
		}

		// Runs after all three slots are set so that showing and hiding are based on the new
		// slots.
		CalculateObjectiveStates();
		isInitialized = true;
	}
	
	/// <summary>
	/// Hides the objective button; isInitialized and the slots are left unchanged.
	/// </summary>
	void GetCurrentObjectivesFailedHandler( string iErrorCode, string iErrorMessage, Dictionary<string, object> iResult, object iSenderID )
	{
		gotCurrentObjectives = false;
		MenuHandler.instance.statusBar.objectiveButton.gameObject.SetActive( false );
	}
	
	void NewAccountLoggedInHandler()
	{
		UpdateCurrentObjectivesFromServer();
	}
	#endregion
	
	#region data change delegates
	
	/// <summary>
	/// Counts a successful purchase once. A repeat of the last counted ID is ignored. When
	/// ignoreNext is set, the call only clears it and leaves invalidCustization unchanged. Example:
	/// 21 is counted as digit 1 and sets ignoreNext; a following 33 only clears the flag; a second
	/// 33 is then counted as digit 3.
	/// </summary>
	private void PurchaseCustomizationHandler( int iCustomizationID, bool iIsSuccessful )
	{
		if( iIsSuccessful && iCustomizationID != invalidCustization )
		{
			if( ignoreNext == true )
			{
				ignoreNext = false;
			}
			else
			{
				invalidCustization = iCustomizationID;
				
				// The last decimal digit picks the category in CheckCustomizationBasedObjective;
				// digits other than 1–5 only add to Objective7.
				int iResultID = iCustomizationID%10;
				if( iResultID == 1 )
				{
					ignoreNext = true;
				}
				
				CheckCustomizationBasedObjective( iResultID );
			}
		}
	}
	
	/// <summary>
	/// Applies one finished match to all objective groups in a fixed order: daily progress,
	/// position, games played, friendly match, coins, then kills. Afterwards it queues a completion
	/// announcement. Coins and kills are applied only when positive.
	/// </summary>
	public void ReportToObjectives( int iPosition, int iBaseCoins, int iCoins, int iKills, string iWeapons, bool iFriendly )
	{
		GameModel.instance.playerModel.AddToCurrentDailyObjective( iPosition );
		
		CheckPostionBasedObjectives( iPosition );
		CheckGamesBasedObjectives();
		if( iFriendly )
		{
			CheckFriendlyBasedObjective();
		}
		if( iCoins > 0)
		{
			CheckCoinBasedObjectives( iBaseCoins, iCoins );
		}
		
		if( iKills > 0 )
		{			
			List<WeaponID> iWeaponList = new List<WeaponID>();
			// Parses a comma-terminated list of weapon numbers, for example "3,5," gives [3, 5].
			// Every entry, including the last, must end with a comma, or IndexOf returns −1 and
			// Substring throws.
			while( iWeapons != string.Empty )
			{
				int iWeaponIndex = Convert.ToInt32( iWeapons.Substring( 0, iWeapons.IndexOf(',') ) );
				iWeaponList.Add( (WeaponID)iWeaponIndex );
				iWeapons = iWeapons.Substring( iWeapons.IndexOf(',')+1 );
			}
			
			CheckKillBasedObjectives( iKills, iWeaponList );
		}
		// At most one announcement is queued, for the first of A, B or C that is Completed. TheEnd
		// slots are excluded because their info is dereferenced.
		if (objectiveA != ObjectiveID.TheEnd1 && objectiveA != ObjectiveID.TheEnd2 && objectiveA != ObjectiveID.TheEnd3
		    && GetObjectiveInfo( objectiveA ).objectiveState == ObjectiveState.Completed)
		{				
			MenuHandler.instance.statusBar.QueueAnAnniuncement( AnnouncementID.CompletedObjective );
		}
		else if( objectiveB != ObjectiveID.TheEnd1 && objectiveB != ObjectiveID.TheEnd2 && objectiveB != ObjectiveID.TheEnd3
		         && GetObjectiveInfo( objectiveB ).objectiveState == ObjectiveState.Completed )
		{
			MenuHandler.instance.statusBar.QueueAnAnniuncement( AnnouncementID.CompletedObjective );
		}
		else if( objectiveC != ObjectiveID.TheEnd1 && objectiveC != ObjectiveID.TheEnd2 && objectiveC != ObjectiveID.TheEnd3
		         && GetObjectiveInfo( objectiveC ).objectiveState == ObjectiveState.Completed )
		{
			MenuHandler.instance.statusBar.QueueAnAnniuncement( AnnouncementID.CompletedObjective );
		}
		
	}
	
	/// <summary>
	/// Sets the progress of each purchase-count objective from how many customizations of the
	/// matching type are owned, with negative counts treated as 0. Other IDs are left untouched.
	/// </summary>
	private void CheckIfAlreadyComplete( ObjectiveID iObjective )
	{
		int iCount = GameModel.instance.customizationModel.GetAllCustomizationCounts( CustomizationType.HeadAccessory );
		if( iCount < 0 )
		{
			iCount = 0;
		}
		int iFaceCount = GameModel.instance.customizationModel.GetAllCustomizationCounts( CustomizationType.FaceAccessory );
		if( iFaceCount < 0 )
		{
			iFaceCount = 0;
		}
		int iClothesCount = GameModel.instance.customizationModel.GetAllCustomizationCounts( CustomizationType.Clothes );
		if( iClothesCount < 0 )
		{
			iClothesCount = 0;
		}
		int iTrailCount = GameModel.instance.customizationModel.GetAllCustomizationCounts( CustomizationType.Trail );
		if( iTrailCount < 0 )
		{
			iTrailCount = 0;
		}
		int iBaseCount = GameModel.instance.customizationModel.GetAllCustomizationCounts( CustomizationType.BaseCharacter );
		if( iBaseCount < 0 )
		{
			iBaseCount = 0;
		}
		int iFriendCount = LeagueAndFriendsModel.instance.GetTotalFriendCount();
		if( iFriendCount < 0 )
		{
			iFriendCount = 0;
		}
		
		// Each of these IDs is read with the indexer, so it must have been loaded from the table.
		switch( iObjective )
		{
		case ObjectiveID.Objective29:
			allObjectiveInfo[ ObjectiveID.Objective29 ].SetProgress( iCount );
			break;
		case ObjectiveID.Objective73:
			allObjectiveInfo[ ObjectiveID.Objective73 ].SetProgress( iCount );
			break;
		case ObjectiveID.Objective128:
			allObjectiveInfo[ ObjectiveID.Objective128 ].SetProgress( iCount );
			break;
		case ObjectiveID.Objective40:
			allObjectiveInfo[ ObjectiveID.Objective40 ].SetProgress( iFaceCount );
			break;
		case ObjectiveID.Objective84:
			allObjectiveInfo[ ObjectiveID.Objective84 ].SetProgress( iFaceCount );
			break;
		case ObjectiveID.Objective139:
			allObjectiveInfo[ ObjectiveID.Objective139 ].SetProgress( iFaceCount );
			break;
		case ObjectiveID.Objective51:
			allObjectiveInfo[ ObjectiveID.Objective51 ].SetProgress( iClothesCount );
			break;
		case ObjectiveID.Objective95:
			allObjectiveInfo[ ObjectiveID.Objective95 ].SetProgress( iClothesCount );
			break;
		case ObjectiveID.Objective150:
			allObjectiveInfo[ ObjectiveID.Objective150 ].SetProgress( iClothesCount );
			break;
		case ObjectiveID.Objective62:
			allObjectiveInfo[ ObjectiveID.Objective62 ].SetProgress( iTrailCount );
			break;
		case ObjectiveID.Objective106:
			allObjectiveInfo[ ObjectiveID.Objective106 ].SetProgress( iTrailCount );
			break;
		case ObjectiveID.Objective161:
			allObjectiveInfo[ ObjectiveID.Objective161 ].SetProgress( iTrailCount );
			break;
		case ObjectiveID.Objective18:
			allObjectiveInfo[ ObjectiveID.Objective18 ].SetProgress( iBaseCount );
			break;
		case ObjectiveID.Objective117:
			allObjectiveInfo[ ObjectiveID.Objective117 ].SetProgress( iBaseCount );
			break;
		}
	}
	
	/// <summary>
	/// Streak objectives are updated first. Position 1 satisfies both tests below, so a first place
	/// adds to the win group and the top-two group; position 2 adds only to the top-two group.
	/// </summary>
	private void CheckPostionBasedObjectives( int iPosition )
	{
		CheckWinSteakObjective( ObjectiveID.Objective15, iPosition );
		CheckWinSteakObjective( ObjectiveID.Objective37, iPosition );
		CheckWinSteakObjective( ObjectiveID.Objective53, iPosition );
		CheckWinSteakObjective( ObjectiveID.Objective75, iPosition );
		CheckWinSteakObjective( ObjectiveID.Objective97, iPosition );
		CheckWinSteakObjective( ObjectiveID.Objective119, iPosition );
		CheckWinSteakObjective( ObjectiveID.Objective136, iPosition );
		CheckWinSteakObjective( ObjectiveID.Objective158, iPosition );
		
		if( iPosition == 1 )
		{
			TryAndAddProgress( ObjectiveID.Objective9, 1 );
			TryAndAddProgress( ObjectiveID.Objective26, 1 );
			TryAndAddProgress( ObjectiveID.Objective42, 1 );
			TryAndAddProgress( ObjectiveID.Objective64, 1 );
			TryAndAddProgress( ObjectiveID.Objective92, 1 );
			TryAndAddProgress( ObjectiveID.Objective108, 1 );
			TryAndAddProgress( ObjectiveID.Objective125, 1 );
			TryAndAddProgress( ObjectiveID.Objective147, 1 );
		}
		
		if( iPosition < 3 )
		{
			TryAndAddProgress( ObjectiveID.Objective4, 1 );
			TryAndAddProgress( ObjectiveID.Objective20, 1 );
			TryAndAddProgress( ObjectiveID.Objective31, 1 );
			TryAndAddProgress( ObjectiveID.Objective48, 1 );
			TryAndAddProgress( ObjectiveID.Objective59, 1 );
			TryAndAddProgress( ObjectiveID.Objective70, 1 );
			TryAndAddProgress( ObjectiveID.Objective81, 1 );
			TryAndAddProgress( ObjectiveID.Objective86, 1 );
			TryAndAddProgress( ObjectiveID.Objective103, 1 );
			TryAndAddProgress( ObjectiveID.Objective114, 1 );
			TryAndAddProgress( ObjectiveID.Objective130, 1 );
			TryAndAddProgress( ObjectiveID.Objective141, 1 );
			TryAndAddProgress( ObjectiveID.Objective152, 1 );
			TryAndAddProgress( ObjectiveID.Objective163, 1 );
		}
		
	}
	
	/// <summary>
	/// For a Showing streak objective, a position below 3 extends the streak by one and anything
	/// else resets it. Example: progress 2 and position 2 gives 3; position 4 gives 0.
	/// </summary>
	private void CheckWinSteakObjective( ObjectiveID iObjective   , int iPosition )
	{
		if( allObjectiveInfo[ iObjective ].objectiveState == ObjectiveState.Showing )
		{
			if( iPosition < 3 )
			{
				winSteak = allObjectiveInfo[ iObjective ].currentProgress;
				winSteak++;
			}
			else
			{
				winSteak = 0;
			}
			allObjectiveInfo[ iObjective ].SetProgress( winSteak );
		}
	}
	
	/// <summary>
	/// Zeros the eight streak objectives that are Showing; all eight must be loaded, because each
	/// is read with the indexer.
	/// </summary>
	public void ResetWinStreakObjective()
	{
		if( allObjectiveInfo[ ObjectiveID.Objective15 ].objectiveState == ObjectiveState.Showing )
		{
			allObjectiveInfo[ ObjectiveID.Objective15 ].SetProgress( 0 );
		}
		if( allObjectiveInfo[ ObjectiveID.Objective37 ].objectiveState == ObjectiveState.Showing )
		{
			allObjectiveInfo[ ObjectiveID.Objective37 ].SetProgress( 0 );
		}
		if( allObjectiveInfo[ ObjectiveID.Objective53 ].objectiveState == ObjectiveState.Showing )
		{
			allObjectiveInfo[ ObjectiveID.Objective53 ].SetProgress( 0 );
		}
		if( allObjectiveInfo[ ObjectiveID.Objective75 ].objectiveState == ObjectiveState.Showing )
		{
			allObjectiveInfo[ ObjectiveID.Objective75 ].SetProgress( 0 );
		}
		if( allObjectiveInfo[ ObjectiveID.Objective97 ].objectiveState == ObjectiveState.Showing )
		{
			allObjectiveInfo[ ObjectiveID.Objective97 ].SetProgress( 0 );
		}
		if( allObjectiveInfo[ ObjectiveID.Objective119 ].objectiveState == ObjectiveState.Showing )
		{
			allObjectiveInfo[ ObjectiveID.Objective119 ].SetProgress( 0 );
		}
		if( allObjectiveInfo[ ObjectiveID.Objective136 ].objectiveState == ObjectiveState.Showing )
		{
			allObjectiveInfo[ ObjectiveID.Objective136 ].SetProgress( 0 );
		}
		if( allObjectiveInfo[ ObjectiveID.Objective158 ].objectiveState == ObjectiveState.Showing )
		{
			allObjectiveInfo[ ObjectiveID.Objective158 ].SetProgress( 0 );
		}
	}
	
	/// <summary>
	/// Adds one game to every games-played objective that is Showing, once per reported match.
	/// </summary>
	private void CheckGamesBasedObjectives()
	{
		TryAndAddProgress( ObjectiveID.Objective3, 1 );
		TryAndAddProgress( ObjectiveID.Objective14, 1 );
		TryAndAddProgress( ObjectiveID.Objective25, 1 );
		TryAndAddProgress( ObjectiveID.Objective36, 1 );
		TryAndAddProgress( ObjectiveID.Objective47, 1 );
		TryAndAddProgress( ObjectiveID.Objective58, 1 );
		TryAndAddProgress( ObjectiveID.Objective69, 1 );
		TryAndAddProgress( ObjectiveID.Objective80, 1 );
		TryAndAddProgress( ObjectiveID.Objective91, 1 );
		TryAndAddProgress( ObjectiveID.Objective102, 1 );
		TryAndAddProgress( ObjectiveID.Objective113, 1 );
		TryAndAddProgress( ObjectiveID.Objective124, 1 );
		TryAndAddProgress( ObjectiveID.Objective135, 1 );
		TryAndAddProgress( ObjectiveID.Objective146, 1 );
		TryAndAddProgress( ObjectiveID.Objective157, 1 );
		TryAndAddProgress( ObjectiveID.Objective168, 1 );
		TryAndAddProgress( ObjectiveID.Objective175, 1 );
		TryAndAddProgress( ObjectiveID.Objective182, 1 );
		TryAndAddProgress( ObjectiveID.Objective189, 1 );
	}
	
	/// <summary>
	/// Public, so friend-adding code outside this class can count a new friend.
	/// </summary>
	public void CheckNewFriendObjectives()
	{
		TryAndAddProgress( ObjectiveID.Objective6, 1 );
	}
	
	/// <summary>
	/// Runs only for matches that ReportToObjectives is told are friendly.
	/// </summary>
	private void CheckFriendlyBasedObjective()
	{		
		TryAndAddProgress( ObjectiveID.Objective11, 1 );
		TryAndAddProgress( ObjectiveID.Objective28, 1 );
		TryAndAddProgress( ObjectiveID.Objective44, 1 );
		TryAndAddProgress( ObjectiveID.Objective61, 1 );
		TryAndAddProgress( ObjectiveID.Objective77, 1 );
		TryAndAddProgress( ObjectiveID.Objective94, 1 );
		TryAndAddProgress( ObjectiveID.Objective110, 1 );
		TryAndAddProgress( ObjectiveID.Objective127, 1 );
		TryAndAddProgress( ObjectiveID.Objective143, 1 );
		TryAndAddProgress( ObjectiveID.Objective160, 1 );
		TryAndAddProgress( ObjectiveID.Objective172, 1 );
		TryAndAddProgress( ObjectiveID.Objective179, 1 );
		TryAndAddProgress( ObjectiveID.Objective186, 1 );
		TryAndAddProgress( ObjectiveID.Objective193, 1 );
	}
	
	/// <summary>
	/// A base coin amount of 20 or more adds 1 to the first group, and the added coin amount always
	/// goes to the second. Example: base 25 and added 40 gives +1 to the first group and +40 to the
	/// second, for Showing objectives only.
	/// </summary>
	private void CheckCoinBasedObjectives( int iBaseCoin, int iAddedCoin )
	{
		if( iBaseCoin >= 20 )
		{
			TryAndAddProgress( ObjectiveID.Objective12, 1 );
			TryAndAddProgress( ObjectiveID.Objective34, 1 );
			TryAndAddProgress( ObjectiveID.Objective56, 1 );
			TryAndAddProgress( ObjectiveID.Objective72, 1 );
			TryAndAddProgress( ObjectiveID.Objective100, 1 );
			TryAndAddProgress( ObjectiveID.Objective132, 1 );
			TryAndAddProgress( ObjectiveID.Objective144, 1 );
			TryAndAddProgress( ObjectiveID.Objective166, 1 );
			TryAndAddProgress( ObjectiveID.Objective171, 1 );
			TryAndAddProgress( ObjectiveID.Objective178, 1 );
			TryAndAddProgress( ObjectiveID.Objective185, 1 );
			TryAndAddProgress( ObjectiveID.Objective192, 1 );	
		}
		
		TryAndAddProgress( ObjectiveID.Objective1, iAddedCoin );
		TryAndAddProgress( ObjectiveID.Objective17, iAddedCoin );
		TryAndAddProgress( ObjectiveID.Objective23, iAddedCoin );
		TryAndAddProgress( ObjectiveID.Objective45, iAddedCoin );
		TryAndAddProgress( ObjectiveID.Objective67, iAddedCoin );
		TryAndAddProgress( ObjectiveID.Objective78, iAddedCoin );
		TryAndAddProgress( ObjectiveID.Objective89, iAddedCoin );
		TryAndAddProgress( ObjectiveID.Objective111, iAddedCoin );
		TryAndAddProgress( ObjectiveID.Objective122, iAddedCoin );
		TryAndAddProgress( ObjectiveID.Objective133, iAddedCoin );
		TryAndAddProgress( ObjectiveID.Objective155, iAddedCoin );
		TryAndAddProgress( ObjectiveID.Objective165, iAddedCoin );
		TryAndAddProgress( ObjectiveID.Objective173, iAddedCoin );
		TryAndAddProgress( ObjectiveID.Objective180, iAddedCoin );
		TryAndAddProgress( ObjectiveID.Objective187, iAddedCoin );
	}
	
	/// <summary>
	/// The kill count goes to every kill objective. Then each weapon entry adds 1 to that weapon's
	/// objectives, so a weapon listed twice counts twice, and a weapon not in the switch adds
	/// nothing.
	/// </summary>
	private void CheckKillBasedObjectives( int iKills, List<WeaponID> iWeapons )
	{
		TryAndAddProgress( ObjectiveID.Objective2, iKills ); 
		TryAndAddProgress( ObjectiveID.Objective8, iKills );
		TryAndAddProgress( ObjectiveID.Objective13, iKills );
		TryAndAddProgress( ObjectiveID.Objective19, iKills );
		TryAndAddProgress( ObjectiveID.Objective24, iKills );
		TryAndAddProgress( ObjectiveID.Objective30, iKills );
		TryAndAddProgress( ObjectiveID.Objective35, iKills );
		TryAndAddProgress( ObjectiveID.Objective41, iKills );
		TryAndAddProgress( ObjectiveID.Objective46, iKills );
		TryAndAddProgress( ObjectiveID.Objective52, iKills );
		TryAndAddProgress( ObjectiveID.Objective57, iKills );
		TryAndAddProgress( ObjectiveID.Objective63, iKills );
		TryAndAddProgress( ObjectiveID.Objective68, iKills );
		TryAndAddProgress( ObjectiveID.Objective74, iKills );
		TryAndAddProgress( ObjectiveID.Objective79, iKills );
		TryAndAddProgress( ObjectiveID.Objective85, iKills );
		TryAndAddProgress( ObjectiveID.Objective90, iKills );
		TryAndAddProgress( ObjectiveID.Objective96, iKills );
		TryAndAddProgress( ObjectiveID.Objective101, iKills );
		TryAndAddProgress( ObjectiveID.Objective107, iKills );
		TryAndAddProgress( ObjectiveID.Objective112, iKills );
		TryAndAddProgress( ObjectiveID.Objective118, iKills );
		TryAndAddProgress( ObjectiveID.Objective123, iKills );
		TryAndAddProgress( ObjectiveID.Objective129, iKills );
		TryAndAddProgress( ObjectiveID.Objective134, iKills );
		TryAndAddProgress( ObjectiveID.Objective140, iKills );
		TryAndAddProgress( ObjectiveID.Objective145, iKills );
		TryAndAddProgress( ObjectiveID.Objective151, iKills );
		TryAndAddProgress( ObjectiveID.Objective156, iKills );
		TryAndAddProgress( ObjectiveID.Objective162, iKills );
		TryAndAddProgress( ObjectiveID.Objective169, iKills );
		TryAndAddProgress( ObjectiveID.Objective176, iKills );
		TryAndAddProgress( ObjectiveID.Objective183, iKills );
		TryAndAddProgress( ObjectiveID.Objective190, iKills );
		
		foreach( WeaponID iWeaponID in iWeapons )
		{
			switch( iWeaponID )
			{
			case WeaponID.BGE:
				TryAndAddProgress( ObjectiveID.Objective104, 1 );
				TryAndAddProgress( ObjectiveID.Objective148, 1 );
				TryAndAddProgress( ObjectiveID.Objective159, 1 );
				break;
			case WeaponID.Boomerang:
				TryAndAddProgress( ObjectiveID.Objective50, 1 );
				TryAndAddProgress( ObjectiveID.Objective98, 1 );
				TryAndAddProgress( ObjectiveID.Objective142, 1 );
				break;
			case WeaponID.Chainsaw:
				TryAndAddProgress( ObjectiveID.Objective39, 1 );
				TryAndAddProgress( ObjectiveID.Objective116, 1 );
				TryAndAddProgress( ObjectiveID.Objective154, 1 );
				TryAndAddProgress( ObjectiveID.Objective27, 1 );
				TryAndAddProgress( ObjectiveID.Objective60, 1 );
				TryAndAddProgress( ObjectiveID.Objective87, 1 );
				break;
			case WeaponID.HomingMissile:
				TryAndAddProgress( ObjectiveID.Objective55, 1 );
				TryAndAddProgress( ObjectiveID.Objective83, 1 );
				TryAndAddProgress( ObjectiveID.Objective138, 1 );
				TryAndAddProgress( ObjectiveID.Objective5, 1 );
				TryAndAddProgress( ObjectiveID.Objective38, 1 );
				TryAndAddProgress( ObjectiveID.Objective65, 1 );
				TryAndAddProgress( ObjectiveID.Objective109, 1 );
				break;
			case WeaponID.LandMine:
				TryAndAddProgress( ObjectiveID.Objective105, 1 );
				TryAndAddProgress( ObjectiveID.Objective21, 1 );
				TryAndAddProgress( ObjectiveID.Objective54, 1 );
				TryAndAddProgress( ObjectiveID.Objective82, 1 );
				break;
			case WeaponID.MeteorShower:
				TryAndAddProgress( ObjectiveID.Objective66, 1 );
				TryAndAddProgress( ObjectiveID.Objective121, 1 );
				TryAndAddProgress( ObjectiveID.Objective32, 1 );
				TryAndAddProgress( ObjectiveID.Objective93, 1 );
				break;
			case WeaponID.MountAttack:
				TryAndAddProgress( ObjectiveID.Objective22, 1 );
				TryAndAddProgress( ObjectiveID.Objective88, 1 );
				TryAndAddProgress( ObjectiveID.Objective149, 1 );
				TryAndAddProgress( ObjectiveID.Objective10, 1 );
				TryAndAddProgress( ObjectiveID.Objective43, 1 );
				TryAndAddProgress( ObjectiveID.Objective71, 1 );
				TryAndAddProgress( ObjectiveID.Objective115, 1 );
				TryAndAddProgress( ObjectiveID.Objective137, 1 );
				TryAndAddProgress( ObjectiveID.Objective170, 1 );
				TryAndAddProgress( ObjectiveID.Objective177, 1 );
				TryAndAddProgress( ObjectiveID.Objective184, 1 );
				TryAndAddProgress( ObjectiveID.Objective191, 1 );
				break;
			case WeaponID.RoboDash:
				TryAndAddProgress( ObjectiveID.Objective131, 1 );
				TryAndAddProgress( ObjectiveID.Objective164, 1 );
				break;
			case WeaponID.ThrowingAxe:
				TryAndAddProgress( ObjectiveID.Objective33, 1 );
				TryAndAddProgress( ObjectiveID.Objective99, 1 );
				TryAndAddProgress( ObjectiveID.Objective16, 1 );
				TryAndAddProgress( ObjectiveID.Objective49, 1 );
				TryAndAddProgress( ObjectiveID.Objective76, 1 );
				TryAndAddProgress( ObjectiveID.Objective120, 1 );
				break;
			case WeaponID.VioletMagic:
				TryAndAddProgress( ObjectiveID.Objective174, 1 );
				TryAndAddProgress( ObjectiveID.Objective188, 1 );
				TryAndAddProgress( ObjectiveID.Objective126, 1 );
				break;
			case WeaponID.Bats:
				TryAndAddProgress( ObjectiveID.Objective167, 1 );
				TryAndAddProgress( ObjectiveID.Objective181, 1 );
				TryAndAddProgress( ObjectiveID.Objective153, 1 );
				break;
			}
		}
	}
	
	/// <summary>
	/// Every counted purchase adds 1 to Objective7. The digit from PurchaseCustomizationHandler
	/// then picks the objectives for that customization type.
	/// </summary>
	private void CheckCustomizationBasedObjective( int iCustomizationID )
	{
		TryAndAddProgress( ObjectiveID.Objective7, 1 );
		
		switch( iCustomizationID )
		{
		case 1:
			TryAndAddProgress( ObjectiveID.Objective18, 1 );
			TryAndAddProgress( ObjectiveID.Objective117, 1 );
			break;
		case 2:
			TryAndAddProgress( ObjectiveID.Objective51, 1 );
			TryAndAddProgress( ObjectiveID.Objective95, 1 );
			TryAndAddProgress( ObjectiveID.Objective150, 1 );
			break;
		case 3:
			TryAndAddProgress( ObjectiveID.Objective29, 1 );
			TryAndAddProgress( ObjectiveID.Objective73, 1 );
			TryAndAddProgress( ObjectiveID.Objective128, 1 );
			break;
		case 4:
			TryAndAddProgress( ObjectiveID.Objective40, 1 );
			TryAndAddProgress( ObjectiveID.Objective84, 1 );
			TryAndAddProgress( ObjectiveID.Objective139, 1 );
			break;
		case 5:
			TryAndAddProgress( ObjectiveID.Objective62, 1 );
			TryAndAddProgress( ObjectiveID.Objective106, 1 );
			TryAndAddProgress( ObjectiveID.Objective161, 1 );
			break;
		}
	}
	
	
	#endregion
	
	#region test
	
	/// <summary>
	/// Has an empty body, so calling it has no effect.
	/// </summary>
	public void PrintAllObjectives()
	{
	}
	#endregion
}
