using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The game's texts, read once from GHConst.LOCALIZATION_FILE. Each row is a key (an int id or an
/// English text) followed by one text per Language, in the enum's order. An empty cell falls back
/// to the English text, and a key with no row answers the key itself, so a missing text shows.
/// </summary>
public static class LocalizationModel
{
	private static Dictionary<string, string[]> allTexts;

	public static string GetLocalizedString(int iID)
	{
		return GetLocalizedString(iID.ToString());
	}

	/// <summary>
	/// The text in the player's language; English until the player model exists.
	/// </summary>
	public static string GetLocalizedString(string iKey)
	{
		int language = (int)Language.English;
		if (GameModel.instance != null && GameModel.instance.playerModel != null)
		{
			language = (int)GameModel.instance.playerModel.optionLanguage;
		}
		return GetTexts(iKey)[language];
	}

	/// <summary>
	/// One text per Language, indexed by the enum; the caller may change the copy it gets.
	/// </summary>
	public static string[] GetLocalizedStrings(int iID)
	{
		return (string[])GetTexts(iID.ToString()).Clone();
	}

	private static string[] GetTexts(string iKey)
	{
		if (allTexts == null)
		{
			LoadAllTexts();
		}
		string[] texts;
		if (!allTexts.TryGetValue(iKey, out texts))
		{
			texts = new string[GHConst.LANGUAGE_COUNT];
			for (int i = 0; i < texts.Length; i++)
			{
				texts[i] = iKey;
			}
		}
		return texts;
	}

	private static void LoadAllTexts()
	{
		allTexts = new Dictionary<string, string[]>();
		TextAsset textAsset = Resources.Load(GHConst.LOCALIZATION_FILE, typeof(TextAsset)) as TextAsset;
		string[] rows = textAsset.text.Split('\n');
		// Row 0 is the header.
		for (int r = 1; r < rows.Length; r++)
		{
			string[] cells = GHTool.ParseRow(rows[r]);
			if (cells[0].Length == 0)
			{
				continue;
			}
			string[] texts = new string[GHConst.LANGUAGE_COUNT];
			for (int i = 0; i < texts.Length; i++)
			{
				string text = i + 1 < cells.Length ? cells[i + 1] : string.Empty;
				texts[i] = text.Length > 0 || i == (int)Language.English ? text : texts[(int)Language.English];
			}
			allTexts[cells[0]] = texts;
		}
	}
}
