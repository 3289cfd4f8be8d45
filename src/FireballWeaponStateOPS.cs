/*
 * Moves a fireball forward in +x along a gravity arc and removes it when the FireballDestroyWeapon
 * RPC arrives.
 */
using uLink;
using UnityEngine;

public class FireballWeaponStateOPS : WeaponStateOPS {

    public float speed = 20.0f;
    public float launchUpVelocity;
    public float gravity;
    
    protected float currentAngle;
    protected float verticalVelocity;

    // Use this for initialization
    protected override void Start() {
        base.Start();

        // The arc starts with upward speed launchUpVelocity. Example: with 10 and gravity 20, the
        // fireball peaks after 0.5 s and is back at launch height after 1 s.
        verticalVelocity = launchUpVelocity;

        // Offsets the spawn point 2.5 units ahead and 1 unit up.
        transform.position += new Vector3(2.5f, 1f, 0);
    }

    // Update is called once per frame
    protected override void Update() {
        base.Update();

        // Velocity changes before position, so each frame moves with the already updated vertical
        // speed, while horizontal speed stays constant.
        verticalVelocity -= gravity * Time.deltaTime;

        Vector3 pos = transform.position;
        pos.x += speed * Time.deltaTime;
        pos.y += verticalVelocity * Time.deltaTime;

        transform.position = pos;
    }

    [RPC]
    public virtual void FireballDestroyWeapon() {
        Destroy(gameObject);
    }
}
