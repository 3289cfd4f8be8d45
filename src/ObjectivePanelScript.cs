/*
 * Shows up to three current objectives as copies of a container prefab placed at three anchor
 * transforms, along with the player's completed count. Start connects the close buttons, marks a
 * panel open with ClientLogic, and fills the spots from objectiveA, B and C, skipping any TheEnd
 * marker so later objectives move up. When a spot is freed, ShiftContainers moves the later
 * containers down a spot, spawns the newest objective in spot 3 and tweens the rest into place.
 * Collection is blocked from StopCollection until that tween ends or an objective fails. OnDestroy
 * removes the subscriptions and marks the panel closed.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ObjectivePanelScript : MonoBehaviour
{
	
	public tk2dButton closeButton;
	public tk2dButton darkScreenButton;
	
	
	
	
	
	public GameObject objectiveContainer;
	private ObjectiveModel objectiveModel;
	
	public Transform positionA;
	public Transform positionB;
	public Transform positionC;
	
	public SpriteText titleText;
	public ObjectiveContainerScript containerA;
	public ObjectiveContainerScript containerB;
	public ObjectiveContainerScript containerC;
	
	
	public SpriteText count;
	
	/// <summary>
	/// Read through CanCollect. StopCollection clears it, and either the end of ShiftContainersEnum
	/// or the failed-objective event sets it again.
	/// </summary>
	private bool canCollect = true;
		

	void Start() 
	{
		// Both static delegate subscriptions made here are removed in OnDestroy, so a destroyed
		// panel is not called back later.
		PlayerModel.languageChangedDelegate += UpdateLanguage;

		UnityEngine.Camera aCamera = MenuHandler.instance.HUDCamera;
		
		darkScreenButton.viewCamera = aCamera;
		closeButton.viewCamera = aCamera;
		darkScreenButton.ButtonPressedEvent += CloseButtonHandler;
		closeButton.ButtonPressedEvent += CloseButtonHandler;
		
		// Paired with SetPanelClosed in OnDestroy, which runs however the panel is destroyed.
		ClientLogic.instance.SetPanelOpen();
	
		objectiveModel = GameModel.instance.objectiveModel;
		
		// UpdateLanguage at the end of Start overwrites this text with the localized form.
		count.Text = objectiveModel.numCollectedObjective + LocalizationModel.GetLocalizedString(" Completed");
		
		ObjectiveModel.failedObjectiveDelegate += StartCollection;

		InitObjectiveContainer();
		UpdateLanguage();
	}	
	
	
	public static string COLOR_COMPLETED = "[#2f582d]";
	
	
	/// <summary>
	/// containerCount only advances for objectives that are shown. For example, if objectiveA is
	/// TheEnd2, objectiveB takes spot 1, objectiveC takes spot 2, and spot 3 stays empty.
	/// </summary>
	private void InitObjectiveContainer()
	{
			
		int containerCount = 1;
		
		for(int i = 1; i <= 3; i++)
		{
			if(i==1)
			{
				ObjectiveID theID = objectiveModel.objectiveA;
				
				if(theID!=ObjectiveID.TheEnd1 && theID!=ObjectiveID.TheEnd2 && theID != ObjectiveID.TheEnd3)
				{
					CreateContainerAt(theID, containerCount, 0.1f);

						
					containerCount++;
				}
			}
			else if(i==2)
			{
				ObjectiveID theID = objectiveModel.objectiveB;
				
				if(theID!=ObjectiveID.TheEnd1 && theID!=ObjectiveID.TheEnd2 && theID != ObjectiveID.TheEnd3)
				{
					CreateContainerAt(theID, containerCount, 0.1f);

					containerCount++;
				}
				
			}
			else if(i==3)
			{
				ObjectiveID theID = objectiveModel.objectiveC;
				
				if(theID!=ObjectiveID.TheEnd1 && theID!=ObjectiveID.TheEnd2 && theID != ObjectiveID.TheEnd3)
				{
					CreateContainerAt(theID, containerCount, 0.1f);

					containerCount++;
				}
				
			}
		}
		
	}
	
	
	/// <summary>
	/// iSpot 1 to 3 chooses the anchor and the field (containerA, B or C) that keeps the new
	/// container. Any other value leaves it at Vector3.zero with no field pointing at it.
	/// </summary>
	private void CreateContainerAt(ObjectiveID iObjective, int iSpot, float delayShow)
	{
		if(objectiveContainer != null)
		{
			GameObject theContainer = Instantiate(objectiveContainer) as GameObject;
			// Parenting to the panel means destroying the panel also destroys its containers.
			theContainer.transform.parent = this.gameObject.transform;
			ObjectiveContainerScript theContainerScript = theContainer.GetComponent<ObjectiveContainerScript>();
			
			theContainerScript.UpdateSpot(iSpot);
			
			Vector3 theTemp = Vector3.zero;
			
			ObjectiveInfo anObjectiveInfo = objectiveModel.GetObjectiveInfo (iObjective);
			
					
			
			if(iSpot == 1)
			{
				theTemp = positionA.position;	
				
				
				containerA = theContainer.GetComponent<ObjectiveContainerScript>();
			}
			else if(iSpot == 2)
			{
				
				theTemp = positionB.position;
				
				
				containerB = theContainer.GetComponent<ObjectiveContainerScript>();
					
			}
			else if(iSpot == 3)
			{
				
				theTemp = positionC.position;
				
				
				containerC = theContainer.GetComponent<ObjectiveContainerScript>();

			}
			
			theContainer.transform.position = theTemp;
			
			
			FillInContainer(theContainer, anObjectiveInfo);
			
			// With a positive delay, the container is hidden until the delay ends and then pulses.
			StartCoroutine ( DelayShow(delayShow, theContainer) );
		}
			
		else
			Debug.LogWarning(" Objective panel script objectiveContainer is NULL! Go link it");
	}
	
	
	/// <summary>
	/// With time above zero, the container is inactive for that long, then reactivated and pulsed.
	/// With zero or less it is left as it is and does not pulse.
	/// </summary>
	IEnumerator DelayShow (float time, GameObject container)
	{		
		if (time>0){
			container.SetActive(false);
			yield return new WaitForSeconds(time);
			container.SetActive(true);
			
			container.GetComponent<ObjectiveContainerScript>().PlayPulseAnim();
		}
		yield return new WaitForSeconds(0.01f);
	}
	
	
	/// <summary>
	/// Completed objectives get the complete color, no skip-diamond icon and the completed button
	/// text. Open ones show their skip cost. A GameObject without ObjectiveContainerScript is left
	/// unchanged.
	/// </summary>
	private void FillInContainer(GameObject iContainer, ObjectiveInfo iObjective)
	{

		if(iContainer.GetComponent<ObjectiveContainerScript>())
		{
			ObjectiveContainerScript theContainer = iContainer.GetComponent<ObjectiveContainerScript>();
			
			if(iObjective.objectiveState == ObjectiveState.Completed)
			{
				theContainer.ConvertToCompleteColor();
			}
			
			theContainer.UpdateID(iObjective.objectiveID);
			theContainer.UpdateIcon(iObjective.objectiveID);
			theContainer.UpdateTitle(iObjective.GetTitle());
			theContainer.UpdateDescription(iObjective.GetDescription());
			theContainer.UpdateCurrentProgress(iObjective.currentProgress);
			theContainer.UpdateTotalProgress(iObjective.totalProgress);
			// Called after both progress values are set, since it places the progress display from
			// them.
			theContainer.UpdateProgressPosition();
			theContainer.UpdateCoinReward(iObjective.rewardCoin);
			theContainer.UpdateDiamondReward(iObjective.rewardDiamond);
			theContainer.UpdateXpReward(iObjective.rewardXP);
			
			
			if(iObjective.objectiveState == ObjectiveState.Completed)
			{
				theContainer.HideSkipDiamondIcon();
				theContainer.UpdateButtonText(true);
			}
			else
			{
				theContainer.UpdateSkipDiamond(iObjective.skipDiamond);
				theContainer.UpdateButtonText(false);
			}
		}
		
	}
	
	
	
	
	
	
	/// <summary>
	/// iContainerRemoved is the freed spot. Example: freeing spot 1 with B and C present makes B
	/// spot 1 and C spot 2, then the newest objective spawns at spot 3 after a 1 second delay.
	/// Freeing spot 3 shifts nothing.
	/// </summary>
	public void ShiftContainers(int iContainerRemoved)
	{
		count.Text = objectiveModel.numCollectedObjective + " Completed";
		
		
		if(iContainerRemoved == 1)
		{
			if(containerB!=null)
			{
				containerA = containerB;
				containerA.UpdateSpot(1);
			}
			else
			{
				containerA = null;
			}
			
			
			if(containerC!=null)
			{
				containerB = containerC;
				containerB.UpdateSpot (2);
			}
			else
			{
				containerB = null;
			}
			
			
		}
		else if(iContainerRemoved == 2)
		{

			if(containerC!=null)
			{
				containerB = containerC;
				containerB.UpdateSpot (2);
			}
			else
			{
				containerB = null;
			}
			
			
		}
		else if(iContainerRemoved == 3)
		{
			
		}
		
		
		ObjectiveID theID = objectiveModel.newestObjective;
		if(theID!=ObjectiveID.TheEnd1 && theID!=ObjectiveID.TheEnd2 && theID != ObjectiveID.TheEnd3)
		{
			CreateContainerAt(objectiveModel.newestObjective, 3, 1f);
		}
		else
		{
			// No new objective, so spot 3 is left empty.
			containerC = null;
		}
		
		// The newly created container already sits at positionC, so the tween only moves A and B.
		StartCoroutine("ShiftContainersEnum");
		
	}
	
	
	/// <summary>
	/// Moves A and B to their anchors over 0.75 seconds, waits the same time, then allows
	/// collecting again.
	/// </summary>
	IEnumerator ShiftContainersEnum()
	{
		if(containerA != null)
			GHTool.MoveTo(containerA.gameObject, positionA.localPosition, 0.75f); 
		
		if(containerB!=null)
			GHTool.MoveTo(containerB.gameObject, positionB.localPosition, 0.75f);
		
		
		yield return new WaitForSeconds(0.75f);
		
		canCollect = true;
	}
	
	public void StopCollection()
	{
		canCollect = false;
	}
	
	private void StartCollection()
	{
		canCollect = true;
	}
	
	public bool CanCollect()
	{
		return canCollect;
	}
	
	
	
	
	
	/////////////////////////
	// Handle button calls //
	/////////////////////////
	
	
	void CloseButtonHandler(tk2dButton iButton)
	{
		SoundManager.instance.PlaySound(SoundEnum.ClickButtonSound);
		
		// Destroying the panel runs OnDestroy, which releases the subscriptions and the panel-open
		// state.
		Destroy(this.gameObject);
	}
	
	void OnDestroy()
	{
		ClientLogic.instance.SetPanelClosed();
		
		darkScreenButton.ButtonPressedEvent -= CloseButtonHandler;
		closeButton.ButtonPressedEvent -= CloseButtonHandler;

		PlayerModel.languageChangedDelegate -= UpdateLanguage;
		ObjectiveModel.failedObjectiveDelegate -= StartCollection;
	}
	
	/// <summary>
	/// Also runs whenever the player changes language, through the delegate subscribed in Start.
	/// </summary>
	void UpdateLanguage()
	{
		FontModel theFontModel = FontModel.instance;
		theFontModel.SetObjectivePanelTitleFont(titleText);
		titleText.Text = LocalizationModel.GetLocalizedString(100);

		theFontModel.SetDefaultMyraidFont(count);
		count.Text = objectiveModel.numCollectedObjective + " " + LocalizationModel.GetLocalizedString(101);
	}
}
