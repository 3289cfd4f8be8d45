/// <summary>
/// Level-up reward kinds, from none at 0 through rewardDiamonds at 10.
/// </summary>
public enum LevelUpRewardType
{      
    none = 0, 
    
    acceleration,

    topSpeed,

    coin,

    weakProjectile,

    strongProjectile,

    closeCombat,

    trap,

    speedBoost,

    rewardCoins,

    rewardDiamonds
}
