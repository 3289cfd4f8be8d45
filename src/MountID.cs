/// <summary>
/// Mount identifiers, implicitly numbered: none is 0, Caterpillar 1, and so on to Panda at 25.
/// Inserting a member renumbers every one after it.
/// </summary>
public enum MountID
{
    none = 0,
    Caterpillar,
    Dragon,
    Dino,
    BabyLoo,
    Car,
    Tank,
    PurpleDino,
    Football,
    Zombie,
    Spacecraft,
    Spider,
    LadyBug,
    Mummy,
    Bee,
    Bulk,
    Santa,
    Unicorn,
    Speeder,
    Alpaca,
    Ostrich,
    Wheelchair,
    Joshi,
    Turtle,
    Cthulhu,
    Panda
}
