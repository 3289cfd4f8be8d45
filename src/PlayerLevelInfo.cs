/*
 * Immutable per-level record of speed and acceleration levels, a float coin bonus, an item level
 * for each item kind, and level-up coin and diamond rewards, all set once by the constructor.
 */
using UnityEngine;


public  class PlayerLevelInfo
{
	public PlayerLevelInfo(int iTopSpeed, int iAcceleration, float iCoinBonus, int iWeakProjectileItemLevel, int iStrongProjectileItemLevel, int iCloseCombatItemLevel, int iSpeedBoostItemLevel, int iTrapItemLevel, int iRewardCoins, int iRewardDiamonds){
		topSpeedLevel = iTopSpeed;
		accelerationLevel = iAcceleration;
		coinBonusLevel = iCoinBonus;
		itemLevelWeakProjectile = iWeakProjectileItemLevel;
		itemLevelStrongProjectile = iStrongProjectileItemLevel;
		itemLevelCloseCombat = iCloseCombatItemLevel;
		itemLevelSpeedBoost = iSpeedBoostItemLevel;
		itemLevelTrap = iTrapItemLevel;
		// iRewardCoins is stored in rewardCoin and iRewardDiamonds in rewardDiamonds.
		rewardCoin = iRewardCoins;
		rewardDiamonds = iRewardDiamonds;
	}
	
	public int topSpeedLevel { get; private set; }
	public int accelerationLevel { get; private set; }
	public float coinBonusLevel { get; private set; }

	public int itemLevelWeakProjectile { get; private set; }
	public int itemLevelStrongProjectile { get; private set; }
	public int itemLevelCloseCombat { get; private set; }
	public int itemLevelSpeedBoost { get; private set; }
	public int itemLevelTrap { get; private set; }
	/// <summary>
	/// No constructor parameter sets itemLevelOverPower, so it stays zero.
	/// </summary>
	public int itemLevelOverPower { get; private set; }

	public int rewardCoin { get; private set; }
	public int rewardDiamonds { get; private set; }
}
