/*
 * Loads the StageChunkInfo text resource into one dictionary per stage, each mapping a chunk name
 * to its StageChunkInfo built from difficulty, repeatable and rarity columns. GetChunkInfoFor then
 * picks the dictionary by stage and looks up the chunk GameObject's name.
 * InitializeStageChunkModel must run first, or every lookup throws KeyNotFoundException.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class StageChunkModel
{
	private Dictionary<string, StageChunkInfo> allMagicForestChunkInfo = new Dictionary<string, StageChunkInfo>();
	private Dictionary<string, StageChunkInfo> allSnowyMountainChunkInfo = new Dictionary<string, StageChunkInfo>();
	private Dictionary<string, StageChunkInfo> allPirateBayChunkInfo = new Dictionary<string, StageChunkInfo>();
	private Dictionary<string, StageChunkInfo> allMysticLandChunkInfo = new Dictionary<string, StageChunkInfo>();
	private Dictionary<string, StageChunkInfo> allParadiceFallsChunkInfo = new Dictionary<string, StageChunkInfo>();
	private Dictionary<string, StageChunkInfo> allCandyLandChunkInfo = new Dictionary<string, StageChunkInfo>();
	private Dictionary<string, StageChunkInfo> allBambooForestChunkInfo = new Dictionary<string, StageChunkInfo>();
	
	/// <summary>
	/// The GameObject name must match the ChunkName column exactly. An unknown name throws
	/// KeyNotFoundException, and a stage with no case here returns null.
	/// </summary>
	public StageChunkInfo GetChunkInfoFor(StageID stageID, GameObject chunk)
	{
		StageChunkInfo tmpStageChunkInfo = null;
		
		switch (stageID) {
		case StageID.MagicForest:
			tmpStageChunkInfo = allMagicForestChunkInfo[chunk.name];
			break;
		case StageID.SnowyMountain:
			tmpStageChunkInfo = allSnowyMountainChunkInfo[chunk.name];
			break;
		case StageID.PirateBay:
			tmpStageChunkInfo = allPirateBayChunkInfo[chunk.name];
			break;
		case StageID.MysticLand:
			tmpStageChunkInfo = allMysticLandChunkInfo[chunk.name];
			break;
		case StageID.ParadiceFalls:
			tmpStageChunkInfo = allParadiceFallsChunkInfo[chunk.name];
			break;	
		case StageID.CandyLand:
			tmpStageChunkInfo = allCandyLandChunkInfo[chunk.name];
			break;	
		case StageID.BambooForest:
			tmpStageChunkInfo = allBambooForestChunkInfo[chunk.name];
			break;	
		default:
			break;
		}
		
		return tmpStageChunkInfo;
	}
	
	/* Intialize Stage Chunk Model 
		(Load info from the StageChunkInfo document, store info into Dictionary) 
	*/
	public void InitializeStageChunkModel()
	{
		LoadStageChunkInfo();
	}
	
	private void LoadStageChunkInfo()
	{
		string path = "Documents/StageChunkInfo";
		TextAsset txtAsset = (TextAsset)Resources.Load(path,typeof(TextAsset));
		if(null == txtAsset)
		{
			Debug.LogError("Can't load StageChunk.txt");
			return;
		}
		
		string stringFromText = txtAsset.text;	
		string[] allCategoryRows = stringFromText.Split('\n');
		
		// Starting at 1 skips the first row as a header.
		for(int i = 1; i < allCategoryRows.Length; ++i)
		{
			string rowString = allCategoryRows[i];
			
			//If empty row, then go to next row
			if(rowString.Trim() == string.Empty)
				continue;
			
			string[] elements = GHTool.ParseRow(rowString);
			
			//Element[0] - Chunk Name
			//Element[1] - StageID
			//Element[2] - Difficulty Level
			//Element[3] - Repeatable
			//Element[4] - Rarity
			
			if(elements[0].Trim() == "ChunkName" || elements[0].Trim() == string.Empty)
				continue;
			
			string chunkName = elements[0].Trim();
			
			string stageIDString = elements[1].Trim();	
			// A row whose stage name is not an exact StageID name is dropped silently rather than
			// aborting the load.
			object tmpEnum = GetEnum(typeof(StageID), stageIDString);
			
			if(tmpEnum == null)
				continue;
			
			StageID stageID = (StageID)tmpEnum;	
			
			// A non-numeric cell throws FormatException, and a row with fewer than five cells
			// throws IndexOutOfRangeException. Either one stops the rest of the file from loading,
			// while rows already read stay stored.
			int difficultyLevel = Convert.ToInt32(elements[2]);
			int repeatable = Convert.ToInt32(elements[3]);
			int rarity = Convert.ToInt32(elements[4]);
			
			StageChunkInfo tmpStageChunkInfo = new StageChunkInfo(chunkName, stageID, difficultyLevel, repeatable, rarity);
			
			// A stage value that parses but has no dictionary here is built and then discarded.
			if(stageID == StageID.MagicForest)
			{
				// Add throws on a chunk name that repeats within one stage, which ends the load.
				// The same name under two different stages is allowed.
				allMagicForestChunkInfo.Add(chunkName, tmpStageChunkInfo);
			}
			else if(stageID == StageID.SnowyMountain)
			{
				allSnowyMountainChunkInfo.Add(chunkName, tmpStageChunkInfo);
			}
			else if(stageID == StageID.PirateBay)
			{
				allPirateBayChunkInfo.Add(chunkName, tmpStageChunkInfo);
			}
			else if(stageID == StageID.MysticLand)
			{
				allMysticLandChunkInfo.Add(chunkName, tmpStageChunkInfo);
			}
			else if(stageID == StageID.ParadiceFalls)
			{
				allParadiceFallsChunkInfo.Add(chunkName, tmpStageChunkInfo);
			}
			else if(stageID == StageID.CandyLand)
			{
				allCandyLandChunkInfo.Add(chunkName, tmpStageChunkInfo);
			}
			else if(stageID == StageID.BambooForest)
			{
				allBambooForestChunkInfo.Add(chunkName, tmpStageChunkInfo);
			}
		}
	}
 
	public object GetEnum(Type enumType, string value1)
	{
		// The match is case-sensitive against the enum names, so "MagicForest" parses while
		// "magicforest" returns null.
		if( Enum.IsDefined(enumType, value1) )
		{
			return Enum.Parse(enumType, value1);
		}
		return null;
	}
}
