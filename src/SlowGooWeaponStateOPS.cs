/*
 * On Start, snaps the goo onto the stage ground and tilts it to the slope. It casts a ray straight
 * down from 6 units left and 1 unit above the spawn point, up to 50 units, against the
 * stage-ground layer only. It then moves to the hit point, one unit toward -z.
 */
using UnityEngine;

public class SlowGooWeaponStateOPS : WeaponStateOPS 
{
  protected override void Start()
  {
    base.Start();

    Vector3 startRay = transform.position;
    startRay += ( Vector3.left * 6.0f ) + Vector3.up;

    int mask = 1 << GHConst.LAYER_STAGE_GROUND; //stage ground only
    Ray ray = new Ray(startRay, Vector3.down);
    RaycastHit hit;
    // With no ground below, the goo keeps its spawn position and rotation.
    if(!Physics.Raycast(ray, out hit, 50.0f, mask))
    {
      return;
    }

    startRay = hit.point;
    startRay += Vector3.back;

    Vector3 hitNormal = hit.normal;

    float v = Vector3.Angle(Vector3.up, hitNormal);
    float vn = Vector3.Angle(Vector3.right, hitNormal);

    // v is the slope angle, and vn shows which way the normal leans. A normal 30° from up and 60°
    // from right gives vn ≤ 90 and v = -30. The goo then turns 30° clockwise, with its up axis
    // leaning toward +x like the normal.
    if(vn<=90)
    {
      v*=-1;
    }

    transform.rotation = Quaternion.AngleAxis(v, Vector3.forward);

    transform.position = startRay;
  }
}
