//This enum defines possible Sounds related to SoundManager.

public enum SoundEnum
{
    /// <summary>
    /// none takes 0 implicitly, so it is the value an unassigned SoundEnum field holds, and each
    /// later member counts up by one from it.
    /// </summary>
    none,
    CoinSound,
    ItemBoxCollectSound,
    ItemBoxRandomSound,
    UseItemSound,
    ClickButtonSound,
    GoSound,
    PlayerDeathSound,
    JumpSound,
    DoubleJumpSound,
    MountJumpSound,
    MountDoubleJumpSound,
    MountLandSound,
    ChainsawOnSound,
    ChainsawCutSound,
    ChainsawIdleSound,
    MissileFlyingSound,
    TurboSound,
    FireworkSound,
    PurchaseSound,
    Beep1Sound,
    Beep2Sound,
    Swing1Sound,
    Swing2Sound,
    Swing3Sound,
    Impact1Sound,
    Explosion1Sound,
    MountAttackSound,
    PurchaseParticleSystemSound,
    MountDisappearSound,
    PressItemButtonSound,
    NotificationSoundLoud,
    NotificationSoundQuiet,
    AxeCutSound,
    TieUpSound,
    Fart1Sound,
    Puke1Sound,
    Dizzy1Sound,
    Punch1,
    Punch2,
    GooSound,
    JuicySplatSound,
    EggHatchingSound,
    /// <summary>
    /// SpeederExplode is 43. A sound added after it leaves every earlier value unchanged, but one
    /// inserted mid-list shifts all that follow.
    /// </summary>
    SpeederExplode,

}
