/*
 * Wraps a mount with a slot index and weighs the slot as hatch end time over current server time,
 * both in seconds since DateTime.MinValue, or 999 when there is no mount.
 */
using System;
using UnityEngine;


public class MountSlotInfo
{
	public MountSlotInfo(MountInfo iMountInfo)
	{
		mountInfo = iMountInfo;
	}
	
	public int slotIndex
	{
		get;
		private set;
	}
	
	public MountInfo mountInfo
	{
		get;
		private set;
	}
	
	public double GetSlotWeight()
	{
		if (mountInfo == null)
		{
			return 999.0f;
		}

        double weight = 0.0;

        weight = (mountInfo.hatchEndTime - DateTime.MinValue).TotalSeconds /
						 (ServerVarsModel.instance.GetCurrentServerTime() - DateTime.MinValue).TotalSeconds;

        return weight;
	}
	
	public void SetSlotIndex(int iIndex)
	{
		slotIndex = iIndex;
	}
}
