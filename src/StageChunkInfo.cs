/*
 * Immutable record of one stage chunk: its name, the stage it belongs to, and its difficulty,
 * repeatable and rarity integers exactly as supplied.
 */
using UnityEngine;

public class StageChunkInfo  
{
	public StageChunkInfo(string iChunkName, StageID iStageID, int iDifficultyLevel, int iRepeatable, int iRarity)
	{
		chunkName = iChunkName;
		stageID = iStageID;
		difficultyLevel = iDifficultyLevel;
		repeatable = iRepeatable;
		rarity = iRarity;
	}
	
	public string chunkName { get; private set; }
	public StageID stageID { get; private set; }
	public int difficultyLevel { get; private set; }
	public int repeatable { get; private set; }
	public int rarity { get; private set; }
}
