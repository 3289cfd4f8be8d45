/*
 * Flip and rotation flags set bits 24 to 26 and combine with bitwise OR, leaving the low 24 bits
 * clear.
 */
using UnityEngine;

#region Serialized

[System.Flags]
public enum tk2dTileFlags {
  None    = 0x00000000,
  FlipX   = 0x01000000,
  FlipY   = 0x02000000,
  Rot90   = 0x04000000,
}

#endregion
