/// <summary>
/// Kinds of in-app purchase conversion, from customizations to mount trading.
/// </summary>
public enum IAPConvertType
{
    Customization,
    Bank,
    Restore,
    Test,
    LockedCustomization,
    SkipObjective,
    Egg,
    FastHatching,
    Slot,
    LevelUp,
    MountTrading
}
