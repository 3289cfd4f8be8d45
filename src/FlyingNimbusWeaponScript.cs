/*
 * Puts the owner on a hover-board cloud with a timed speed boost, and the cloud's stick strikes
 * rival players it touches. Initialize sends GetOnCloud to every peer and schedules removal.
 * Contacts go through AttackPlayer, which runs the stick animation and, on the server only, sends
 * FlyingNimbusAttack to stun the target on all peers. The owner's death, incapacitation or
 * finishing the race ends the weapon early, and OnDestroy undoes the cloud, the delegate
 * subscriptions and the stick.
 */
using uLink;
using UnityEngine;
using Network = uLink.Network;
using System.Collections;
using System.Collections.Generic;

public class FlyingNimbusWeaponScript : WeaponScript {

    /// <summary>
    /// Per-level values; each is read through GetFloatFromLeveledArray with the weapon level.
    /// </summary>
    public float[] BoostAmount;
    public float[] BoostAcceleration;
    public float[] BoostTime;

    public ParticleSystem boostPS;
    public ParticleSystem trailPS;
    public AudioClip startSound;
    public AudioClip attackSound;

    public GameObject destroyPSPrefab;
    public GameObject cloudPrefab;
    private GameObject cloudGO;

    public GameObject stickGO;
    public GameObject attackPSPrefab;
    /// <summary>
    /// True for 0.3 s per strike (0.1 s move plus 0.2 s pause), during which further contacts are
    /// ignored.
    /// </summary>
    private bool isAttacking = false;

    private Vector3 stickInitialPos = Vector3.zero;
    private bool doIdleAnimation = true;

    /// <summary>
    /// Static, so the cache from player object to CharacterStateOPS is shared by every nimbus
    /// instance. A null component is cached too.
    /// </summary>
    private static Dictionary<GameObject, CharacterStateOPS> playerState = new Dictionary<GameObject, CharacterStateOPS>();

    public override void Initialize(GameObject OwnerCharacter, int WeaponLevel) {
        base.Initialize(OwnerCharacter, WeaponLevel);
        float boostAmount = GetFloatFromLeveledArray(BoostAmount, weaponLevel);
        float boostAcceleration = GetFloatFromLeveledArray(BoostAcceleration, weaponLevel);
        float boostTime = GetFloatFromLeveledArray(BoostTime, weaponLevel);

        // The level values are sent to all peers so each one applies the same boost and spawns its
        // own cloud.
        this.uLinkNetworkView().RPC("GetOnCloud", RPCMode.All, boostAmount, boostAcceleration, boostTime);

        // Passes boostTime, the same duration given to the speed modifier.
        DestroyThisWeapon(boostTime);
    }

    [RPC]
    public void GetOnCloud(float boostAmount, float boostAcceleration, float boostTime) {

        if (ownerStateOPS != null) {
            ownerStateOPS.AddSpeedModifier(ModifierType.Weapon, boostAmount, boostAcceleration, boostTime);
        }

        if (ownerAnimationOP != null) {
            cloudGO = Instantiate(cloudPrefab, Vector3.zero, Quaternion.identity) as GameObject;
            ownerAnimationOP.GetOnHoverBoard(cloudGO);
        }

        if (SoundManager.instance != null) {
            SoundManager.instance.PlaySound(SoundEnum.TurboSound, gameObject);
        }
    }

    private void Awake() {
        if (stickGO != null) {
            // Cached in Awake so the idle bob oscillates around the stick's prefab pose.
            stickInitialPos = stickGO.transform.localPosition;
        }
    }

    protected override void Start() {
        base.Start();

        if (ownerCharacter != null) {
            transform.parent = ownerCharacter.transform;
        }

        if (ownerStateOPS != null) {
            // Any of these three owner events ends the weapon early through
            // DestroyThisWeaponHandler; OnDestroy removes the subscriptions.
            ownerStateOPS.playerDeathDelegate += DestroyThisWeaponHandler;
            ownerStateOPS.playerIncapacitatedDelegate += DestroyThisWeaponHandler;
            ownerStateOPS.playerFinishedRaceDelegate += DestroyThisWeaponHandler;
        }

        if (SoundManager.instance != null) {
            SoundManager.instance.PlaySound(startSound, gameObject);
        }
    }

    protected override void Update() {

        if (stickGO != null && doIdleAnimation) {

            // The stick bobs ±1 unit vertically with a 4 s period and tilts about z between 40 and
            // 100 degrees with an 8 s period. Lerping by deltaTime*10 smooths it toward those
            // targets.
            Vector3 targetPos = stickInitialPos + (1f * Vector3.up * Mathf.Sin(Time.time * Mathf.PI * 0.5f));
            Quaternion targetRot = Quaternion.Euler(Vector3.forward * (30 * Mathf.Sin(Time.time * Mathf.PI * 0.25f) + 70));

            stickGO.transform.localPosition = Vector3.Lerp(stickGO.transform.localPosition, targetPos, Time.deltaTime * 10);
            stickGO.transform.localRotation = Quaternion.Lerp(stickGO.transform.localRotation, targetRot, Time.deltaTime * 10);
        }


    }

    public override void OnDestroy() {

        // Cleanup is skipped when the application is exiting.
        if (isAppExiting)
            return;

        if (ownerStateOPS != null) {
            ownerStateOPS.playerDeathDelegate -= DestroyThisWeaponHandler;
            ownerStateOPS.playerIncapacitatedDelegate -= DestroyThisWeaponHandler;
            ownerStateOPS.playerFinishedRaceDelegate -= DestroyThisWeaponHandler;
        }

        if (ownerAnimationOP != null && cloudGO != null) {
            ownerAnimationOP.GetOffHoverBoard();
            Destroy(cloudGO);
        }

        if (destroyPSPrefab != null) {
            GameObject psGO = Instantiate(destroyPSPrefab, transform.position + Vector3.back, Quaternion.identity) as GameObject;
        }

        // The stick is destroyed explicitly because the attack animation can leave it unparented,
        // and then it would not go with the weapon.
        if (stickGO != null) {
            Destroy(stickGO);
        }

        base.OnDestroy();
    }

    protected override void OnTriggerEnter(Collider iCollider) {
        // Entry reuses the stay logic, so a rival is checked on contact and on every later step.
        // isAttacking and playersHit stop repeated strikes.
        OnTriggerStay(iCollider);
    }

    private void OnTriggerStay(Collider iCollider) {
        if (iCollider.gameObject.tag == "Player") {
            AttackPlayer(iCollider.gameObject);
        }
    }

    public override void AttackPlayer(GameObject Player) {
        if (isAttacking)
            return;

        if (Player == ownerCharacter)
            return;

        // Looks up the component once per player object and stores it in the static cache.
        if (!playerState.ContainsKey(Player)) {
            playerState[Player] = Player.GetComponent<CharacterStateOPS>();
        }

        if (playerState[Player] == null)
            return;

        if (playerState[Player].IsCharacterInvulnerable())
            return;

        if (playersHit.Contains(playerState[Player].networkView.viewID))
            return;

        StartCoroutine(DoAttackAnimation(Player));

        // A mounted player is dismounted instead of killed.
        if (playerState[Player].IsCharacterMounted()) {
            DismountPlayer(Player);
        }
        else {
            KillPlayer(Player);
        }

        // The view ID is recorded after the strike so this player is skipped by later contacts.
        playersHit.Add(playerState[Player].networkView.viewID);

        if (canHitMultipleTimes) {
            StartCoroutine(DoWeaponCooldown(Player));
        }

        if (destroyOnHit) {
            DestroyThisWeapon();
        }
    }

    private IEnumerator DoAttackAnimation(GameObject playerHit) {
        Transform originalParent = null;

        isAttacking = true;
        doIdleAnimation = false;

        float attackTime = 0.1f;
        float timeBetweenAttacks = 0.2f;

        if (stickGO != null) {
            originalParent = stickGO.transform.parent;
            // Unparented so the stick moves in world space, independent of the owner, during the
            // strike.
            stickGO.transform.parent = null;
            // The stick faces the target. The x and y components of the look rotation are zeroed
            // before it is applied.
            Quaternion rot = Quaternion.LookRotation(playerHit.transform.position - stickGO.transform.position, Vector3.up);
            rot.x = 0;
            rot.y = 0;
            stickGO.transform.rotation = rot;
            GHTool.MoveTo(stickGO, playerHit.transform.localPosition, attackTime);
        }

        yield return new WaitForSeconds(attackTime);

        if (stickGO != null) {
            stickGO.transform.parent = originalParent;
            doIdleAnimation = true;
        }

        if (attackPSPrefab != null) {
            Instantiate(attackPSPrefab, playerHit.transform.position + Vector3.back, Quaternion.identity);
        }

        if (SoundManager.instance != null) {
            SoundManager.instance.PlaySound(attackSound, gameObject);
        }

        yield return new WaitForSeconds(timeBetweenAttacks);


        isAttacking = false;
    }

    public override void KillPlayer(GameObject Player) {
        if (Player == null)
            return;

        // Only the server counts the kill and sends the stun; on clients the strike is only the
        // animation and sound.
        if(Network.isClient)
            return;

        ServerLogic.instance.IncrementPlayerKillCount(ownerViewID, WeaponID.FlyingNimbus);
        this.uLinkNetworkView().RPC("FlyingNimbusAttack", RPCMode.All, Player.uLinkNetworkView().viewID);
    }

    [RPC]
    public void FlyingNimbusAttack(NetworkViewID targetViewID) {
        // The view ID is resolved through the server or client registry depending on this peer's
        // role.
        GameObject Player = Network.isServer ? ServerLogic.instance.GetCharacterFromViewID(targetViewID) : ClientLogic.instance.GetCharacterFromViewID(targetViewID);

        if (Player != null) {
            // Tumble.
            float stunTime = GetRespawnTime();
            // Stuns with a forward trip and -2 speed and acceleration modifiers, lasting the
            // respawn time.
            Player.GetComponent<CharacterStateOPS>().GetStunned(StunnedAnimations.TripForward, ModifierType.Other, -2f, -2f, stunTime, stunTime, true);
        }
    }

    private void DestroyThisWeaponHandler() {
        if (Network.isServer) {
            DestroyThisWeapon();
            // On the server the collider is also turned off so no new strikes land before removal.
            collider.enabled = false;
        }

        if (boostPS != null) {
            // Emission stops on every peer so the boost and trail effects stop as the weapon ends.
            boostPS.emissionRate = 0;
        }

        if (trailPS != null) {
            trailPS.emissionRate = 0;
        }
    }

}
