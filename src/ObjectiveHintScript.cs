/*
 * Shows a temporary hint bar about the player's objectives. ShowObjectiveHint decides the content:
 * the daily objective when one is set and the regular slots are not all done, otherwise one open
 * regular objective or, when every slot is done with at least one Completed, a prompt to go
 * collect rewards. GetRndObjectiveInfo scans slots A, B and C and caches the chosen objective's
 * description, progress and rewards in private fields, and UpdateEverything lays those out. Each
 * shown hint slides in, holds for 5 s, slides out and is deactivated a second later.
 * ShowACompletedObjective shows the first completed slot the same way, without the slide-in.
 */
using UnityEngine;
using System.Collections;

public class ObjectiveHintScript : MonoBehaviour
{
	public tk2dSlicedSprite background;
	public tk2dSlicedSprite backgroundTab;
	public Color baseColor;
	public Color dailyColor;
	public SpriteText objectiveBGText;
	
	public SpriteText description;
	public Color baseDescriptionColor;
	public Color dailyDescriptionColor;
	public SpriteText secondText;

	public GameObject objectiveIconGO;
	
	public GameObject progressGO;
	public SpriteText currentProgress;
	public SpriteText totalProgress;
	
	public GameObject coinGO;
	public SpriteText coinReward;
	public GameObject diamondGO;
	public SpriteText diamondReward;
	public GameObject xpGO;
	public SpriteText xpReward;
	public GameObject eggGO;
	public SpriteText eggReward;
	
	public tk2dSprite objectiveIcon;
	/// <summary>
	/// Written only by GetRndObjectiveInfo and read by UpdateEverything to choose the icon sprite.
	/// </summary>
	private ObjectiveID currentDisplayedObjective;
	
	/// <summary>
	/// Cache read by the regular branch of UpdateEverything. GetRndObjectiveInfo or
	/// ShowACompletedObjective fill it, and it keeps its earlier values when neither chooses an
	/// objective.
	/// </summary>
	private string descriptionInfo = string.Empty;
	private int currentProgessInfo;
	private int totalProgessInfo;
	private int coinInfo;
	private int diamondInfo;
	private int xpInfo;
	
	/// <summary>
	/// Right-hand anchor: each visible reward group is placed at p1 moved left by its label width.
	/// </summary>
	public Transform p1;
	
	ObjectiveModel objectiveModel;
	
	void Awake()
	{
		
	}
	
	void Start()
	{
		PlayerModel.languageChangedDelegate += UpdateLanguage;
		objectiveModel = GameModel.instance.objectiveModel;
		
		// Starts hidden so that only the Show methods make it visible. The language subscription
		// above stays in place while the object is inactive.
		gameObject.SetActive(false);
	}
	
	void OnDestroy()
	{
		PlayerModel.languageChangedDelegate -= UpdateLanguage;
	}
	
	/// <summary>
	/// GetRndObjectiveInfo runs first on every call, so the cache is fresh even on the daily path,
	/// which can fall back to it. A daily of 0 means none is set. For example, daily 4 with case 1
	/// shows the daily; daily 4 with case 2, or daily 0, goes to the regular branch, which needs
	/// gotCurrentObjectives and shows nothing for case 0.
	/// </summary>
	public void ShowObjectiveHint()
	{
		int getDaily = GameModel.instance.playerModel.currentDailyObjective;
		int getRndCase = GetRndObjectiveInfo();
		
		// Daily
		if(getDaily != 0 && getRndCase != 2)
		{
			secondText.gameObject.SetActive(false);
			objectiveIconGO.SetActive(false);
			
			gameObject.SetActive(true);
			// If the daily progress has already reached its total, UpdateEverything draws the
			// cached regular objective instead.
			UpdateEverything(true, false);
			
			StartCoroutine(DelayShow());
			StartCoroutine(DelayHide(5.0f));
		}
		else if(objectiveModel.gotCurrentObjectives)
		{
			// Not Completed Obj
			if(getRndCase == 1)
			{
				secondText.gameObject.SetActive(false);
				objectiveIconGO.SetActive(false);
				
				gameObject.SetActive(true);
				UpdateEverything(false, false);
				
				StartCoroutine(DelayShow());
				StartCoroutine(DelayHide(5.0f));
			}
			// Completed Obj
			else if(getRndCase == 2)
			{
				gameObject.SetActive(true);
				
				ShowCompletedCase();
				
				StartCoroutine(DelayShow());
				StartCoroutine(DelayHide(5.0f));
			}
		}
		
	}
	
	/// <summary>
	/// Builds a two-part sentence with the objective icon between the parts. The icon goes 0.5
	/// right of the end of the first text and 0.1 higher, and the second text 0.5 further right on
	/// the original baseline; every progress and reward group is hidden.
	/// </summary>
	void ShowCompletedCase()
	{
		secondText.gameObject.SetActive(true);
		
		objectiveIconGO.SetActive(true);
		
		description.Text = "Go to the ";
		description.SetColor(baseDescriptionColor);
		Vector3 secondPos = description.transform.position;
		secondPos.x  = secondPos.x + description.TotalWidth;
		secondPos.x = secondPos.x + 0.5f;
		secondPos.y = secondPos.y + 0.1f;
		
		objectiveIconGO.transform.position = secondPos;
		
		secondPos.x = secondPos.x + 0.5f;
		secondPos.y = secondPos.y - 0.1f;
		
		secondText.Text = " icon to collect your Rewards!";
		secondText.transform.position = secondPos;
		
		progressGO.SetActive(false);
		coinGO.SetActive(false);
		diamondGO.SetActive(false);
		xpGO.SetActive(false);
		eggGO.SetActive(false);
	}
	
	void HideObjectiveHint()
	{
		gameObject.SetActive(false);
		this.description.text = string.Empty;
	}
	
	/// <summary>
	/// Returns 0, 1 or 2. A slot holding TheEnd1, TheEnd2 or TheEnd3 counts toward completedNumber
	/// without setting gotCompleted. The first open slot in A, B, C order gives case 1, and its
	/// count can then never reach 3. For example, A Completed, B TheEnd2 and C TheEnd1 give 2,
	/// while all three TheEnd values give 0.
	/// </summary>
	int GetRndObjectiveInfo()
	{
		int completedNumber = 0;
		bool gotCompleted = false;
		ObjectiveInfo choosenDisplayInfo = null;
		int choosenCase = 0;
		
		if(objectiveModel.objectiveA != ObjectiveID.TheEnd1 && objectiveModel.objectiveA != ObjectiveID.TheEnd2 && objectiveModel.objectiveA != ObjectiveID.TheEnd3)
		{
			if(objectiveModel.GetObjectiveInfo(objectiveModel.objectiveA).objectiveState == ObjectiveState.Completed)
			{
				completedNumber++;
				gotCompleted = true;
			}
			else
			{
				choosenDisplayInfo = objectiveModel.GetObjectiveInfo(objectiveModel.objectiveA);
				choosenCase = 1;
			}
		}
		else
		{
			completedNumber++;
		}
		
		if(objectiveModel.objectiveB != ObjectiveID.TheEnd1 && objectiveModel.objectiveB != ObjectiveID.TheEnd2 && objectiveModel.objectiveB != ObjectiveID.TheEnd3)
		{
			if(objectiveModel.GetObjectiveInfo(objectiveModel.objectiveB).objectiveState == ObjectiveState.Completed)
			{
				completedNumber++;
				gotCompleted = true;
			}
			else if(choosenCase != 1)
			{
				choosenDisplayInfo = objectiveModel.GetObjectiveInfo(objectiveModel.objectiveB);
				choosenCase = 1;
			}
		}
		else
		{
			completedNumber++;
		}
		
		if(objectiveModel.objectiveC != ObjectiveID.TheEnd1 && objectiveModel.objectiveC != ObjectiveID.TheEnd2 && objectiveModel.objectiveC != ObjectiveID.TheEnd3)
		{
			if(objectiveModel.GetObjectiveInfo(objectiveModel.objectiveC).objectiveState == ObjectiveState.Completed)
			{
				completedNumber++;
				gotCompleted = true;
			}
			else if(choosenCase != 1)
			{
				choosenDisplayInfo = objectiveModel.GetObjectiveInfo(objectiveModel.objectiveC);
				choosenCase = 1;
			}
		}
		else
		{
			completedNumber++;
		}
		
		if(completedNumber == 3 && gotCompleted)
		{
			choosenCase = 2;
		}
		
		// Only an open slot is cached; for case 2 the fields keep their earlier values.
		if(choosenDisplayInfo != null)
		{
			currentDisplayedObjective = choosenDisplayInfo.objectiveID;
			
			descriptionInfo = choosenDisplayInfo.GetDescription();
			currentProgessInfo = choosenDisplayInfo.currentProgress;
			totalProgessInfo = choosenDisplayInfo.totalProgress;
			coinInfo = choosenDisplayInfo.rewardCoin;
			diamondInfo = choosenDisplayInfo.rewardDiamond;
			xpInfo = choosenDisplayInfo.rewardXP;
		}
		
		return choosenCase;
	}
	
	/// <summary>
	/// The daily record is looked up at currentDailyObjective even for regular calls, so that index
	/// must be valid in allDailyObjectives. When daily progress is below its total, the daily view
	/// is drawn. Otherwise daily is cleared and the regular view is drawn from the cached fields,
	/// with progress hidden when completed is true.
	/// </summary>
	void UpdateEverything(bool daily, bool completed)
	{
		DailyObjectiveInfo dailyObjInfo = GameModel.instance.playerModel.allDailyObjectives[GameModel.instance.playerModel.currentDailyObjective];
		int progressNow = GameModel.instance.playerModel.currentDailyObjectiveProgress;
		
		int progressTotal = dailyObjInfo.totalProgress;
		
		if(daily)
		{
			// For example, progress 5 of 5 switches to the regular view.
			if(progressNow >= progressTotal)
			{
				daily = false;
			}
			else
			{
				background.color = dailyColor;
				backgroundTab.color = Color.black;
				
				description.Text = dailyObjInfo.GetDescription();
				description.SetColor(dailyDescriptionColor);
				
				progressGO.SetActive(true);
				currentProgress.Text = " ( "+progressNow;
				totalProgress.Text = progressTotal+" ) ";
				coinGO.SetActive(false);
				diamondGO.SetActive(false);
				xpGO.SetActive(false);
				eggGO.SetActive(false);
				
				// At most one daily reward is shown: the first non-zero of coin, diamond and egg,
				// in that order.
				if(dailyObjInfo.rewardCoin != 0)
				{
					coinGO.SetActive(true);
					coinReward.Text = dailyObjInfo.rewardCoin+" ";
					
					Vector3 newPosition = p1.position;
					newPosition.x = newPosition.x - coinReward.TotalWidth;
					
					this.coinGO.transform.position = newPosition;
				}
				else if(dailyObjInfo.rewardDiamond != 0)
				{
					diamondGO.SetActive(true);
					diamondReward.Text = dailyObjInfo.rewardDiamond+" ";

					Vector3 newPosition = p1.position;
					newPosition.x = newPosition.x - diamondReward.TotalWidth;
					
					this.diamondGO.transform.position = newPosition;					
				}
				else if(dailyObjInfo.rewardEgg != 0)
				{
					eggGO.SetActive(true);
					eggReward.Text = dailyObjInfo.rewardEgg+" ";
					
					Vector3 newPosition = p1.position;
					newPosition.x = newPosition.x - eggReward.TotalWidth;
					
					this.eggGO.transform.position = newPosition;
				}
			}
		}
		
		// Reached both for regular calls and for a daily objective that is already finished.
		if(!daily)
		{
			background.color = baseColor;
			backgroundTab.color = Color.white;
			
			description.Text = descriptionInfo.Trim();
			description.SetColor(baseDescriptionColor);
			if(!completed)
			{
				progressGO.SetActive(true);
				currentProgress.Text = " ( "+currentProgessInfo.ToString().Trim();
				totalProgress.Text = totalProgessInfo.ToString().Trim()+" ) ";
				
				// Same rule as the container row: description width + 1.5 + current progress
				// width, measured from the description.
				Vector3 newPosition = description.gameObject.transform.position;
				newPosition.x = newPosition.x + description.TotalWidth;
				newPosition.x = newPosition.x + 1.5f;
				newPosition.x = newPosition.x + currentProgress.TotalWidth;
				
				this.progressGO.transform.position = newPosition;
			}
			else
			{
				progressGO.SetActive(false);
			}
			if(coinInfo == 0)
			{
				coinGO.SetActive(false);
			}
			else
			{
				coinGO.SetActive(true);
				coinReward.Text = coinInfo.ToString();
				
				Vector3 newPosition = p1.position;
				newPosition.x = newPosition.x - coinReward.TotalWidth;
				
				this.coinGO.transform.position = newPosition;
			}
			
			if(diamondInfo == 0)
			{
				diamondGO.SetActive(false);
			}
			else
			{
				diamondGO.SetActive(true);
				diamondReward.Text = diamondInfo.ToString();
				
				Vector3 newPosition = p1.position;
				newPosition.x = newPosition.x - diamondReward.TotalWidth;
				
				this.diamondGO.transform.position = newPosition;
			}
			if(xpInfo == 0)
			{
				xpGO.SetActive(false);
			}
			else
			{
				xpGO.SetActive(true);
				xpReward.Text = xpInfo.ToString();
				
				Vector3 newPosition = p1.position;
				newPosition.x = newPosition.x - xpReward.TotalWidth;
				
				this.xpGO.transform.position = newPosition;
			}
			// Eggs appear only in the daily view.
			eggGO.SetActive(false);
			
			string targetIcon = "menuObjectiveFaceIcon"+GameModel.instance.objectiveModel.GetObjectiveIconString(currentDisplayedObjective);
			GHTool.ChangeSprite(objectiveIcon, targetIcon);
		}
	}
	
	/// <summary>
	/// Takes the first Completed slot in A, B, C order, skipping TheEnd values; with none, nothing
	/// happens. currentDisplayedObjective is left as it is, so the icon comes from the last
	/// GetRndObjectiveInfo choice. Only the delayed hide is started, with no slide-in.
	/// </summary>
	public void ShowACompletedObjective()
	{
		ObjectiveInfo choosenDisplayInfo = null;
		
		if(objectiveModel.objectiveA != ObjectiveID.TheEnd1 && objectiveModel.objectiveA != ObjectiveID.TheEnd2 && objectiveModel.objectiveA != ObjectiveID.TheEnd3
			&& objectiveModel.GetObjectiveInfo(objectiveModel.objectiveA).objectiveState == ObjectiveState.Completed)
		{
			choosenDisplayInfo = objectiveModel.GetObjectiveInfo(objectiveModel.objectiveA);
		}
		else if(objectiveModel.objectiveB != ObjectiveID.TheEnd1 && objectiveModel.objectiveB != ObjectiveID.TheEnd2 && objectiveModel.objectiveB != ObjectiveID.TheEnd3
			&& objectiveModel.GetObjectiveInfo(objectiveModel.objectiveB).objectiveState == ObjectiveState.Completed)
		{
			choosenDisplayInfo = objectiveModel.GetObjectiveInfo(objectiveModel.objectiveB);
		}
		else if(objectiveModel.objectiveC != ObjectiveID.TheEnd1 && objectiveModel.objectiveC != ObjectiveID.TheEnd2 && objectiveModel.objectiveC != ObjectiveID.TheEnd3
			&& objectiveModel.GetObjectiveInfo(objectiveModel.objectiveC).objectiveState == ObjectiveState.Completed)
		{
			choosenDisplayInfo = objectiveModel.GetObjectiveInfo(objectiveModel.objectiveC);
		}
		
		if(choosenDisplayInfo != null)
		{
			descriptionInfo = choosenDisplayInfo.GetDescription();
			currentProgessInfo = choosenDisplayInfo.currentProgress;
			totalProgessInfo = choosenDisplayInfo.totalProgress;
			coinInfo = choosenDisplayInfo.rewardCoin;
			diamondInfo = choosenDisplayInfo.rewardDiamond;
			xpInfo = choosenDisplayInfo.rewardXP;
			
			gameObject.SetActive(true);
			UpdateEverything(false, true);
			
			StartCoroutine(DelayHide(5.0f));
		}
	}
	
	/// <summary>
	/// Holds for the delay, slides out, and deactivates the object 1 s later. Deactivating stops
	/// every coroutine still running on this object, including any other pending hide.
	/// </summary>
	IEnumerator DelayHide(float delay)
	{
		yield return new WaitForSeconds(delay);
		GHTool.MoveOut(this.gameObject);
		yield return new WaitForSeconds(1.0f);
		HideObjectiveHint();
	}
	/// <summary>
	/// Nothing follows the wait, so this coroutine only triggers the slide-in.
	/// </summary>
	IEnumerator DelayShow()
	{
		GHTool.MoveIn(this.gameObject);
		yield return new WaitForSeconds(1.0f);
	}
	
	/// <summary>
	/// This runs only on language-change events, not from Start, so fonts and the tab label are set
	/// the first time the language changes. English uses a fixed tab label, and other languages use
	/// localized string 100. In test mode, a change during racing also shows a hint.
	/// </summary>
	void UpdateLanguage()
	{
		FontModel fontModel = FontModel.instance;
		fontModel.SetDefaultMyraidFont(this.secondText);
		fontModel.SetDefaultMyraidFont(this.description);
		fontModel.SetDailyObjectiveTabFont(this.objectiveBGText);
		if(GameModel.instance.playerModel.optionLanguage == Language.English)
		{
			this.objectiveBGText.Text = "OBJECTIVE";
		}
		else
		{
			this.objectiveBGText.Text = LocalizationModel.GetLocalizedString(100);
		}
		
		if(GameModel.isTestMode)
		{
			if(ClientLogic.instance.clientState == ClientState.Racing)
			{
				ShowObjectiveHint();
			}
		}
	}
}
