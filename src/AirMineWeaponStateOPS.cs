using UnityEngine;

public class AirMineWeaponStateOPS : WeaponStateOPS 
{	
	// called by Unity engine when the object becomes enabled and active
	protected override void Start () {
		base.Start();
		
		// Shifts the mine one unit left and up after base setup runs.
		transform.position += Vector3.left + Vector3.up;
	}
}
