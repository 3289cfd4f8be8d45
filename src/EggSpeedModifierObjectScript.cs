/*
 * Slows players who stand in a goo patch, tracking each player by network view ID. OnTriggerEnter
 * only plays a goo sound on clients. OnTriggerStay does the work on every physics step a player
 * stays inside: it caches the player's CharacterStateOPS in the inherited characterState map and
 * sets a per-player flag once the player comes within beginSlowDownDeltaThreshold vertically. On
 * that first set it starts the goo-walk animation, and from then on it reapplies a Stage speed
 * modifier each step. Start must run before any trigger callback, because it creates the flag map.
 */
using System.Collections.Generic;
using uLink;
using UnityEngine;
using Network = uLink.Network;

public class EggSpeedModifierObjectScript : SpeedModifierObjectScript {
    /// <summary>
    /// Largest vertical distance, in world units, between player and goo at which the slowdown
    /// first starts and at which it is applied at full strength.
    /// </summary>
    public float beginSlowDownDeltaThreshold;

    /// <summary>
    /// Per-player flag that this class sets to true once and never clears. A player whose slowdown
    /// has begun keeps being slowed while inside the trigger, even when higher than the threshold.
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
            // Nothing happens for a player when IsClientOwner reports true for that view ID.
            if (IsClientOwner(playerViewID) == false) {
                if (!characterState.ContainsKey(playerViewID))
                    characterState.Add(playerViewID, iCollider.gameObject.GetComponent<CharacterStateOPS>());

                if (!characterState.ContainsKey(playerViewID))
                    return;

                var currentCharacterState = characterState[playerViewID];
                CharacterAnimationOP currentCharacterAnimation = iCollider.gameObject.GetComponent<CharacterAnimationOP>();

                // Respawning and invulnerable players are skipped before the flag is created, so
                // they neither start nor receive the slowdown.
                if (currentCharacterState.characterState == CharacterState.respawning)
                    return;

                if (currentCharacterState.IsCharacterInvulnerable())
                    return;

                if (!characterSlowHasBegun.ContainsKey(playerViewID))
                    characterSlowHasBegun[playerViewID] = false;

                // check if player is above(since goo is only one at spawn) goo.
                float deltaY = Mathf.Abs(iCollider.transform.position.y - transform.position.y);
                // The flag makes this branch run only on a player's first qualifying step, so the
                // animation and goo rotation below happen once per player.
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
                        // The rotation is reset first so that -transform.up in the raycast points
                        // straight down. The goo then takes the rotation of whatever the ray hits
                        // within 10 units below a point 1 unit above it.
                        gameObject.transform.rotation = Quaternion.identity;

                        Vector3 rayPos = transform.position + new Vector3(0, 1f, 0);
                        RaycastHit hit;
                        bool onDiagonal = false;
                        if (Physics.Raycast(rayPos, -transform.up, out hit, 10f)) {
                            gameObject.transform.rotation = hit.transform.rotation;
                            // Any ground rotation other than identity counts as a slope and
                            // selects the diagonal goo walk.
                            if (hit.transform.rotation != Quaternion.identity)
                            {
                                onDiagonal = true;
                                print("Diagoanal ");
                            }
                        }

                        currentCharacterAnimation.DoGooWalk(onDiagonal);
                    }
                }

                // Example with threshold 0.5: a player 0.3 above gets the full SpeedModifier and
                // AccelerationModifier, and one 0.8 above gets 75% of each. The modifier is
                // reissued with a 0.5-second duration on every step the player stays inside.
                if (characterSlowHasBegun[playerViewID]) {
                    float yModifier = 1f;
                    if (deltaY <= beginSlowDownDeltaThreshold)
                        yModifier = 1.0f;
                    else
                        yModifier = 0.75f;
                    currentCharacterState.AddSpeedModifier(ModifierType.Stage,
                        SpeedModifier * yModifier, AccelerationModifier * yModifier, 0.5f);
                }

            }
        }
    }
}
