/*
 * Drops a land mine from its spawn point straight down onto stage ground. The server raycasts for
 * the landing point and sends both points to every peer, and each peer then animates the fall with
 * constant acceleration.
 */
using UnityEngine;
using RPCMode = uLink.RPCMode;

public class LandMineWeaponScript : WeaponScript
{

	protected Vector3 startPosition;
	protected Vector3 endPosition;

	protected bool falling;
	protected float fallSpeed;

	public float fallAcceleration = 40.0f;

	public override void Initialize(GameObject OwnerCharacter, int weaponLevel)
	{
		base.Initialize(OwnerCharacter, weaponLevel);
		
		Vector3 startPosition = transform.position;
		
		int layerMask = 1 << GHConst.LAYER_STAGE_GROUND; //ignore other player layers
		
		Ray ray = new Ray(startPosition, Vector3.down);
		
		RaycastHit hitInfo;
		
		// Only the stage ground layer is tested, up to 50 units down; with no hit, the end point
		// is 100 units below the start.
		Physics.Raycast(ray, out hitInfo, 50.0f, layerMask);

		Vector3 endPosition = startPosition - new Vector3(0,100,0);
		if(hitInfo.collider != null)
		{
			endPosition = hitInfo.point;
		}
		

		this.uLinkNetworkView().RPC("InitializeLandMine", RPCMode.All, startPosition, endPosition);
	}
		
	protected override void Update()
	{
		base.Update();
		
		if(falling)
		{
			fallSpeed += fallAcceleration * Time.deltaTime;
			
			Vector3 newPos = transform.position;
			
			newPos.y -= fallSpeed * Time.deltaTime;
			
			// The fall stops before a step would reach the end height, leaving the mine at its
			// last point above it.
			if(newPos.y <= endPosition.y)
			{
				falling = false;
			}
			else{
				transform.position = newPos;
			}
		}

	}

	[RPC]
	public void InitializeLandMine(Vector3 startPosition, Vector3 endPosition)
	{
		transform.position = startPosition;
		this.startPosition = startPosition;
		this.endPosition = endPosition;
		
		falling = true;
	}
}
