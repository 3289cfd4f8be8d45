/*
 * Applies a Stage slowdown to players standing in goo dropped by the goo weapon. Each player is
 * tracked by network view ID in the inherited characterState map and a local flag map that Start
 * creates. OnTriggerEnter plays the goo sound on clients. OnTriggerStay sets the flag when the
 * player first comes close enough vertically, starts the goo-walk animation at that moment, and
 * then reapplies the modifier for Duration seconds on every step.
 */
using System.Collections.Generic;
using uLink;
using UnityEngine;
using Network = uLink.Network;

public class GooSpeedModifierObjectScript : SpeedModifierObjectScript {
    public float beginSlowDownDeltaThreshold;

    /// <summary>
    /// Per-player flag; this class sets it once and never clears it, so the slowdown continues for
    /// the whole stay once it has begun.
    /// </summary>
    protected Dictionary<NetworkViewID, bool> characterSlowHasBegun;

    // Use this for initialization
    protected override void Start() {
        base.Start();
        characterSlowHasBegun = new Dictionary<NetworkViewID, bool>(GHConst.MAX_PLAYERS);
    }

    protected void OnTriggerEnter(Collider iCollider) {
        if (iCollider.tag == "Player") {
            NetworkViewID playerViewID = iCollider.uLinkNetworkView().viewID;
            if (IsClientOwner(playerViewID) == false && Network.isClient) {
                SoundManager.instance.PlaySound(SoundEnum.GooSound, gameObject, 0.7f);
            }
        }
    }

    protected override void OnTriggerStay(Collider iCollider) {
        if (iCollider.tag == "Player") {
            NetworkViewID playerViewID = iCollider.uLinkNetworkView().viewID;
            // Players for whom IsClientOwner is true are ignored.
            if (IsClientOwner(playerViewID) == false) {
                if (!characterState.ContainsKey(playerViewID))
                    characterState.Add(playerViewID, iCollider.gameObject.GetComponent<CharacterStateOPS>());

                if (!characterState.ContainsKey(playerViewID))
                    return;

                var currentCharacterState = characterState[playerViewID];
                CharacterAnimationOP currentCharacterAnimation = iCollider.gameObject.GetComponent<CharacterAnimationOP>();

                // Respawning or invulnerable players are skipped before their flag is set.
                if (currentCharacterState.characterState == CharacterState.respawning)
                    return;

                if (currentCharacterState.IsCharacterInvulnerable())
                    return;

                if (!characterSlowHasBegun.ContainsKey(playerViewID))
                    characterSlowHasBegun[playerViewID] = false;

                // check if player is above(since goo is only one at spawn) goo.
                float deltaY = Mathf.Abs(iCollider.transform.position.y - transform.position.y);
                // Runs only on the first qualifying step for a player, so the goo rotation and
                // animation happen once per player.
                if (!characterSlowHasBegun[playerViewID] && deltaY <= beginSlowDownDeltaThreshold) {
                    characterSlowHasBegun[playerViewID] = true;

                    // Goo Walk animation
                    if (currentCharacterAnimation != null &&
                       currentCharacterState.IsCharacterMounted() == false &&
                       currentCharacterAnimation.isHoldingItem == false &&
                       currentCharacterAnimation.isTiedUp == false &&
                       currentCharacterAnimation.isTransformedToDogRun == false &&
                       currentCharacterAnimation.isOnHoverBoard == false &&
                       currentCharacterAnimation.isWalkingOnGoo == false) {
                        // The rotation is reset first so that -transform.up points straight down
                        // for the ray. The ray starts 1 unit above the goo and reaches 10 units.
                        gameObject.transform.rotation = Quaternion.identity;

                        Vector3 rayPos = transform.position + new Vector3(0, 1f, 0);
                        RaycastHit hit;
                        bool onDiagonal = false;
                        if (Physics.Raycast(rayPos, -transform.up, out hit, 10f))
                        {
                            gameObject.transform.rotation = hit.transform.rotation;
                            // Any non-identity ground rotation selects the diagonal goo walk.
                            if (hit.transform.rotation != Quaternion.identity)
                                onDiagonal = true;
                        }

                        currentCharacterAnimation.DoGooWalk(onDiagonal);
                    }
                }

                if (characterSlowHasBegun[playerViewID]) {
                    float yModifier = 1f;
                    // Within the threshold the modifier is full strength; beyond it, for example
                    // 0.8 above with a threshold of 0.5, both modifiers are scaled to 75%.
                    if (deltaY <= beginSlowDownDeltaThreshold)
                        yModifier = 1.0f;
                    else
                        yModifier = 0.75f;
                    currentCharacterState.AddSpeedModifier(ModifierType.Stage,
                        SpeedModifier * yModifier, AccelerationModifier * yModifier, Duration);
                }

            }
        }
    }
}
