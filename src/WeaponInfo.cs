using UnityEngine;

//WeaponInfo will hold the weaponID, associated itemID, the reactionID, and any properties for that weapon per level
public class WeaponInfo
{
  public WeaponInfo(WeaponID weaponID, ItemID itemID, ReactionID reactionID, float[] respawnTime)
  {
    this.weaponID = weaponID;
    this.itemID = itemID;
    this.reactionID = reactionID;
    // The array is stored as given, not copied, so later changes to the caller's array show here.
    this.respawnTime = respawnTime;
  }

  public WeaponID weaponID{get; private set;}
  public ItemID itemID{get; private set;}
  public ReactionID reactionID{get; private set;}
  public float[] respawnTime{get; private set;}
}
