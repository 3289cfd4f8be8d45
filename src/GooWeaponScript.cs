/*
 * Drops a goo blob from its spawn point onto the stage ground. Initialize finds the landing point
 * by raycast and sends InitializeGoo to every peer. Each peer's Update then runs the accelerating
 * fall, swaps to the ground sprite and aligns the goo to the slope on landing. Contact with
 * players is left to the GooSpeedModifierObjectScript on the same object, which receives the
 * owner's view ID when the object is network-instantiated.
 */
using uLink;
using UnityEngine;
using Network = uLink.Network;

public class GooWeaponScript : WeaponScript {
    public string pathGooInAir;
    public string pathGooOnGround;
    public tk2dSprite gooSprite;
    public float fallAcceleration;

    protected Vector3 startPosition;
    protected Vector3 endPosition;
    protected bool falling;
    protected float fallSpeed;

    public override void Initialize(GameObject OwnerCharacter, int weaponLevel) {
        base.Initialize(OwnerCharacter, weaponLevel);

        // These locals shadow the fields; the fields are filled on each peer by InitializeGoo.
        Vector3 startPosition = transform.position;
        // The ray hits only the stage-ground layer, up to 50 units down.
        int mask = 1 << GHConst.LAYER_STAGE_GROUND;
        Ray ray = new Ray (startPosition, Vector3.down);
        RaycastHit hit;
        Physics.Raycast(ray, out hit, 50, mask);
        // Without a hit, the landing height defaults to 100 units below the start.
        Vector3 endPosition = startPosition - new Vector3(0, 100, 0);
        if (hit.collider != null) {
            endPosition = hit.point;
            // On a hit the landing point is moved 0.1 toward negative z.
            endPosition += new Vector3(0, 0, -0.1f);
        }

        this.uLinkNetworkView().RPC("InitializeGoo", RPCMode.All, startPosition, endPosition);
    }

    protected void CheckAndDestroy() {
        if (Network.isClient)
            return;

        // The loop finds the smallest x among all players. The goo is destroyed once it is more
        // than 50 units behind that player, for example a player at x 120 and goo at x 60. With no
        // players, the value stays 10000.
        float farthestXPos = 10000f;

        foreach (GameObject player in ServerLogic.instance.characterList) {
            if (player.transform.position.x < farthestXPos)
                farthestXPos = player.transform.position.x;
        }

        if (farthestXPos - transform.position.x > 50) {
            DestroyThisWeapon();
        }
    }

    [RPC]
    public void InitializeGoo(Vector3 startPosition, Vector3 endPosition) {
        transform.position = startPosition;
        this.startPosition = startPosition;
        this.endPosition = endPosition;
        falling = true;

        GHTool.ChangeSprite(gooSprite, pathGooInAir);
    }

    public override void uLink_OnNetworkInstantiate(NetworkMessageInfo data) {
        base.uLink_OnNetworkInstantiate(data);

        // Gives the speed modifier the owner's view ID, which it uses in its IsClientOwner checks.
        GooSpeedModifierObjectScript speedModifier = gameObject.GetComponent<GooSpeedModifierObjectScript>();
        if (speedModifier != null) {
            speedModifier.InitOwnerID(ownerViewID);
        }
    }
    
    protected override void Start() {
        base.Start();

        Vector3 pos = gooSprite.transform.position;
        // Puts the sprite at z 1.51.
        pos.z = 1.51f;
        gooSprite.transform.position = pos;
    }

    protected override void Update() {
        base.Update();

        if (falling) {
            // Fall speed starts at zero and grows by fallAcceleration per second, so the drop
            // speeds up until landing.
            fallSpeed += fallAcceleration * Time.deltaTime;

            Vector3 pos = transform.position;
            pos.y -= fallSpeed * Time.deltaTime;
            transform.position = pos;

            // Landing is detected when the step reaches or passes the target height. The position
            // is then snapped exactly to endPosition.y so no overshoot remains.
            if (pos.y <= endPosition.y) {
                falling = false;
                GHTool.ChangeSprite(gooSprite, pathGooOnGround);

                int mask = 1 << GHConst.LAYER_STAGE_GROUND;

                transform.position = new Vector3(transform.position.x, endPosition.y, transform.position.z);
                // Reset first so the ground ray below points straight down. It is cast from 1 unit
                // above the landing point, reaching 10 units, on the ground layer.
                gameObject.transform.rotation = Quaternion.identity;

                Vector3 start = endPosition + new Vector3(0, 1, 0);
                RaycastHit hit;
                if(Physics.Raycast(start, -transform.up, out hit, 10f, mask))
                {
                    gameObject.transform.rotation = hit.transform.rotation;
                }

                if (Network.isClient) {
                    SoundManager.instance.PlaySound(SoundEnum.GooSound, gameObject);
                }
            }
            else {
                transform.position = pos;
            }
        }

    }

    /// <summary>
    /// Left empty so the base class's contact handling does not run for goo.
    /// </summary>
    protected override void OnTriggerEnter(Collider iCollider) {

    }

    /// <summary>
    /// Maps the z tilt in degrees to a vertical nudge: positive tilts below 80 lower the goo by 0.5
    /// to 0.85, and tilts from 280 up to 360 raise it by 0.5 to 2. Example: 345 degrees gives +0.8.
    /// At 0 degrees, or from 80 up to 280 degrees, it does not move.
    /// </summary>
    protected void AdjustGoo(Quaternion iRotation)
    {
        float verticalAdjust = 0f;

        float angle = iRotation.eulerAngles.z;

        if (angle > 0 && angle < 10) verticalAdjust = -0.50f;
        else if (angle >= 10 && angle < 20) verticalAdjust = -0.5f;
        else if (angle >= 20 && angle < 30) verticalAdjust = -0.7f;
        else if (angle >= 30 && angle < 80) verticalAdjust = -0.85f;

        if (angle >= 350f && angle < 360f) verticalAdjust = 0.5f;
        else if (angle >= 340 && angle < 350) verticalAdjust = .8f;
        else if (angle >= 330 && angle < 340) verticalAdjust = 1.5f;
        else if (angle >= 280 && angle < 330) verticalAdjust = 2f;

        gameObject.transform.position += new Vector3(0, verticalAdjust, 0);
    }

}
