/*
 * Shows the player's current daily objective and lets a finished one be collected.
 * SetUpDailyContainer reads the objective at playerMod.currentDailyObjective and shows one of
 * three states: progress, collect with an animated star trail, or empty. It reruns on Start, on
 * every language change and after a successful collect. Collecting goes through WebModel, and its
 * success handler moves the stored objective index forward, resets progress to zero and rebuilds
 * the display.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class DailyObjectiveContainerScript : MonoBehaviour
{
	public tk2dButton collectButton;
	public GameObject progress;
	public SpriteText currentProgress;
	public SpriteText totalProgress;
	public SpriteText collect;
	public SpriteText title;
	public SpriteText description;
	public GameObject rewardIcon;
	public SpriteText rewardAmount;
	
	private PlayerModel playerMod;
	
	public string coinIconName;
	public string diamondIconName;
	public string eggIconName;
	
	private DailyObjectiveInfo objectiveInfo;
	
	private bool canCollect;
	
	public ParticleSystem starTrail;
	
	void Awake()
	{
		// Emission stays off until CompleteAnim turns it on, and canCollect starts false so a
		// press before setup does nothing.
		starTrail.enableEmission = false;
		canCollect = false;
	}
	
	// Use this for initialization
	void Start ()
	{	
		collectButton.viewCamera = MenuHandler.instance.HUDCamera;
		collectButton.ButtonPressedEvent += CollectButtonHandler;
		playerMod = GameModel.instance.playerModel;
		// This delegate is static, so OnDestroy must remove the handler or a destroyed container
		// would keep being called.
		PlayerModel.languageChangedDelegate += UpdateLanguage;
		
		UpdateLanguage();
	}
	
	private void OnDestroy()
	{
		PlayerModel.languageChangedDelegate -= UpdateLanguage;
	}
		
	private void SetUpDailyContainer()
	{
		FontModel fontModel = FontModel.instance;
		fontModel.SetDefaultMyraidFont(title);
		fontModel.SetDefaultMyraidFont(description);
		fontModel.SetObjectiveContainerCollectButtonFont(collect);
		
		objectiveInfo = playerMod.allDailyObjectives[playerMod.currentDailyObjective];
		
		// An objectiveID of 0 marks the empty state: no title, reward or button is shown, and
		// nothing below this point runs.
		if (objectiveInfo.objectiveID == 0)
		{
			ComeBackTomorrow();
			return;
		}
		
		
		int currentProgressValue = playerMod.currentDailyObjectiveProgress;
		int totalProgressValue = objectiveInfo.totalProgress;
		
		// Example: progress 5 of total 5 switches to the collect state, while 3 of 5 shows "( 3"
		// and "5 )" in the two text fields.
		if (currentProgressValue >= totalProgressValue)
		{
			canCollect = true;
			progress.SetActive(false);
			collect.Text = LocalizationModel.GetLocalizedString(102);
			StartCoroutine(CompleteAnim());
		}
		else
		{
			canCollect = false;
			starTrail.enableEmission = false;
			progress.SetActive(true);
			currentProgress.Text = "( " + currentProgressValue;
			totalProgress.Text = totalProgressValue + " )";
			collect.Text = string.Empty;
		}
		
		title.Text = objectiveInfo.GetTitle();
		description.Text = objectiveInfo.GetDescription();
		
		
		// Only one reward is shown, picked in the order coin, diamond, egg, so the egg branch runs
		// whenever coin and diamond are both zero.
		if (objectiveInfo.rewardCoin > 0)
		{
			GHTool.ChangeSprite(rewardIcon, coinIconName);
			rewardIcon.transform.localScale = Vector3.one * 1f;
			rewardAmount.Text = objectiveInfo.rewardCoin + "";
		}
		else if (objectiveInfo.rewardDiamond > 0)
		{
			GHTool.ChangeSprite(rewardIcon, diamondIconName);
			rewardIcon.transform.localScale = Vector3.one * 0.7f;
			rewardAmount.Text = objectiveInfo.rewardDiamond + "";
		}
		else
		{
			GHTool.ChangeSprite(rewardIcon, eggIconName);
			rewardIcon.transform.localScale = Vector3.one * 0.7f;
			rewardAmount.Text = objectiveInfo.rewardEgg + "";
		}
		
	}
	
	private void ComeBackTomorrow()
	{
		FontModel.instance.SetDefaultMyraidFont(title);
		FontModel.instance.SetDefaultMyraidFont(description);
		
		title.Text = LocalizationModel.GetLocalizedString(333);// Challenges empty.
		description.Text = string.Empty;
		collectButton.gameObject.SetActive(false);
		rewardIcon.SetActive(false);
		rewardAmount.Text = string.Empty;
	}
	
	private IEnumerator CompleteAnim()
	{
		// Once started this runs forever, moving the star trail around a 5.4 by 1.1 rectangle;
		// each wait is a little longer than its move, so one move ends before the next begins.
		yield return new WaitForSeconds(0.5f);
		
		starTrail.enableEmission = true;
		
		float width = 5.4f;
		float hight = 1.1f;
		
		while(true)
		{
			GHTool.MoveBy(starTrail.gameObject, Vector3.right * width, 0.5f);
			yield return new WaitForSeconds(0.6f);
			
			GHTool.MoveBy(starTrail.gameObject, Vector3.down * hight, 0.25f);
			yield return new WaitForSeconds(0.3f);
			
			GHTool.MoveBy(starTrail.gameObject, Vector3.left * width, 0.5f);
			yield return new WaitForSeconds(0.6f);
			
			GHTool.MoveBy(starTrail.gameObject, Vector3.up * hight, 0.25f);
			yield return new WaitForSeconds(0.3f);
		}		
	}
	
	private void CollectButtonHandler(tk2dButton button)
	{
		if (canCollect)
		{
			// The objective ID is passed both as the request and as senderID, which the failure
			// handler casts back to int for its log line.
			WebModel.instance.CollectDailyObjective(objectiveInfo.objectiveID, DailyObjectiveSuccessfulHandler, DailyObjectiveFailedHandler, objectiveInfo.objectiveID);
		}
	}
	
	private void DailyObjectiveSuccessfulHandler(Dictionary<string, object> result, object senderID)
	{
		switch (objectiveInfo.objectiveID)
		{
			case 1:
				GameModel.instance.playerModel.SyncPlayerModel();
				break;
			case 2:
				GameModel.instance.playerModel.SyncPlayerModel();
				break;
			case 3:
				MountModel.instance.SyncMountModelSoon(0.5f);
				break;
		}
		
		// The next index comes from the objective ID, not from currentDailyObjective: with 4
		// objectives, ID 3 gives (3 + 1) % 4 = 0.
		playerMod.SetCurrentDailyObjective((objectiveInfo.objectiveID + 1) % playerMod.allDailyObjectives.Count);
		playerMod.SetCurrentDailyObjectiveProgress(0);
		
		SetUpDailyContainer();
	}
	
	private void DailyObjectiveFailedHandler (string errorCode, string errorMessage, Dictionary<string, object> result, object senderID)
	{
		print ("COULD NOT COLLECT OBJECTIVE " + (int)senderID);
	}
		
	private void UpdateLanguage()
	{
		SetUpDailyContainer();
	}
}
