/*
 * Checks that switching the player's language to Spanish changes the text lookups, by id and by
 * English text. Where the Spanish file has no entry, the English text is used instead.
 */
using UnityEngine;
using Xunit;

public class LocalizationTests
{
	[Fact]
	public void ChangingTheLanguageGivesItsTextsAndEnglishWhereTheFileHasNone()
	{
		Engine.Reset();
		new GameObject("GameModel").AddComponent<GameModel>();
		Assert.Equal("Yes", LocalizationModel.GetLocalizedString(48));

		// As OptionPanel's flag buttons do.
		GameModel.instance.playerModel.SetOptionLanguage(Language.Spanish);

		Assert.Equal("Sí", LocalizationModel.GetLocalizedString(48));
		Assert.Equal("Monedas", LocalizationModel.GetLocalizedString("Coins"));
		// Id 47 has no Spanish entry, so its English text comes back.
		Assert.Equal("Are you sure you want to quit the game?", LocalizationModel.GetLocalizedString(47));
		Assert.Equal("MAX LEVEL", LocalizationModel.GetLocalizedString("MAX LEVEL"));
		string[] daily = LocalizationModel.GetLocalizedStrings(183);
		Assert.Equal("Juega una carrera", daily[(int)Language.Spanish]);
		// The array is indexed by Language. French is not the chosen language here, yet its slot
		// holds the English text.
		Assert.Equal("Play a Race", daily[(int)Language.French]);
	}
}
