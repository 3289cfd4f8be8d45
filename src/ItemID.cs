/// <summary>
/// Item identifiers with explicit, gapped values. testItem is -1 and none is 0, while 1, 4, 5, 8 to
/// 11, 16 and 31 are unassigned. Each member keeps its number wherever it sits in the list.
/// </summary>
public enum ItemID
{
  testItem = -1,

  none = 0,
  LandMine = 2,
  Goo = 3,
  HomingMissile = 6,
  Chainsaw = 7,
  MountAttack = 12,
  FastForward = 13,
  ThrowingAxe = 14,
  MeteorShower = 15,
  ThrowingEgg = 17,
  Fireball = 18,
  HoverBoard = 19,
  BGE = 20,
  Boomerang = 21,
  Yarn = 22,
  ThrowingBone = 23,
  RoboDash = 24,
  BlueShell = 25,
  Poo = 26,
  TinySpider = 27,
  TankBullet = 28,
  MummyYarn = 29,
  MissileSalvo = 30,
  VioletMagic = 32,
  Bats = 33,
  NinjaStar = 34,
  SpeederWeapon = 35,
  SlimeGun = 36,
  SuperDash = 37,
  LuchadorPride = 38,
  Fart = 39,
  AlienLazer = 40,
  TurtleEgg = 41,
  OstrichYarn = 42,
  FlyingNimbus = 43,
  Bamboo = 44,
}
