using System;
using System.Collections.Generic;

/// <summary>
/// Egg pack ids as sent in buy_egg_pack: per egg type one egg, then the 5 and 10 egg packs. The
/// order is the index of MountModel's price table.
/// </summary>
public sealed class EggPack
{
	public const string White = "White";
	public const string White1 = "White1";
	public const string White2 = "White2";
	public const string Golden = "Golden";
	public const string Golden1 = "Golden1";
	public const string Golden2 = "Golden2";
	public const string Legendary = "Legendary";
	public const string Legendary1 = "Legendary1";
	public const string Legendary2 = "Legendary2";

	private static readonly string[] allEggPackIDs = new string[]{White, White1, White2, Golden, Golden1, Golden2, Legendary, Legendary1, Legendary2};
	// Three packs per egg type, in the order of allEggPackIDs.
	private static readonly string[] eggPackEggTypes = new string[]{EggType.White, EggType.Golden, EggType.Legendary};

	public static List<string> GetAllEggPackIDs()
	{
		return new List<string>(allEggPackIDs);
	}

	public static int GetEggPackIndex(string eggPackID)
	{
		return Array.IndexOf(allEggPackIDs, eggPackID);
	}

	public static string GetEggPackEggType(string iEggPackID)
	{
		return eggPackEggTypes[GetEggPackIndex(iEggPackID) / 3];
	}
}
