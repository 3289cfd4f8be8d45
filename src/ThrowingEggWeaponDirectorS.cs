/*
 * When the server starts, it sends random throw values to all peers (25 and 30, each scaled by 0.8
 * to 1.2), and only ground, hazard or player triggers are passed to the base handler.
 */
using System;
using UnityEngine;

public class ThrowingEggWeaponDirectorS : WeaponDirectorS
{
	protected override void Start()
	{
		base.Start();
		base.networkView.RPC("ThrowingEggInitialize", uLink.RPCMode.All, new object[]
		{
			UnityEngine.Random.Range(0.8f, 1.2f) * 25f,
			UnityEngine.Random.Range(0.8f, 1.2f) * 30f
		});
	}

	protected override void OnTriggerEnter(Collider iCollider)
	{
		if (iCollider.gameObject.tag == "StageGround" || iCollider.gameObject.tag == "Hazard" || iCollider.gameObject.tag == "Player")
		{
			base.OnTriggerEnter(iCollider);
		}
	}
}
