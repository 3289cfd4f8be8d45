/*
 * Extends weapon animation with one explosion prefab reference.
 */
using UnityEngine;

public class AirMineWeaponAnimationOP : WeaponAnimationOP 
{
	/// <summary>
	/// Public, so Unity serializes it and shows it in the inspector.
	/// </summary>
	public GameObject explosionPSPrefab;
}
