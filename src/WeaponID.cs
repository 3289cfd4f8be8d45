/// <summary>
/// Weapon identifiers whose values equal those of the same-named ItemID members, so a cast keeps
/// the name. FastForward, HoverBoard, MummyYarn and Fart have no weapon counterpart, and TinyBolt
/// at 31 has none in ItemID.
/// </summary>
public enum WeaponID
{
    testWeapon = -1,

    none = 0,
    LandMine = 2,
    Goo = 3,
    HomingMissile = 6,
    Chainsaw = 7,
    MountAttack = 12,
    ThrowingAxe = 14,
    MeteorShower = 15,
    ThrowingEgg = 17,
    Fireball = 18,
    BGE = 20,
    Boomerang = 21,
    Yarn = 22,
    ThrowingBone = 23,
    RoboDash = 24,
    BlueShell = 25,
    Poo = 26,
    TinySpider = 27,
    TankBullet = 28,
    MissileSalvo = 30,
    TinyBolt=31,
    VioletMagic = 32,
    Bats = 33,
    NinjaStar = 34,
    SpeederWeapon = 35,
    SlimeGun = 36,
    SuperDash = 37,
    LuchadorPride = 38,

    AlienLazer = 40,
    TurtleEgg = 41,
    OstrichYarn = 42,
    FlyingNimbus = 43,
    Bamboo = 44
}
