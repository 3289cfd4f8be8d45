using System;

/// <summary>
/// The file GameModel keeps on the device: every player's save dictionary as one JSON string keyed
/// by login name, the last login, and the save count that picks the newest of the rotating files.
/// </summary>
[Serializable]
public class MasterSaveFile
{
	public int saveCount;
	public string lastLoginName = string.Empty;
	// A new file is of this version, so a fresh install is not taken for an update.
	public string lastSavedVersion = GameModel.appVersion;
	public string allPlayerSaveFilesString = string.Empty;

	/// <summary>
	/// Written to the file the player's save count picks, so the files are overwritten in turn.
	/// </summary>
	public void Save()
	{
		SaveLoad.WriteSaveFile(GameModel.instance.GetSaveFileName(), this, typeof(MasterSaveFile));
	}
}
