/*
 * Replaces the base trigger handler with an empty one, so trigger contacts are ignored.
 */
using UnityEngine;

public class SlowGooWeaponDirectorS : WeaponDirectorS
{
  // Do nothing.
  protected override void OnTriggerEnter(Collider iCollider)
  {
  }
}
