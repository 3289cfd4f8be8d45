/// <summary>
/// Modifier categories with no explicit values, so Stage is 0 and the default.
/// </summary>
public enum ModifierType
{
    Stage,
    Item,
    Weapon,
    Mount,
    Debuff,
    Other
}
