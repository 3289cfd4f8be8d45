using UnityEngine;
using System.Collections.Generic;

//gathers relevant stage chunks to be used.
public class StageLoader : MonoBehaviour
{
  //The List of blue coins in the level
	public List<Coin> blueCoins;

  protected List<GameObject> availablePrefabs;
  protected List<StageChunkInfo> availableInfo;
  protected List<Transform> cameraMoves;
  protected List<CameraZoom> cameraZooms;
  protected float stageTotalRange;

  protected int StageLength = 1000;
  protected StageDifficulty stageDifficulty = StageDifficulty.Medium;
  
  protected string STAGE_BASE_START = "Stages/";
  protected string STAGE_BASE_END = "Base";

  //values for how close the current difficulty is to the required level.  By level, if the level is 0, off by zero will be 1.5
  protected float offByZero = 1.5f;
  protected float offByOne = 1.0f;
  protected float offByTwo = 0.75f;
  protected float offByThree = 0.50f;
  protected float offByFour = 0.25f;
  
  //Should return a stage class object
  public Stage LoadStage(StageID iStageID, int iSeed, int iStageLength, StageDifficulty iStageDiff, GameObject stageBasePrefab)
  {
    StageLength = iStageLength;
    stageDifficulty = iStageDiff;
    // Resets totals and lists so a second load does not add to the previous stage's chunks.
    ClearAllLists();
    // Seeding makes the chunk sequence and coin conversions repeat for the same seed and chunk
    // data.
    Random.seed = iSeed;
    string stageBase = STAGE_BASE_START+iStageID.ToString()+STAGE_BASE_END;

    GameObject stageBaseObj = stageBasePrefab;

    if (stageBasePrefab == null)
    {
      // Without a given prefab, the base is loaded from Resources as "Stages/" + stage ID name +
      // "Base".
      stageBaseObj = Resources.Load(stageBase) as GameObject;
    }

    //Create Stage Base Object and get the stage script
    GameObject stageBasePF = MonoBehaviour.Instantiate(stageBaseObj, Vector3.zero, Quaternion.identity) as GameObject;
    Stage stageBaseObject = stageBasePF.GetComponent<Stage>();
    //Fill up our lists so that we have stage chunks ready to go
    CreateValidChunkList(iStageID, stageBaseObject.stageChunks);
    //Add initial start points to the list of moves
    cameraMoves.Add(stageBaseObject.cameraMoveTransforms[0]);
    cameraMoves.Add(stageBaseObject.cameraMoveTransforms[1]);
    cameraZooms.Add(stageBaseObject.cameraZoomTransforms[0]);

    //Pick Chunks until we've reached the length we want 
    while(Mathf.Abs(cameraMoves[0].position.x - cameraMoves[cameraMoves.Count-1].position.x) < iStageLength)
    {
      GameObject nextChunk = PickNextChunk();
      // With no chunk left to pick the stage ends here instead of looping forever.
      if(nextChunk == null) break;
      //once we've picked the chunk, set it up in the scene
      if(nextChunk != null)
      {
        GameObject chunkObject = MonoBehaviour.Instantiate(nextChunk, Vector3.zero, Quaternion.identity) as GameObject;
        StageChunk chunk = chunkObject.GetComponent<StageChunk>();
        
        //Pick out coin gems, move to list of gems
        if((chunk.blueCoin != null) && chunk.blueCoin.GetComponent<Coin>())
        {
			blueCoins.Add(chunk.blueCoin.GetComponent<Coin>());
        }

        // Offsets the chunk by its first move point's local position so that point lands on the
        // current last move point.
        chunkObject.transform.position = cameraMoves[(cameraMoves.Count-1)].position - chunk.cameraMoveTransforms[0].localPosition;
	
        List<Transform> chunkMoves = chunk.cameraMoveTransforms;
        // This is the chunk's own list, so its first point is removed there too. It is dropped
        // because it duplicates the joining point.
        chunkMoves.RemoveAt(0);
        cameraMoves.AddRange(chunkMoves);
        cameraZooms.AddRange(chunk.cameraZoomTransforms);
        
        chunkObject.transform.parent = stageBasePF.transform;
      }
    }//while
    
    //snap finish line to end of stage chunks
    stageBaseObject.finishLinePosition.position = cameraMoves[(cameraMoves.Count-1)].position - stageBaseObject.cameraMoveTransforms[2].localPosition;

    cameraMoves.Add(stageBaseObject.cameraMoveTransforms[2]);
    cameraMoves.Add(stageBaseObject.cameraMoveTransforms[3]);
    cameraZooms.Add(stageBaseObject.cameraZoomTransforms[1]);

    // Final path order is base points 0 and 1, every chunk's points, then base points 2 and 3.
    // Zooms follow the same order.
    stageBaseObject.cameraMoveTransforms.Clear();
    stageBaseObject.cameraMoveTransforms.AddRange(cameraMoves);
    stageBaseObject.cameraZoomTransforms.Clear();
    stageBaseObject.cameraZoomTransforms.AddRange(cameraZooms);

    for (int currentBG = 0; currentBG < stageBaseObject.backgroundObjects.Length; ++currentBG) 
    {
      stageBaseObject.backgroundObjects[currentBG].RollAndDestroy();
    }
    
    // Runs before the reseed so coin conversion also follows the stage seed.
    DoBlueCoinLogic();
    // Reseeded from time so random calls after loading are not tied to the stage seed.
    Random.seed = (Time.frameCount + (int)Time.time + Time.renderedFrameCount);
    return stageBaseObject;
  }

  //creates the list of valid chunks to use
  private void CreateValidChunkList(StageID iStageID, List<GameObject>stageChunks)
  {
    availablePrefabs.AddRange(stageChunks);
    for(int indexAvailablePrefabs=0; indexAvailablePrefabs < availablePrefabs.Count; ++indexAvailablePrefabs)
    {
      availableInfo.Add(GameModel.instance.stageChunkModel.GetChunkInfoFor(iStageID, availablePrefabs[indexAvailablePrefabs]));
      
      float rarity = availableInfo[indexAvailablePrefabs].rarity;
      // availableInfo stays index-aligned with availablePrefabs. The total is each rarity scaled
      // by how far the chunk's difficulty level sits above the stage's, so rarity 2 at an equal
      // level adds 3.0.
      int diffLevel = availableInfo[indexAvailablePrefabs].difficultyLevel - (int)stageDifficulty;
      
      if(diffLevel == 0)
      {
        rarity *= offByZero;
      }
      else if(diffLevel == 1)
      {
        rarity *= offByOne;
      }
      else if(diffLevel == 2)
      {
        rarity *= offByTwo;
      }
      else if(diffLevel == 3)
      {
        rarity *= offByThree;
      }
      else if (diffLevel == 4)
      {
        rarity *= offByFour;
      }
      
      stageTotalRange += rarity;
    }//for
  }

  private void ClearAllLists()
  {
    // Without this reset the weights of earlier loads would stay in the total.
    stageTotalRange = 0.0f;
    // Non-empty lists are cleared in place, and empty or missing ones are replaced with new lists.
    if(blueCoins != null && blueCoins.Count > 0)
      {
        blueCoins.Clear();
      }
      else
      {
        blueCoins = new List<Coin> ();
      }
    if(availablePrefabs != null && availablePrefabs.Count > 0)
    {
      availablePrefabs.Clear();
    }
    else
    {
      availablePrefabs = new List<GameObject>();
    }

    if(availableInfo != null && availableInfo.Count > 0)
    {
      availableInfo.Clear();
    }
    else
    {
      availableInfo = new List<StageChunkInfo>();
    }

    if(cameraMoves != null && cameraMoves.Count > 0)
    {
      cameraMoves.Clear();
    }
    else
    {
      cameraMoves = new List<Transform>();
    }

    if(cameraZooms != null && cameraZooms.Count > 0)
    {
      cameraZooms.Clear();
    }
    else
    {
      cameraZooms = new List<CameraZoom>();
    }
  }

  private GameObject PickNextChunk()
  {
    GameObject retVal = null;
    float curRandChoice = Random.Range(0.0f,stageTotalRange);
    float curRangeTotal = 0.0f;
    // Weighted pick that walks the cumulative weights until they reach the roll. With weights 3
    // and 3, a total of 6 and a roll of 4, the first sums to 3 and the second to 6, so the second
    // is chosen. The loop stops as soon as one is picked.
    for(int indexAvailableInfo=0; indexAvailableInfo < availablePrefabs.Count && retVal == null; ++indexAvailableInfo)
    {
      //determine how relatively close to the current stage difficulty this chunk gets, add to the tally.
      
      int diffLevel = availableInfo[indexAvailableInfo].difficultyLevel - (int)stageDifficulty;
      // These multipliers must match CreateValidChunkList, or stageTotalRange drifts from the sum
      // walked here. Differences outside 0..4 keep the raw rarity.
      float tempRarity = 1.0f;
      
      if(diffLevel == 0)
      {
        tempRarity = offByZero;
      }
      else if(diffLevel == 1)
      {
        tempRarity = offByOne;
      }
      else if(diffLevel == 2)
      {
        tempRarity = offByTwo;
      }
      else if(diffLevel == 3)
      {
        tempRarity = offByThree;
      }
      else if (diffLevel == 4)
      {
        tempRarity = offByFour;
      }
      
      curRangeTotal += (availableInfo[indexAvailableInfo].rarity * tempRarity);
      
      if(curRangeTotal >= curRandChoice)
      {
        retVal = availablePrefabs[indexAvailableInfo];
        if(availableInfo[indexAvailableInfo].repeatable == 0)
        {
          //since the chosen isn't repeatable, remove stuff
          stageTotalRange -= availableInfo[indexAvailableInfo].rarity * tempRarity;
          availablePrefabs.RemoveAt(indexAvailableInfo);
          availableInfo.RemoveAt(indexAvailableInfo);
        }
      }
      }//for
    return retVal;
  }
	
	/*
	There are blue coins in the level.  If the player does not have a certain amount of dailies,
	Pick some random coins in the list and turn them into diamonds.
	*/
	private void DoBlueCoinLogic()
	{
		if(blueCoins.Count > 0) 
		{
			int curNumDailies = 0;
			// On the server the daily count stays 0, so no coin converts there.
			if(uLink.Network.isServer)
			{
			}
			else
			{
				curNumDailies = GameModel.instance.playerModel.dailyDiamondCount;
			}
			
			//make sure that the diamonds are the gold/blue/gold  pattern
			
			int blueCoinLeftIndex = 0;
			int blueCoinRightIndex = 0;
			
			if(blueCoins.Count > 2)
			{
				// Picks the coins either side of the middle. With 5 coins, 5/2 = 2.5 becomes 2, so
				// indexes 1 and 3 are used. Two coins use 0 and 1, and one coin uses index 0 for
				// both.
				blueCoinLeftIndex = (int)((float)blueCoins.Count / 2.0f) - 1;
				blueCoinRightIndex = (int)((float)blueCoins.Count / 2.0f) + 1;
			}
			else if(blueCoins.Count == 2)
			{
				blueCoinRightIndex = 1;
			}
			
			// Left needs at least 1 daily diamond and right at least 2, each with a roll above
			// 0.5.
			if(curNumDailies >= 1 && Random.value > 0.50f)
			{
				blueCoins[blueCoinLeftIndex].ConvertToDiamond();
			}
			
			if(curNumDailies >= 2 && Random.value > 0.50f)
			{
				blueCoins[blueCoinRightIndex].ConvertToDiamond();
			}
		}
	}
  
  public StageDifficulty GetStageDifficulty()
  {
    return stageDifficulty;
  }
  public int GetStageLength()
  {
    return StageLength;
  }

  private void printOutTest()
  {
    float test = 0.0f;
    float curTotal = 0.0f;
    int levelDiff = 0;
    float tempRarity = 1.0f;
    string rep = "NA";
    print("The Total Range is " + stageTotalRange);
    print("The Stage Difficulty is " + stageDifficulty);
    for(int indexAvailableInfo = 0; indexAvailableInfo < availablePrefabs.Count; indexAvailableInfo ++)
    {
      levelDiff = availableInfo[indexAvailableInfo].difficultyLevel - (int)stageDifficulty;
      tempRarity = 1.0f;
      if(levelDiff == 0)
      {
        tempRarity = offByZero;
      }
      else if(levelDiff == 1)
      {
        tempRarity = offByOne;
      }
      else if(levelDiff == 2)
      {
        tempRarity = offByTwo;
      }
      else if(levelDiff == 3)
      {
        tempRarity = offByThree;
      }
      else if (levelDiff == 4)
      {
        tempRarity = offByFour;
      }
      curTotal += (availableInfo[indexAvailableInfo].rarity * tempRarity);

      if(availableInfo[indexAvailableInfo].repeatable == 0)
      {
        rep = "False";
      }
      else
      {
        rep = "True";
      }
      
      test = curTotal;
    }
  }
}
