/*
 * Declares a check of whether an implementer uses a given sprite collection, plus a forced
 * rebuild.
 */
using UnityEngine;

namespace tk2dRuntime {
  public interface ISpriteCollectionForceBuild
  {
    bool UsesSpriteCollection(tk2dSpriteCollectionData spriteCollection);
    void ForceBuild();
  }
}
