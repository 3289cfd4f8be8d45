/*
 * Keeps one boost slot and one acceleration slot for each ModifierType. AddSpeedModifier
 * overwrites the slot for a type with a timed entry. Update counts each entry's duration down,
 * zeroes its slot on expiry, and then sums every slot into the two totals. Start must run before
 * AddSpeedModifier, because it creates the item objects that AddSpeedModifier writes to.
 */
using UnityEngine;
using System;

public class CharacterSpeedModifierScript : MonoBehaviour 
{
	public class SpeedModifierItem
	{
		public float BoostAmount;
		public float AccelerationRate;
		public float Duration;
		public ModifierType Type;
		
		public SpeedModifierItem()
		{
			BoostAmount = 0;
			AccelerationRate = 0;
			Duration = 0;
			Type = ModifierType.Stage;
		}
	}

	/// <summary>
	/// Slots are indexed by (int)ModifierType, so the enum values must run from 0 to this count
	/// minus 1.
	/// </summary>
	public static int MODIFIER_COUNT = Enum.GetNames(typeof(ModifierType)).Length;
	
	SpeedModifierItem[] modifierItems = new SpeedModifierItem[MODIFIER_COUNT];
	float[] BoostAmounts = new float[MODIFIER_COUNT];
	float[] AccelerationRates = new float[MODIFIER_COUNT];
	
	public float TotalBoostAmount { get; protected set; }
	public float TotalAccelerationRate { get; protected set; }

	// Use this for initialization
	protected void Start () 
	{
		for(int i = 0; i < MODIFIER_COUNT; i++)
		{
			modifierItems[i] = new SpeedModifierItem();			
		}
		
		ResetSpeedModifier();		
	}
	
	// Update is called once per frame
	protected void Update () 
	{
		// Update affectors		
		for(int i = 0; i < MODIFIER_COUNT; i++)
		{
			UpdateItem(modifierItems[i]);			
		}
		
		UpdateSpeedModifiers();
	}
	
	protected void UpdateItem(SpeedModifierItem item)
	{
		// A duration of 0 or less never expires, so such a modifier stays until ResetSpeedModifier
		// is called.
		if(item.Duration > 0)
		{
			item.Duration -= Time.deltaTime;
			if(item.Duration <= 0)
			{
				AccelerationRates[(int)item.Type] = 0;
				BoostAmounts[(int)item.Type] = 0;				
			}			
		}
	}

	public void AddSpeedModifier(ModifierType modifierType, float boostAmount, float accelerationRate, float duration )
	{
		int index = (int)modifierType;
		
		// Adding the same type again replaces the earlier values instead of stacking with them.
		BoostAmounts[index] = boostAmount;
		AccelerationRates[index] = accelerationRate;

		modifierItems[index].Type = modifierType;
		modifierItems[index].BoostAmount = boostAmount;
		modifierItems[index].AccelerationRate = accelerationRate;
		modifierItems[index].Duration = duration;
	}
	
	public void UpdateSpeedModifiers()
	{
		TotalBoostAmount = 0.0f;
		TotalAccelerationRate = 0.0f;
		
		for(int i = 0; i < MODIFIER_COUNT; i++)
		{
			TotalBoostAmount += BoostAmounts[i];
			TotalAccelerationRate += AccelerationRates[i];
		}
	}
	
	/// <summary>
	/// Only the amounts are cleared. Item durations keep counting down and later zero slots that
	/// are already zero.
	/// </summary>
	public void ResetSpeedModifier()
	{
		TotalBoostAmount = 0.0f;
		TotalAccelerationRate = 0.0f;
		
		for(int i = 0; i < MODIFIER_COUNT; i++)
		{
			BoostAmounts[i] = 0.0f;
			AccelerationRates[i] = 0.0f;			
		}
	}	
}
