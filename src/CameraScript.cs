/*
 * Drives a 2D orthographic race camera that follows one target object along a path of move nodes
 * and changes zoom at zoom nodes. Each Update runs either the post-race branch or the normal
 * branch. The post-race branch slides toward the podium and zooms to a fixed size. The normal
 * branch sets a horizontal offset from race place, takes a height from the node path with
 * hysteresis bounds, and takes zoom from zoom nodes. After moving, the frame's displacement and
 * zoom change go to every parallax object, then any shake is added on top. Ragdoll following swaps
 * the target and returns to the player at a speed derived from the time left.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CameraScript : MonoBehaviour 
{
	/// <summary>
	/// Filled only through SetParallaxObjects; each non-null entry gets this frame's zoom change
	/// and camera displacement from updateAllBackgroundObjects.
	/// </summary>
	public ParallaxObject[] parallaxObjects { get; private set; }
	public bool parallaxX = true;
	public bool parallaxY = true;
	
	protected List<Transform> cameraMoveTransforms;
	protected List<CameraZoom> cameraZoomTransforms;
	/// <summary>
	/// Index where SetTargetZoom starts searching, so zoom nodes behind it are not reconsidered
	/// until SetZoomTransforms resets it to 0.
	/// </summary>
	protected int currentZoomNode = 0;
	protected int lastGoodPosition = 1;
	/// <summary>
	/// Previous frame's camera position, used to turn absolute movement into the per-frame
	/// cameraDelta fed to parallax and to the shake origin.
	/// </summary>
	protected Vector3 lastCameraPosition;
	protected Vector3 cameraDelta = Vector3.zero;
	
	public Vector3 cameraFollowOffset = Vector3.up;
	/// <summary>
	/// Both defaults are replaced in Start with values derived from the screen width.
	/// </summary>
	protected float basicOffsetX = -2.1f;
	protected float offsetForPosition = 4.65f;
	public float cameraPositionMoveSpeed = 3;
	/// <summary>
	/// Race place starting at 1; place 1 uses basicOffsetX unchanged and each place after it adds
	/// one offsetForPosition.
	/// </summary>
	protected int currentPosition = 1;
	protected GameObject cameraFollowObject;
	protected float targetOffsetX;
	
	protected Vector3 cameraInitialiPosition = Vector3.zero;
	
	public float zoomSpeed = 2;
	protected float currentZoom;
	protected float targetZoom;
	/// <summary>
	/// Ratio of current to original orthographic size; zoomDelta holds how much this ratio changed
	/// in the current frame.
	/// </summary>
	protected float zoomScale = 1;
	protected float originalZoom = 10;
	protected float zoomDelta;
	protected float followTargetLastFrameX;
	private bool isPlayerInBounds = true;
    private Vector3 currentPos;
    /// <summary>
    /// Vertical bounds are offsets from the camera's y, scaled by zoomScale; the two inner values
    /// are thresholds used while the camera returns after the target left the outer bounds.
    /// </summary>
    private float cameraUpperBound = 4.5f;
    private float cameraLowerBound = -10;
	private float cameraUpperLowerBound = -5.5f;
	private float cameraLowerUpperBound = -7f;
    private bool isPlayerAboveBounds = false;
    private bool isPlayerBelowBounds = false;
    private bool isGoingBackToChar = true;
    /// <summary>
    /// Speed while returning to the character; SetCameraToFollowPlayerAfterRagdoll overwrites it
    /// and the value persists, including for the post-race slide.
    /// </summary>
    private float moveBackSpeed = 30;
    private float maximumMoveSpeed = 45;
    private GameObject playerGO = null;
    private bool isFollowingRagdoll = false;
    private Vector3 cameraPositionOnPlayer = Vector3.zero;

	protected bool isDoingPostRace = false;
	public float postRaceTargetZoom = 7.5f;
	public float postRaceTargetOffset = 0;
	public float firstPlaceDistanceFromRightWall = 13.0f;
	public float fourthPlaceDistanceFromLeftWall = 7.0f;
	protected bool playerTeleported = false;
	
	public GameObject itemSmokeScreenPrefab;
	public GameObject itemLightningCloudsPrefab;
	public GameObject itemEggPrefab;
	public GameObject MeteorShowerAfterExplosionPrefab;
	
	protected float shakeDecay;
	protected float shakeIntensity;
	protected Vector3 startShakePosition;
	
	
	void Start () 
	{
		// First figure out where these are based on our orthographic camera size
		// This is based on the aspect ratio of our race screens
		// So they are in the positions we need in relation to our expected HUD
		float height = camera.orthographicSize;
		// Example with size 10 and aspect 16:9: width is about 17.78, basicOffsetX is about -4.78,
		// startPosOfAI4X is about 15.56, and offsetForPosition is about 5.19, so place 4 sits
		// about 10.78 from place 1's offset.
		float width = height * camera.aspect;
		
		basicOffsetX = -1 * (width - firstPlaceDistanceFromRightWall);
		
		float startPosOfAI4X = basicOffsetX * -1 + (width - fourthPlaceDistanceFromLeftWall);
		offsetForPosition = (startPosOfAI4X) / 3;
		
		lastCameraPosition = transform.position;
		targetOffsetX = cameraFollowOffset.x;
		cameraInitialiPosition = transform.position;
		
		// Start's orthographic size becomes the reference originalZoom, against which zoomScale
		// and the zoom-compensated offsets are measured.
		currentZoom = height;
		targetZoom = currentZoom;
		originalZoom = currentZoom;
		
		camera.backgroundColor = Color.black;
	}
	
	void Update () 
	{
		if (isDoingPostRace)
		{
			// With no stage or podium there is nothing to aim at, so post-race mode is left and
			// the zoom is reset right away.
			if (ClientLogic.instance.currentStage == null || ClientLogic.instance.currentStage.podium == null)
			{
				StopPostRaceCamera();
				return;
			}

			targetOffsetX = postRaceTargetOffset;
			if (cameraFollowOffset.x != targetOffsetX)
			{				
				// Steps toward the target at cameraPositionMoveSpeed per second and snaps once
				// within one step, so it never overshoots; at speed 3 and 0.02 s a step is 0.06.
				if( Mathf.Abs(cameraFollowOffset.x-targetOffsetX) <= cameraPositionMoveSpeed * Time.deltaTime)
				{
					cameraFollowOffset.x = targetOffsetX;
				}
				else if(cameraFollowOffset.x < targetOffsetX)
				{
					cameraFollowOffset.x += cameraPositionMoveSpeed * Time.deltaTime;
				}
				else if(cameraFollowOffset.x > targetOffsetX)
				{
					cameraFollowOffset.x -= cameraPositionMoveSpeed * Time.deltaTime;
				}
			}


			// Here we are going to need the x and Y of the podium
			float goodX = ClientLogic.instance.currentStage.podium.transform.position.x;
			// The path height is raised by 1; calling this also updates the vertical bounds state
			// flags and currentPos-based logic.
			float goodY = GetCameraGoodPositionOnStage().y+1;
			
			Vector3 newPosition = transform.position;
			
			// If we just teleported the player, we want to snap 
			// The Y of the camera to the current player Y
			if(playerTeleported)
			{
				newPosition.y = goodY;
				playerTeleported = false;
			}
			// Otherwise, we have to go through the previous state 
			// and update the Y until then
			else
			{
				// Eases y at 1 unit per second and clamps at goodY so the value cannot pass it.
				if(newPosition.y > goodY)
				{
					newPosition.y -= 1.0f * Time.deltaTime;
					if(newPosition.y < goodY)
					{
						newPosition.y = goodY;
					}
				}
				else if(newPosition.y < goodY)
				{
					newPosition.y += 1.0f * Time.deltaTime;
					if(newPosition.y > goodY)
					{
						newPosition.y = goodY;
					}
				}
			}
			
			
			// Nonzero when the follow target moved along x since the last frame.
			float camTargetDiff = cameraFollowObject.transform.position.x - followTargetLastFrameX;
			
			// While target plus offset is left of the podium and the target moves, the camera
			// tracks it exactly. If the target stops, the camera slides right at moveBackSpeed,
			// clamped to the podium x. Once target plus offset reaches the podium, x locks there.
			if (cameraFollowObject.transform.position.x + cameraFollowOffset.x < goodX && camTargetDiff != 0)
			{
				newPosition.x = cameraFollowObject.transform.position.x + cameraFollowOffset.x;
			}
			
			else if (cameraFollowObject.transform.position.x + cameraFollowOffset.x < goodX)
			{
				newPosition.x += moveBackSpeed * Time.deltaTime;
				if (newPosition.x > goodX)
				{
					newPosition.x = goodX;
				}
			}

			else
			{
				newPosition.x = goodX;
			}
			
			transform.position = newPosition;
			cameraDelta = transform.position - lastCameraPosition;
			updateAllBackgroundObjects(cameraDelta);
			lastCameraPosition = transform.position;
			
			targetZoom = postRaceTargetZoom;
			if(currentZoom != targetZoom)
			{
				if(currentZoom < targetZoom)
				{
					currentZoom += zoomSpeed * Time.deltaTime;
					if(currentZoom > targetZoom)
					{
						currentZoom = targetZoom;
					}
				}
				else if(currentZoom > targetZoom)
				{
					currentZoom -= zoomSpeed * Time.deltaTime;
					if(currentZoom < targetZoom)
					{
						currentZoom = targetZoom;
					}
				}	
				camera.orthographicSize = currentZoom;
				// Example with originalZoom 10 and currentZoom going from 9.5 to 9.54: zoomScale
				// goes from 0.95 to 0.954 and zoomDelta is 0.004, which then scales the vertical
				// follow offset.
				zoomDelta = (currentZoom/originalZoom) - zoomScale;
				zoomScale = currentZoom/originalZoom;
			}
			else
			{
				// Without a zoom change the vertical offset multiplier stays 1.
				zoomDelta = 0;
			}

			// Re-orient the camera based on distance from the stage
			cameraFollowOffset.y *= (1.0f + zoomDelta);

		}
		else
		{
			// Example: place 3 with basicOffsetX -4.78 and offsetForPosition 5.19 gives 5.6. At
			// targetZoom 7.5 of originalZoom 10 the offset then scales by 0.75 to 4.2.
			targetOffsetX = basicOffsetX + ((currentPosition - 1) * offsetForPosition);
			//zoom compensate for displaying horsies at 16:9
			targetOffsetX = targetOffsetX * targetZoom / originalZoom;
			
			if (cameraFollowOffset.x != targetOffsetX)
			{				
				if( Mathf.Abs(cameraFollowOffset.x-targetOffsetX) <= cameraPositionMoveSpeed * Time.deltaTime)
				{
					cameraFollowOffset.x = targetOffsetX;
				}
				else if(cameraFollowOffset.x < targetOffsetX)
				{
					cameraFollowOffset.x += cameraPositionMoveSpeed * Time.deltaTime;
				}
				else if(cameraFollowOffset.x > targetOffsetX)
				{
					cameraFollowOffset.x -= cameraPositionMoveSpeed * Time.deltaTime;
				}
			}
			
			// Normal mode positions the camera before zoom is updated, so the bounds use last
			// frame's zoomScale.
			SetCameraToGoodPositionOnStage();
			cameraDelta = transform.position - lastCameraPosition;
			updateAllBackgroundObjects(cameraDelta);
			lastCameraPosition = transform.position;
			
			// If no zoom range contains the target, targetZoom keeps its previous value.
			SetTargetZoom();
			if(currentZoom != targetZoom)
			{
				if(currentZoom < targetZoom)
				{
					currentZoom += zoomSpeed * Time.deltaTime;
					if(currentZoom > targetZoom)
					{
						currentZoom = targetZoom;
					}
				}
				else if(currentZoom > targetZoom)
				{
					currentZoom -= zoomSpeed * Time.deltaTime;
					if(currentZoom < targetZoom)
					{
						currentZoom = targetZoom;
					}
				}	
				camera.orthographicSize = currentZoom;
				zoomDelta = (currentZoom/originalZoom) - zoomScale;
				zoomScale = currentZoom/originalZoom;
			}
			else
			{
				zoomDelta = 0;
			}
			
			// Re-orient the camera based on distance from the stage
			cameraFollowOffset.y *= (1.0f + zoomDelta);
		}
		
		// Recorded after positioning so the next post-race frame can tell whether the target
		// moved.
		if (cameraFollowObject != null)
			followTargetLastFrameX = cameraFollowObject.transform.position.x;
		
		//Ze shaking code
		if (isShaking)
		{
			// The shake origin follows the camera's own movement, so shaking stays centred on the
			// moving view. Intensity drops by shakeDecay each frame rather than each second.
			// Intensity 0.5 and decay 0.05 shake for 10 frames before StopShake.
			startShakePosition += cameraDelta;
			if (shakeIntensity > 0){
				Vector3 oldPosition = startShakePosition + Random.insideUnitSphere * shakeIntensity;
				oldPosition.z = transform.position.z;
				transform.position = oldPosition;
				shakeIntensity -= shakeDecay;
			}else{
				StopShake();
			}
		}
	}
	
	public void StopPostRaceCamera()
	{
		// Zoom returns to the original size in one step; the same zoomDelta bookkeeping rescales
		// the vertical offset and the next frame's parallax scale.
		targetZoom = originalZoom;
		if(currentZoom != targetZoom)
		{
			currentZoom = targetZoom;
			camera.orthographicSize = currentZoom;
			zoomDelta = (currentZoom/originalZoom) - zoomScale;
			zoomScale = currentZoom/originalZoom;
		}
		else
		{
			zoomDelta = 0;
		}
		
		// Re-orient the camera based on distance from the stage
		cameraFollowOffset.y *= (1.0f + zoomDelta);
		
		isDoingPostRace = false;
	}
	
	public void DoPostRaceCamera()
	{
		isDoingPostRace = true;
	}
	
	/// <summary>
	/// Clears the vertical bounds state and post-race mode; lastCameraPosition is matched so the
	/// next frame reports no parallax displacement from the jump.
	/// </summary>
	public void ResetCameraToIntitialPosition()
	{
		isPlayerInBounds = true;
		isPlayerAboveBounds = false;
		isPlayerBelowBounds = false;
		isDoingPostRace = false;
		playerTeleported = false;
		transform.position = cameraInitialiPosition;
		cameraDelta = Vector3.zero;
		lastCameraPosition = transform.position;
    }
	
	
	/// <summary>
	/// The segment search expects these nodes ordered by increasing x.
	/// </summary>
	public void SetMoveTransforms(List<Transform> newList)
	{
		this.cameraMoveTransforms = newList;
		lastGoodPosition = 1;
	}
	
	/// <summary>
	/// Nodes should be ordered by x; each node's zoom applies from its x up to the next node's x.
	/// </summary>
	public void SetZoomTransforms(List<CameraZoom> newList)
	{
		this.cameraZoomTransforms = newList;
		currentZoomNode = 0;
	}
	
	/// <summary>
	/// Chooses node i where node i x is at most target x plus offset and that sum stays below node
	/// i+1 x. The last node only ends the final range, and with fewer than two nodes targetZoom is
	/// never changed.
	/// </summary>
	protected void SetTargetZoom()
	{
		if (cameraZoomTransforms == null)
			return;
		
		if (cameraFollowObject == null)
			return;
		
		// Unless otherwise overridden, this is probably only going to have one entry 
		// (which is the normal zoom level for the track)
		for (int i=currentZoomNode; i<(cameraZoomTransforms.Count-1); i++)
		{
			if (cameraFollowObject.transform.position.x + cameraFollowOffset.x >= cameraZoomTransforms[i].gameObject.transform.position.x)
			{
				if (cameraFollowObject.transform.position.x + cameraFollowOffset.x < cameraZoomTransforms[i+1].gameObject.transform.position.x)
				{	
					currentZoomNode = i;
					targetZoom = cameraZoomTransforms[i].zoomLevel;
					break;
				}
			}
		}
	}
	
	/// <summary>
	/// Linearly interpolates height between the two move nodes around target x plus offset.
	/// Example: nodes at (0,2) and (10,6) with the sum at 5 give percent 0.5 and y 4. The follow
	/// offset and z of -10 are then added. Returns zero without a target or with fewer than two
	/// nodes; past every segment, x and z stay zero.
	/// </summary>
	protected Vector3 GetCameraGoodPositionOnStage()
	{
		Vector3 goodPosition = Vector3.zero;
		
		if (cameraFollowObject == null)
			return Vector3.zero;
		
		if (cameraMoveTransforms == null || cameraMoveTransforms.Count < 2)
			return Vector3.zero;
		
		for(int i=1; i<cameraMoveTransforms.Count; i++)
		{
			if (cameraFollowObject == null || cameraMoveTransforms == null)
				break;
			
			if (cameraFollowObject.transform.position.x + cameraFollowOffset.x >= cameraMoveTransforms[i-1].position.x)
			{
				if (cameraFollowObject.transform.position.x + cameraFollowOffset.x < cameraMoveTransforms[i].position.x)
				{
					Vector3 newPosition = Vector3.back * 10;
					newPosition.x = cameraFollowObject.transform.position.x;
					
					float percent = (cameraFollowObject.transform.position.x + cameraFollowOffset.x - cameraMoveTransforms[i-1].position.x)/(cameraMoveTransforms[i].position.x - cameraMoveTransforms[i-1].position.x);
					float yDifference = cameraMoveTransforms[i].position.y - cameraMoveTransforms[i-1].position.y;
					yDifference *= percent;
					newPosition.y = cameraMoveTransforms[i-1].position.y + yDifference;
					newPosition += cameraFollowOffset;
					goodPosition = newPosition;
					lastGoodPosition = i;
					break;
				}
			}
		}

		// Inside the band from lower to upper bound around the camera's y the path height is used.
		// Leaving it sets the above or below flag and pins the target to that edge.
		if (cameraFollowObject.transform.position.y <= transform.position.y + (cameraUpperBound * zoomScale))
		{
			if (cameraFollowObject.transform.position.y >= transform.position.y + (cameraLowerBound * zoomScale))
			{
				if (isPlayerInBounds)
				{
					// Do nothing. Look horsie will be at parallax Y			
				}
				else if (isPlayerAboveBounds)
				{
					// Returns to in-bounds once the path height is at or above the camera's
					// current y.
					if (goodPosition.y >= currentPos.y)
					{
						isPlayerInBounds = true;
						isPlayerAboveBounds = false;
					}
					
					// if the player is still slightly out of bounds, just move with the player so we don't jerk
					else if (cameraFollowObject.transform.position.y < transform.position.y + (cameraUpperLowerBound * zoomScale))
					{
						//move the camera at same rate as the player
						goodPosition.y = transform.position.y + (cameraFollowObject.transform.position.y - (transform.position.y + (cameraUpperLowerBound * zoomScale)));
					}
					
					// otherwise move the camera towards the player
					else
					{	
						// Otherwise drifts down 2 units per second, but never so far that the
						// target would pass the upper edge.
						goodPosition.y = currentPos.y - (2 * Time.deltaTime);
						if (cameraFollowObject.transform.position.y > goodPosition.y + (cameraUpperBound * zoomScale))
						{
							goodPosition.y = cameraFollowObject.transform.position.y - (cameraUpperBound * zoomScale);
						}
					}

				}
				else if (isPlayerBelowBounds)
				{
					// Mirror of the above-bounds case: in-bounds resumes once the path height is
					// at or below the camera's current y.
					if (goodPosition.y <= currentPos.y)
					{
						isPlayerInBounds = true;
						isPlayerBelowBounds = false;
					}
					
					// if the player is still slightly out of bounds, just move with the player so we don't jerk
					else if (cameraFollowObject.transform.position.y > transform.position.y + (cameraLowerUpperBound * zoomScale))
					{
						//move the camera at same rate as the player
						goodPosition.y = transform.position.y + (cameraFollowObject.transform.position.y - (transform.position.y + (cameraLowerUpperBound * zoomScale)));
					}
					
					// otherwise move the camera towards the player
					else
					{	
						goodPosition.y = currentPos.y + (2 * Time.deltaTime);
						if (cameraFollowObject.transform.position.y < goodPosition.y + (cameraLowerBound * zoomScale))
						{
							goodPosition.y = cameraFollowObject.transform.position.y - (cameraLowerBound * zoomScale);
						}
					}
				}
				else
				{
					// Reached only if no state flag is set; the camera holds its current height.
					Debug.LogWarning("Camera at an unaccoutned for state");
					goodPosition.y = currentPos.y;
				}
			}
			else
			{
				// The result simplifies to target y minus lowerBound times zoomScale. Example:
				// target y -12 at zoomScale 1 gives camera y -2, keeping the target exactly 10
				// below.
				isPlayerInBounds = false;
				isPlayerBelowBounds = true;
				goodPosition.y = transform.position.y + (cameraFollowObject.transform.position.y - (transform.position.y + (cameraLowerBound * zoomScale)));
				
			}
		}
		else
		{
			isPlayerInBounds = false;
			isPlayerAboveBounds = true;
			// Simplifies to target y minus 4.5 times zoomScale. Example: target y 6 gives 1.5,
			// keeping the target on the upper edge.
			goodPosition.y = transform.position.y + (cameraFollowObject.transform.position.y - (transform.position.y + (cameraUpperBound * zoomScale)));
			
		}
		return goodPosition;
	}
	
	/// <summary>
	/// While returning to the character the camera moves at moveBackSpeed and snaps once within one
	/// step, which ends the return. Otherwise it moves at maximumMoveSpeed when more than 1 unit
	/// away and snaps when closer. currentPos stores the result for the bounds logic.
	/// </summary>
	public void SetCameraToGoodPositionOnStage()
	{
		Vector3 goodPosition = GetCameraGoodPositionOnStage();
        if (isGoingBackToChar)
        {
            Vector3 direction = goodPosition - transform.position;
            if (direction.magnitude <= moveBackSpeed * Time.deltaTime)
            {
                // we are close enough, just teleport there
                transform.position = goodPosition;
                currentPos = transform.position;
                isGoingBackToChar = false;
            }
            else
            {
                transform.position = transform.position + (direction.normalized * moveBackSpeed * Time.deltaTime);
                currentPos = transform.position;
            }
        }
        else
        {
            Vector3 direction = goodPosition - transform.position;
            if (direction.magnitude > 1f)
            {
                transform.position = transform.position + (direction.normalized * maximumMoveSpeed * Time.deltaTime);
                currentPos = transform.position;
            }
            else
            {
                transform.position = goodPosition;
                currentPos = transform.position;
            }
		}
	}
	
	// Used when we mess with the move transforms
	// updates positioning and sets the camera
    public void TeleportCamera()
    {
		// Marks a teleport so post-race mode snaps y. A stored player from ragdoll following
		// becomes the target again, and the camera jumps straight to the computed position.
		playerTeleported = true;
		if (playerGO != null){
			SetFollowTarget(playerGO);
		}

		Vector3 goodPosition = GetCameraGoodPositionOnStage();
		transform.position = goodPosition;
		currentPos = transform.position;
		isFollowingRagdoll = false;
		isGoingBackToChar = false;
	}
	
	/// <summary>
	/// Disabled axes are zeroed for movement only; each object still gets the zoom change and the
	/// camera's absolute position.
	/// </summary>
	protected void updateAllBackgroundObjects(Vector3 cameraDisplacement)
	{
		if(!parallaxX)
			cameraDisplacement.x = 0;
		if(!parallaxY)
			cameraDisplacement.y = 0;
			
		if (parallaxObjects != null && parallaxObjects.Length > 0)
		{
			foreach(ParallaxObject po in parallaxObjects)
			{
				if (po != null)
				{
					po.updateCameraScale(zoomDelta, transform.position);
					po.updateCameraMove(cameraDisplacement);
				}
			}
		}
	}
	
    public void SetFollowTarget(GameObject newFollowTarget)
    {
        cameraFollowObject = newFollowTarget;
        lastGoodPosition = 1;
    }
    /// <summary>
    /// Keeps the current target in playerGO so TeleportCamera can switch back to it.
    /// </summary>
    public void SetCameraToFollowRagdoll(GameObject newFollowTarget)
    {
        isFollowingRagdoll = true;
        isGoingBackToChar = false;
        playerGO = cameraFollowObject;
        cameraFollowObject = newFollowTarget;
    }

    /// <summary>
    /// Ignored unless a ragdoll is being followed. The return speed is the distance to cover
    /// divided by timeLeft, so 12 units in 0.5 s gives 24 per second. A timeLeft of 0 makes the
    /// float division infinite, or NaN if the distance is also 0.
    /// </summary>
    public void SetCameraToFollowPlayerAfterRagdoll(GameObject player, float timeLeft)
    {
        if (!isFollowingRagdoll) return;
        
        cameraFollowObject = player;

        Vector3 startLocation = GetCameraGoodPositionOnStage();

        Vector3 speedNeeded = startLocation - transform.position;
        

        moveBackSpeed = speedNeeded.magnitude / (timeLeft);
        isFollowingRagdoll = false;
        isGoingBackToChar = true;
        lastGoodPosition = 1;
        StartCoroutine(MakeSureCameraIsBackOnPlayer(timeLeft + 0.01f, player));
    }

    /// <summary>
    /// Runs just after the expected return time and ends returning mode if
    /// SetCameraToGoodPositionOnStage has not already done so.
    /// </summary>
    protected IEnumerator MakeSureCameraIsBackOnPlayer(float time, GameObject player)
    {
        yield return new WaitForSeconds(time);
        if (isGoingBackToChar)
        {
            cameraFollowObject = player;
            isGoingBackToChar = false;
        }
    }
	
	public void SetParallaxObjects(ParallaxObject[] parallaxObjects)
	{
		this.parallaxObjects = parallaxObjects;
	}
	
	public void SetPositionInRace(int position) {
		currentPosition = position;
	}

	
	/// <summary>
	/// Uses squared 3D distance, z included, against 40 squared to avoid a square root.
	/// </summary>
	public bool IsGameObjectOnscreen(GameObject testGO)
	{
		// Compute the range from the horsie to the camera 
		// This is an estimate based on the camera range of the horsie
		if (testGO == null)
			return false;
		Vector3 deltaPos = ( gameObject.transform.position - testGO.transform.position );
		float range = 40.0f;
	    if( deltaPos.sqrMagnitude > (range * range) )  
	    {
	        return false;
	    }
		return true;
	}
	
	
	/// <summary>
	/// Only MeteorShower spawns anything here; the clouds sit 1 unit in front and are parented so
	/// they move with the camera.
	/// </summary>
	public void UseItem(ItemID itemID)
	{
		Debug.Log ("Camera use item " + itemID);
		if (itemID == ItemID.MeteorShower)
		{
			GameObject go = Instantiate(itemLightningCloudsPrefab,transform.position+Vector3.forward, Quaternion.identity) as GameObject;
			go.transform.parent = transform;
		} 
	}
	
	public void CreateMeteorShowerAfterExplosion(float xPosition)
	{
		if(MeteorShowerAfterExplosionPrefab == null)
		{
			return;
		}
		
		// Spawns at the bottom edge of the view, since orthographic size is half the view height.
		Vector3 spawnLocation = new Vector3(xPosition, 
											transform.position.y-camera.orthographicSize, 
											1);
		
		GameObject go = Instantiate(MeteorShowerAfterExplosionPrefab, spawnLocation, Quaternion.identity) as GameObject;
		go.transform.parent = transform;
	}
	
	public bool isShaking { get; protected set;}
	
	/// <summary>
	/// The rest position is captured only when no shake is active, so a new shake mid-shake keeps
	/// the original origin but replaces intensity and decay.
	/// </summary>
	public void ShakeCamera(float iShakeIntensity, float iShakeDecay)
	{
		if (!isShaking)
		{
			startShakePosition = transform.position;
		}
		shakeIntensity = iShakeIntensity;
		shakeDecay = iShakeDecay;
		isShaking = true;
	}
	
	/// <summary>
	/// Returns the camera to the tracked shake origin, which includes camera movement made during
	/// the shake.
	/// </summary>
	public  void StopShake()
	{
		isShaking = false;
		transform.position = startShakePosition;
		shakeIntensity = 0f;
		shakeDecay = 1f;
	}
}
