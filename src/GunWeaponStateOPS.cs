/*
 * Moves a bullet in a straight line along +x from a point just ahead of its spawn.
 */
using UnityEngine;

public class GunWeaponStateOPS : WeaponStateOPS {

    public float speed = 25f;

    protected override void Start() {
        base.Start();

        // The spawn offset is 1.5 units forward and 1 unit up. There is no vertical motion after
        // that.
        transform.position += Vector3.right * 1.5f + Vector3.up * 1;
    }

    protected override void Update() {
        base.Update();

        Vector3 pos = transform.position;
        pos.x += speed * Time.deltaTime;
        transform.position = pos;
    }

}
