/*
 * A mount customization entry that also carries a unique ID, egg type, hatch end time, status and
 * five stats. It can be built from explicit values, from a MountID, or from a saved dictionary.
 * ConvertToSavedDictionary writes the keys that the dictionary constructor reads back, with the
 * stats as a list in a fixed order. None of the constructors calls the base constructor that fills
 * prices, unlock requirements, type and specific ID, so those keep their defaults. GetMountID
 * derives the mount directly from customizationID.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class MountInfo : CustomizationInfo
{
	/// <summary>
	/// Fills every mount field plus the ID and name, but leaves the inherited prices and unlock
	/// requirements at zero.
	/// </summary>
	public MountInfo(int iCustomizationID, string[] iName, string iMountUniqueID, float iMountBoostAmount, float iMountAttackDuration, float iRespawnTime, float iMountTotalDuration, float iSpecial, string iEggType, System.DateTime iHatchEndTime, string iMountStatus)
	{
		customizationID = iCustomizationID;
		name = iName;
		mountUniqueID = iMountUniqueID;
		mountBoostAmount = iMountBoostAmount;
		mountAttackDuration = iMountAttackDuration;
		respawnTime = iRespawnTime;
		mountTotalDuration = iMountTotalDuration;
		special = iSpecial;
		eggType = iEggType;
		hatchEndTime = iHatchEndTime;
		mountStatus = iMountStatus;
	}
	
	//This is used when player perform Purchase MountItem
	public MountInfo(MountID iMountID)
	{
		// Only the ID and the default unique ID are set, so the hatch time, egg type, status and
		// stats keep their defaults.
		customizationID = CustomizationModel.GetCustomizationID(iMountID);
		mountUniqueID = GHConst.DEFAULT_MOUNT_UNIQUE_ID;
	}
	
	//This is used when restore from iCloud
	public MountInfo(string iMountInfoJSON)
	{
		Dictionary<string, object> dict = MiniJSON.Json.Deserialize(iMountInfoJSON) as Dictionary<string, object>;
		if (dict == null) {
			Debug.LogError(iMountInfoJSON + " cannot be desearlized!");
		}
		
		Debug.LogError("Morgan finish this!");
	}
	
	//This is used when restoring from store into this object.
	public MountInfo(Dictionary<string, object> iSaveDictionary)
	{
		// Each key is read only when it is present and non-null, so a missing key leaves its
		// property at the default. A null dictionary leaves everything at the defaults.
		if (iSaveDictionary != null) {
			if (iSaveDictionary.ContainsKey("mountUniqueID") && iSaveDictionary["mountUniqueID"] != null)
			{
				mountUniqueID = iSaveDictionary["mountUniqueID"].ToString();
			}
			
			if (iSaveDictionary.ContainsKey("customizationID") && iSaveDictionary["customizationID"] != null)
			{
				customizationID = WebModel.GetIntFromResponseData("customizationID", iSaveDictionary);
			}
			
			// Both "customizationID" and "customization_id" are accepted; when both exist, this
			// later check wins.
			if (iSaveDictionary.ContainsKey("customization_id") && iSaveDictionary["customization_id"] != null)
			{
				customizationID = WebModel.GetIntFromResponseData("customization_id", iSaveDictionary);
			}
			
			if (iSaveDictionary.ContainsKey("hatchEndTime") && iSaveDictionary["hatchEndTime"] != null)
			{
				DateTime dateTime;
				// If TryParse fails, dateTime is left at DateTime.MinValue, so an unparsable time
				// becomes MinValue instead of throwing.
				DateTime.TryParse(iSaveDictionary["hatchEndTime"].ToString(), out dateTime);
				hatchEndTime = dateTime;
			}
			
			if (iSaveDictionary.ContainsKey("eggType") && iSaveDictionary["eggType"] != null)
			{
				eggType = iSaveDictionary["eggType"].ToString();
			}

			if (iSaveDictionary.ContainsKey("mountStatus") && iSaveDictionary["mountStatus"] != null)
			{
				mountStatus = iSaveDictionary["mountStatus"].ToString();
			}

			if (iSaveDictionary.ContainsKey("stats"))
			{
				// The stats list is indexed by MountStats positions. A shorter list throws on
				// indexing, and a non-numeric entry throws in float.Parse.
				List <object> stats = iSaveDictionary["stats"] as List<object>;
				if (stats != null)
				{
					mountBoostAmount = float.Parse(stats[MountStats.MountBoostAmount].ToString());
					mountAttackDuration = float.Parse(stats[MountStats.MountAttackDuration].ToString());
					respawnTime = float.Parse(stats[MountStats.RespawnTime].ToString());
					mountTotalDuration = float.Parse(stats[MountStats.MountTotalDuration].ToString());
					special = float.Parse(stats[MountStats.Special].ToString());
				}
			}
		}
	}
	
	public string mountUniqueID { get; private set; }
	public DateTime hatchEndTime { get; private set; }
	public string eggType { get; private set; }
	public string mountStatus { get; private set; }
	public float mountBoostAmount { get; private set; }
	public float mountAttackDuration { get; private set; }
	public float respawnTime { get; private set; }
	public float mountTotalDuration { get; private set; }
	public float special { get; private set; }
	
	public Dictionary<string, object> ConvertToSavedDictionary()
	{
		Dictionary<string, object> dict = new Dictionary<string, object>();
		// The time is stored as a DateTime, and the dictionary constructor reads it back through
		// ToString and TryParse.
		dict["hatchEndTime"] = hatchEndTime;
		dict["eggType"] = eggType;
		dict["mountStatus"] = mountStatus;
		dict["mountUniqueID"] = mountUniqueID;
		// The ID is stored as a string; for example, 2005 becomes "2005", which is read back with
		// WebModel.GetIntFromResponseData.
		dict["customizationID"] = customizationID + string.Empty;
		
		List<float> stats = new List<float>();
		// This add order has to line up with the MountStats indices the dictionary constructor
		// reads, or the stats come back swapped.
		stats.Add(mountBoostAmount);
		stats.Add(mountAttackDuration);
		stats.Add(respawnTime);
		stats.Add(mountTotalDuration);
		stats.Add(special);
		
		dict["stats"] = stats;
		
		return dict;
	}
	
	public MountID GetMountID()
	{
		return (MountID) CustomizationModel.GetSpecificCustomizationID(this.customizationID);
	}
	
	public void SetMountUniqueID(string iMountUniqueID)
	{
		this.mountUniqueID = iMountUniqueID;
	}
	
	public void SetMountHatchEndTime(DateTime iDateTime)
	{
		this.hatchEndTime = iDateTime;
	}
	
	//Override
	public override string ToString()
	{
		// Produces, for example, "MountName(uid) Status:s, stats:[a,b,c,d,e]", with the stats
		// listed in save order.
		return GetMountID().ToString() + "(" + mountUniqueID +") Status:" + mountStatus + ", stats:[" + mountBoostAmount + "," + mountAttackDuration + "," + respawnTime + "," + mountTotalDuration + "," + special + "]";
	}
}
