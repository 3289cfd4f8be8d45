/*
 * Holds one character's chosen look: base character, clothes, head and face accessories, trail,
 * balloon accessory and a MountInfo. An instance can be built from explicit IDs, copied from
 * another instance, or rebuilt from a saved dictionary or JSON string. ConvertToSaveDictionary and
 * ConvertToJSON write the saved form, keyed by CustomizationType names with string values.
 * SetCustomization and GetCustomizationIDByType translate between a combined customization ID and
 * the per-type enum values through CustomizationModel, and hand the mount case to MountInfo. The
 * balloon accessory is set only by the constructors that take it; the save, load, ToString and
 * SetCustomization paths leave it out.
 */
using UnityEngine;
using System.Collections.Generic;
using MiniJSON;

public class CharacterLookInfo
{	
    public BaseCharacterID baseCharacterID;
    public ClothID clothID;        
    public HeadAccessoryID headAccessoryID;
    public FaceAccessoryID faceAccessoryId;
    public TrailID trailID;
	public BalloonAccessoryID balloonAccessoryID;
	public MountInfo mountInfo;

    public CharacterLookInfo( BaseCharacterID     iBaseCharacterID,
                        ClothID             iClothID, 
                        HeadAccessoryID     iHeadAccessoryID, 
                        FaceAccessoryID     iFaceAccessoryId,
                        TrailID             iTrailID,
						BalloonAccessoryID iBalloonAccessoryID, 
                        MountID             iMountID)
    {
        baseCharacterID = iBaseCharacterID;
        clothID = iClothID;        
        headAccessoryID = iHeadAccessoryID;
        faceAccessoryId = iFaceAccessoryId;
        trailID = iTrailID;
        balloonAccessoryID = iBalloonAccessoryID;

        // The mount is stored as a MountInfo built from the bare ID, so both ID constructors end
        // with the same field type.
        mountInfo = new MountInfo(iMountID);
    }

	public CharacterLookInfo( BaseCharacterID     iBaseCharacterID,
	                         ClothID             iClothID, 
	                         HeadAccessoryID     iHeadAccessoryID, 
	                         FaceAccessoryID     iFaceAccessoryId,
	                         TrailID             iTrailID,
	                         BalloonAccessoryID iBalloonAccessoryID, 
	                         MountInfo             iMountInfo)
	{
		baseCharacterID = iBaseCharacterID;
		clothID = iClothID;        
		headAccessoryID = iHeadAccessoryID;
		faceAccessoryId = iFaceAccessoryId;
		trailID = iTrailID;
		balloonAccessoryID = iBalloonAccessoryID;
		
		mountInfo = iMountInfo;
	}
	
	public CharacterLookInfo(CharacterLookInfo iCharacterLookInfo)
	{
		// A null source leaves every field at its default value instead of throwing.
		if (iCharacterLookInfo == null)
		{
			return;
		}
		baseCharacterID = iCharacterLookInfo.baseCharacterID;
		clothID = iCharacterLookInfo.clothID;
		headAccessoryID = iCharacterLookInfo.headAccessoryID;
		faceAccessoryId = iCharacterLookInfo.faceAccessoryId;
		trailID = iCharacterLookInfo.trailID;
		balloonAccessoryID = iCharacterLookInfo.balloonAccessoryID;
		
		mountInfo = iCharacterLookInfo.mountInfo;
	}
	
	public CharacterLookInfo(Dictionary<string,object> iSaveDictionary)
	{
		LoadFromSavedDictionary(iSaveDictionary);
	}
	
	public CharacterLookInfo(string iJSONString)
	{
		// Json.Deserialize is cast with "as", so JSON that is not an object yields a null
		// dictionary, and the first lookup in LoadFromSavedDictionary then throws.
		Dictionary<string,object> tempSaveDictionary = Json.Deserialize(iJSONString) as Dictionary<string, object>;
		LoadFromSavedDictionary(tempSaveDictionary);
	}
	
	private void LoadFromSavedDictionary(Dictionary<string, object> iSaveDictionary)
	{
		// BaseCharacter and Clothes are required keys, and the indexer throws if either is
		// missing. Each saved value is a combined customization ID. Appending "" lets int.Parse
		// accept a stored string or a number, and GetSpecificCustomizationID then maps the
		// combined ID to the per-type enum.
		baseCharacterID = (BaseCharacterID)CustomizationModel.GetSpecificCustomizationID(int.Parse(iSaveDictionary[CustomizationType.BaseCharacter.ToString()] + ""));
		clothID = (ClothID)CustomizationModel.GetSpecificCustomizationID(int.Parse(iSaveDictionary[CustomizationType.Clothes.ToString()] + ""));
		
		// The head accessory, face accessory and trail keys are optional; a missing key leaves
		// that field at its enum default.
		if (iSaveDictionary.ContainsKey(CustomizationType.HeadAccessory.ToString()))
		{
			headAccessoryID = (HeadAccessoryID)CustomizationModel.GetSpecificCustomizationID(int.Parse(iSaveDictionary[CustomizationType.HeadAccessory.ToString()] + ""));
		}
		if (iSaveDictionary.ContainsKey(CustomizationType.FaceAccessory.ToString()))
		{
			faceAccessoryId = (FaceAccessoryID)CustomizationModel.GetSpecificCustomizationID(int.Parse(iSaveDictionary[CustomizationType.FaceAccessory.ToString()] + ""));
		}
		if (iSaveDictionary.ContainsKey(CustomizationType.Trail.ToString()))
		{
			trailID = (TrailID)CustomizationModel.GetSpecificCustomizationID(int.Parse(iSaveDictionary[CustomizationType.Trail.ToString()] + ""));
		}

		// When there is no Mount key, mountInfo is left unset by this method. The value is read
		// with "as", so a non-dictionary entry passes null to the MountInfo constructor.
		if (iSaveDictionary.ContainsKey(CustomizationType.Mount.ToString()) == true)
		{
			mountInfo = new MountInfo(iSaveDictionary[CustomizationType.Mount.ToString()] as Dictionary<string,object>);
		}
	}
	
	public Dictionary<string, object> ConvertToSaveDictionary()
	{
		Dictionary<string, object> tempDictionary = new Dictionary<string, object>();
		
		// Values are written as strings, and the load path reads them back through int.Parse, so a
		// save and load round trip restores the same IDs. The mount is stored as a nested
		// dictionary from MountInfo.
		tempDictionary[CustomizationType.BaseCharacter.ToString()] = CustomizationModel.GetCustomizationID(baseCharacterID) + "";
		tempDictionary[CustomizationType.Clothes.ToString()] = CustomizationModel.GetCustomizationID(clothID) + "";
		tempDictionary[CustomizationType.FaceAccessory.ToString()] = CustomizationModel.GetCustomizationID(faceAccessoryId) + "";
		tempDictionary[CustomizationType.HeadAccessory.ToString()] = CustomizationModel.GetCustomizationID(headAccessoryID) + "";
		tempDictionary[CustomizationType.Mount.ToString()] = mountInfo.ConvertToSavedDictionary ();
		tempDictionary[CustomizationType.Trail.ToString()] = CustomizationModel.GetCustomizationID(trailID) + "";
		
		return tempDictionary;
	}
	
	public override string ToString()
	{
		// Prints the enum values, not combined customization IDs, followed by the mount's ID and
		// unique ID; the balloon accessory is not included.
		return baseCharacterID + "," + clothID + "," + headAccessoryID + "," + faceAccessoryId + "," + trailID + "," + mountInfo.GetMountID () + "," + mountInfo.mountUniqueID;
	}
	
	public void SetCustomization(int iCustomizationID)
	{
		// The type is taken from the combined ID itself. That ID is then narrowed to the per-type
		// value, except for mounts, where MountInfo receives the whole combined ID. Types not
		// listed below are ignored.
		CustomizationType tempType = CustomizationModel.GetCustomizationType(iCustomizationID);
		
		if (tempType == CustomizationType.BaseCharacter)
		{
			baseCharacterID = (BaseCharacterID)CustomizationModel.GetSpecificCustomizationID(iCustomizationID);
		}
		else if (tempType == CustomizationType.Clothes)
		{
			clothID = (ClothID)CustomizationModel.GetSpecificCustomizationID(iCustomizationID);
		}
		else if (tempType == CustomizationType.FaceAccessory)
		{
			faceAccessoryId = (FaceAccessoryID)CustomizationModel.GetSpecificCustomizationID(iCustomizationID);
		}
		else if (tempType == CustomizationType.HeadAccessory)
		{
			headAccessoryID = (HeadAccessoryID)CustomizationModel.GetSpecificCustomizationID(iCustomizationID);
		}
		else if (tempType == CustomizationType.Mount)
		{
			mountInfo.SetCustomizationID(iCustomizationID);
		}
		else if (tempType == CustomizationType.Trail)
		{
			trailID = (TrailID)CustomizationModel.GetSpecificCustomizationID(iCustomizationID);
		}
	}
	
	public void SetMountInfo(MountInfo iMountInfo)
	{
		mountInfo = iMountInfo;
	}
	
	public int GetCustomizationIDByType(CustomizationType iCustomizationType)
	{
		// Stays 0 for any type that has no branch below.
		int returnValue = 0;
		
		if (iCustomizationType == CustomizationType.BaseCharacter)
		{
			returnValue = CustomizationModel.GetCustomizationID(baseCharacterID);
		}
		else if (iCustomizationType == CustomizationType.Clothes)
		{
			returnValue = CustomizationModel.GetCustomizationID(clothID);
		}
		else if (iCustomizationType == CustomizationType.FaceAccessory)
		{
			returnValue = CustomizationModel.GetCustomizationID(faceAccessoryId);
		}
		else if (iCustomizationType == CustomizationType.HeadAccessory)
		{
			returnValue = CustomizationModel.GetCustomizationID(headAccessoryID);
		}
		else if (iCustomizationType == CustomizationType.Mount)
		{
			// The mount's combined ID is read straight from MountInfo, rather than rebuilt through
			// CustomizationModel as the other types are.
			returnValue = mountInfo.customizationID;
		}
		else if (iCustomizationType == CustomizationType.Trail)
		{
			returnValue = CustomizationModel.GetCustomizationID(trailID);
		}
		
		return returnValue;
	}

	public string ConvertToJSON()
	{
		// Serializes the same dictionary that ConvertToSaveDictionary builds, so the string can be
		// passed back to the string constructor.
		string returnString = Json.Serialize(ConvertToSaveDictionary ());
		return returnString;
	}
}
