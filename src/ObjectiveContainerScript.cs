/*
 * Runs one objective row inside a panel. The panel fills the row through the Update methods (ID,
 * spot, icon, texts, rewards), and the row keeps its title, progress and reward labels laid out
 * from their text widths. Pressing the collect button asks the parent ObjectivePanelScript whether
 * collection is allowed, then collects a completed objective or skips a showing one through the
 * ObjectiveModel. When the model raises its collect event for this row's ID, the row plays a coin
 * sound, shrinks away, hands its spot to the panel's ShiftContainers and destroys itself. Event
 * subscriptions made in Start are removed in OnDestroy.
 */
using UnityEngine;
using System.Collections;

public class ObjectiveContainerScript : MonoBehaviour
{
	public tk2dSlicedSprite Background;
	public tk2dButton collectButton;
	public tk2dSprite objectiveIcon;
	public SpriteText title;
	public SpriteText description;
	public GameObject progress;
	public SpriteText currentProgress;
	public SpriteText totalProgress;
	public SpriteText coinReward;
	public SpriteText diamondReward;
	public SpriteText xpReward;
	public SpriteText buttonText;
	public GameObject skipIcon;
	public SpriteText skipDiamond;
	
	/// <summary>
	/// Right-hand anchor for the reward groups: each visible group is placed at p1 moved left by
	/// its label width, so wider numbers start further left.
	/// </summary>
	public Transform p1;
	
	/// <summary>
	/// Set through UpdateID; UpdateLanguage and the collect handlers look the objective up by this
	/// value.
	/// </summary>
	public ObjectiveID objectiveID { get; private set; }
	public int panelSpot { get; private set; }

	ObjectivePanelScript objectivePanel;
	ObjectiveModel objectiveModel;
	
	void Awake()
	{
		
	}

	void Start()
	{
		// Start reads objectiveID through UpdateLanguage below, so UpdateID has to be called
		// before this object's first frame.
		collectButton.viewCamera = MenuHandler.instance.HUDCamera;
        collectButton.ButtonPressedEvent += CollectButtonHandler;
		
		ObjectiveModel.collectObjectiveDelegate += ObjectiveCollectHandler;
		
		// The panel is taken from the direct parent, so the row must be created as a child of the
		// ObjectivePanelScript object.
		objectivePanel = transform.parent.gameObject.GetComponent<ObjectivePanelScript>();
		objectiveModel = GameModel.instance.objectiveModel;
		
		PlayerModel.languageChangedDelegate += UpdateLanguage;
		UpdateLanguage();
	}
	
	/// <summary>
	/// Collect and skip share this one button. CanCollect gates presses and StopCollection runs
	/// before the model is called; a state other than Completed or Showing only stops the
	/// collection.
	/// </summary>
	private void CollectButtonHandler(tk2dButton iButton)
	{
		if(objectivePanel.CanCollect())
		{
			ObjectiveInfo objectiveInfo = objectiveModel.GetObjectiveInfo(objectiveID);
			objectivePanel.StopCollection();
			if(objectiveInfo.objectiveState == ObjectiveState.Completed)
			{
				objectiveModel.CollectObjective(this.objectiveID);
			}
			else if(objectiveInfo.objectiveState == ObjectiveState.Showing)
			{
				objectiveModel.SkipObjective(this.objectiveID);
			}
		}
	}
	/// <summary>
	/// Every row receives every collect event, and only the row whose ID matches reacts; the
	/// collected count is not read here.
	/// </summary>
	private void ObjectiveCollectHandler(ObjectiveID iObjectiveID, int iCollectedCount)
	{
		// We got the objectiveID to be collected
		if(this.objectiveID == iObjectiveID)
		{
			SoundManager.instance.PlaySound(SoundEnum.CoinSound);
			StartCoroutine(PlayCompleteAnim());
		}
	}
	
	public void ConvertToCompleteColor()
	{
		Color newColor = new Color(0.50390625f, 0.69140625f, 0.109375f);
		
		Background.color = newColor;
	}

	/// <summary>
	/// Shrinks to 1% over 0.4 s and waits the same 0.4 s so the shrink can finish before the panel
	/// moves the other rows. The Unity null check covers a panel that was already destroyed.
	/// </summary>
	public IEnumerator PlayCompleteAnim()
	{
		// Scale down and destroy
		Vector3 newScale = new Vector3(0.01f, 0.01f, 0.01f);
		GHTool.ScaleTo(this.gameObject, newScale, 0.4f);
		yield return new WaitForSeconds(0.4f);
		
		// Shift the remaining buttons upwards
		if(objectivePanel)
			objectivePanel.ShiftContainers(this.panelSpot);
		
		// Then destroy it
		Destroy(this.gameObject);
	}
	
	void OnDestroy()
	{
		// Stopping by name works because PlayPulseAnim starts the coroutine by the same name.
		StopCoroutine("PlayPulseAnimEnum");
        collectButton.ButtonPressedEvent -= CollectButtonHandler;
		ObjectiveModel.collectObjectiveDelegate -= ObjectiveCollectHandler;
		
		PlayerModel.languageChangedDelegate -= UpdateLanguage;
	}
	
	public void PlayPulseAnim()
	{
		// A row whose skip icon is still active does not pulse.
		if(skipIcon.activeSelf) return;
		StartCoroutine("PlayPulseAnimEnum");
	}
	
	/// <summary>
	/// Loops until stopped. Each pulse grows to 1.05 over 0.23 s, drops to 0.93 over 0.06 s and
	/// returns to 1 over 0.01 s, which is 0.30 s; three pulses plus the 0.3 s pause make a cycle of
	/// about 1.2 s.
	/// </summary>
	public IEnumerator PlayPulseAnimEnum()
	{
		Vector3 SCALE_UP = new Vector3(1.05f,1.05f,1.05f);
		Vector3 SCALE_DOWN = new Vector3(0.93f,0.93f,0.93f);
		Vector3 SCALE_ORIGINAL = new Vector3(1f,1f,1f);
		
		float DUR_UP = 0.23f;
		float DUR_DOWN = 0.06f;
		float DUR_ORIGINAL = 0.01f;
		
		float WAIT_NEXT_OSCIL = 0.3f;
		int OSCIL = 3;
		while(true)
		{
			for(var i=0; i<OSCIL; i++)
			{
				GHTool.ScaleTo(this.collectButton.gameObject, SCALE_UP, DUR_UP);
				GHTool.ScaleTo(this.collectButton.gameObject, SCALE_UP, DUR_UP);
				GHTool.ScaleTo(this.collectButton.gameObject, SCALE_UP, DUR_UP);
				yield return new WaitForSeconds(DUR_UP);
				GHTool.ScaleTo(this.collectButton.gameObject, SCALE_DOWN, DUR_DOWN);
				GHTool.ScaleTo(this.collectButton.gameObject, SCALE_DOWN, DUR_DOWN);
				GHTool.ScaleTo(this.collectButton.gameObject, SCALE_DOWN, DUR_DOWN);
				yield return new WaitForSeconds(DUR_DOWN);
				GHTool.ScaleTo(this.collectButton.gameObject, SCALE_ORIGINAL, DUR_ORIGINAL);
				GHTool.ScaleTo(this.collectButton.gameObject, SCALE_ORIGINAL, DUR_ORIGINAL);
				GHTool.ScaleTo(this.collectButton.gameObject, SCALE_ORIGINAL, DUR_ORIGINAL);
				yield return new WaitForSeconds(DUR_ORIGINAL);
			}
			yield return new WaitForSeconds(WAIT_NEXT_OSCIL);
		}
	}
	
	/// <summary>
	/// Scales only x and y, with z left at 1. It grows to 1.1 over 0.5 s, then repeatedly shrinks
	/// to 0.9 over 1 s and grows back to 1.1 over 1 s, with the waits matching each tween.
	/// </summary>
	public IEnumerator PlayPulseAnimEnum2()
	{
		Vector3 nextScale = Vector3.one;
		nextScale.x = 1.1f;
		nextScale.y = 1.1f;
		
		GHTool.ScaleTo(this.collectButton.gameObject, nextScale, 0.5f);
		
		while(true)
		{
			yield return new WaitForSeconds(0.5f);
			
			nextScale.x = 0.9f;
			nextScale.y = 0.9f;
			GHTool.ScaleTo(this.collectButton.gameObject, nextScale, 1.0f);
			yield return new WaitForSeconds(1.0f);
			nextScale.x = 1.1f;
			nextScale.y = 1.1f;
			GHTool.ScaleTo(this.collectButton.gameObject, nextScale, 1.0f);
			
			yield return new WaitForSeconds(0.5f);
		}
	}
	
	public void UpdateSpot(int spot)
	{
		this.panelSpot = spot;
	}
	public void UpdateID(ObjectiveID iObjectiveID)
	{
		this.objectiveID = iObjectiveID;
	}
	public void UpdateIcon(ObjectiveID iObjectiveID)
	{
		string targetIcon = "menuObjectiveFaceIcon"+GameModel.instance.objectiveModel.GetObjectiveIconString(iObjectiveID);
		GHTool.ChangeSprite(objectiveIcon, targetIcon);
	}
	public void UpdateTitle(string iTitle)
	{
		title.Text = iTitle;
	}
	public void UpdateDescription(string iDescription)
	{
		description.Text = iDescription;
	}
	public void UpdateCurrentProgress(int iCurrentProgress)
	{
		// Progress is split over two labels, so 3 of 10 reads "( 3" and "10 )".
		currentProgress.Text = "( "+iCurrentProgress;
	}
	public void UpdateTotalProgress(int iTotalProgress)
	{
		totalProgress.Text = iTotalProgress+" )";
	}
	/// <summary>
	/// Call this after the title and current progress texts are set. The x is title x + title width
	/// + 1.5 + current progress width; for example, a title at 0 that is 6 wide with a current
	/// label 2 wide gives 9.5.
	/// </summary>
	public void UpdateProgressPosition()
	{
		Vector3 newPosition = title.gameObject.transform.position;
		newPosition.x = newPosition.x + title.TotalWidth;
		newPosition.x = newPosition.x + 1.5f;
		newPosition.x = newPosition.x + currentProgress.TotalWidth;
		this.progress.transform.position = newPosition;
	}
	/// <summary>
	/// Zero hides the whole group (the label's parent). Otherwise the group goes to p1.x minus the
	/// label width; with p1.x 10 and width 1.2 it lands at 8.8.
	/// </summary>
	public void UpdateCoinReward(int iCoinReward)
	{
		if(iCoinReward == 0)
		{
			this.coinReward.gameObject.transform.parent.gameObject.SetActive(false);
		}
		else
		{
			this.coinReward.Text = iCoinReward.ToString();
			
			Vector3 newPosition = p1.position;
			newPosition.x = newPosition.x - coinReward.TotalWidth;
			
			this.coinReward.gameObject.transform.parent.gameObject.transform.position = newPosition;
		}
	}
	/// <summary>
	/// Same zero-hiding and p1 layout as UpdateCoinReward.
	/// </summary>
	public void UpdateDiamondReward(int iDiamondReward)
	{
		if(iDiamondReward == 0)
		{
			this.diamondReward.gameObject.transform.parent.gameObject.SetActive(false);
		}
		else
		{
			this.diamondReward.Text = iDiamondReward.ToString();
			
			Vector3 newPosition = p1.position;
			newPosition.x = newPosition.x - diamondReward.TotalWidth;
			
			this.diamondReward.gameObject.transform.parent.gameObject.transform.position = newPosition;
		}
	}
	/// <summary>
	/// Same zero-hiding and p1 layout as UpdateCoinReward.
	/// </summary>
	public void UpdateXpReward(int iXpReward)
	{
		if(iXpReward == 0)
		{
			this.xpReward.gameObject.transform.parent.gameObject.SetActive(false);
		}
		else
		{
			this.xpReward.Text = iXpReward.ToString();
			
			Vector3 newPosition = p1.position;
			newPosition.x = newPosition.x - xpReward.TotalWidth;
			
			this.xpReward.gameObject.transform.parent.gameObject.transform.position = newPosition;
		}
	}
	/// <summary>
	/// Each call starts from wherever the parent already is and moves it left by width minus 0.2,
	/// so repeated calls keep moving it further left.
	/// </summary>
	public void UpdateSkipDiamond(int iSkipDiamond)
	{
		this.skipDiamond.Text = iSkipDiamond.ToString();
		
		Vector3 newPosition = this.skipDiamond.gameObject.transform.parent.gameObject.transform.position;
		newPosition.x = newPosition.x - (skipDiamond.TotalWidth - 0.2f);
		
		this.skipDiamond.gameObject.transform.parent.gameObject.transform.position = newPosition;
	}
	
	/// <summary>
	/// The font is applied before the text. Only the collect case re-centres the label
	/// (Middle_Center anchor, local x 0); the other case leaves the anchor and position as they
	/// are.
	/// </summary>
	public void UpdateButtonText(bool iCollect)
	{
		FontModel fontModel = FontModel.instance;
		fontModel.SetObjectiveContainerCollectButtonFont(this.buttonText);
		
		if(iCollect)
		{
			buttonText.Text = LocalizationModel.GetLocalizedString(102);
			
			buttonText.Anchor = SpriteText.Anchor_Pos.Middle_Center;
			
			Vector3 pos = this.buttonText.gameObject.transform.localPosition;
			pos.x = 0.0f;
			this.buttonText.gameObject.transform.localPosition = pos;
		}
		else
		{
			buttonText.Text = LocalizationModel.GetLocalizedString(103);
		}
	}
	
	public void HideSkipDiamondIcon()
	{
		this.skipIcon.SetActive(false);
	}
	
	
	
	/// <summary>
	/// Re-reads the objective from the model on each language change, reapplies fonts and texts,
	/// and then moves the progress because the title width may have changed. The collect wording is
	/// used only for the Completed state.
	/// </summary>
	void UpdateLanguage()
	{
		ObjectiveInfo objectiveInfo = GameModel.instance.objectiveModel.GetObjectiveInfo(objectiveID);
		
		FontModel fontModel = FontModel.instance;
		fontModel.SetDefaultMyraidFont(this.title);
		this.UpdateTitle(objectiveInfo.GetTitle());
		fontModel.SetDefaultMyraidFont(this.description);
		this.UpdateDescription(objectiveInfo.GetDescription());
		this.UpdateProgressPosition();
		
		if(objectiveInfo.objectiveState == ObjectiveState.Completed)
		{
			UpdateButtonText(true);
		}
		else
		{
			UpdateButtonText(false);
		}
	}
}
