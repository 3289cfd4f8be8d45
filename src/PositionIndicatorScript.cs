/*
 * Draws a race progress bar on the HUD with one head avatar per racer, placed along the bar by how
 * far each racer has come between the stage's start and finish x positions. InitializeHudPosition
 * reads the stage bounds and clears old state. It then starts moveBar, which stretches the bar to
 * the screen, and schedules UpdatePositions every 0.1 s after a 1 s delay. InitializePlayers
 * builds avatars for the owner and each proxy and turns tracking on; until then UpdatePositions
 * returns at once. StopTracking freezes the avatars in place, and ResetPositionIndicator destroys
 * them.
 */
using UnityEngine;
using System.Collections;

public class PositionIndicatorScript : MonoBehaviour 
{

    /// <summary>
    /// Sizes only the initial arrays; InitializePlayers replaces them with one slot per racer.
    /// </summary>
    protected static int MAX_NUM_OF_PLAYERS = 4;
    protected float startPos;
    protected float endPos;
    protected float totalDistance;
    protected float barWidth;
    protected float barStartPos;
    protected float barEndPos;
    protected bool isTrackingEnabled;
    protected GameObject barGO;
    protected GameObject[] Players = new GameObject[MAX_NUM_OF_PLAYERS];
    protected GameObject[] PlayerAvatar = new GameObject[MAX_NUM_OF_PLAYERS];
    protected bool isBarExists = false;
    public GameObject barStart;
    public GameObject barMid;
    public GameObject barEnd;

    /// <summary>
    /// True while moveBar is running, so a second run waits for the first to finish instead of
    /// sizing the bar twice.
    /// </summary>
    protected bool barMovingIn = false;
    public void InitializeHudPosition()
    {
        barGO = gameObject;

        Stage stage = ClientLogic.instance.currentStage;
        if (stage != null && stage.startPosition != null && stage.finishLinePosition != null)
        {
            startPos = stage.startPosition.position.x;
            endPos = stage.finishLinePosition.position.x;
            // Only x counts. If the stage or either position is missing, the old start, end and
            // distance values are left as they were.
            totalDistance = endPos - startPos;
        }

        ResetPositionIndicator();
        StartCoroutine(moveBar());

        InvokeRepeating("UpdatePositions", 1f, 0.1f);
    }

    IEnumerator moveBar()
    {
        while (barMovingIn)
        {
            yield return new WaitForSeconds(1f);
        }

        barMovingIn = true;
        yield return new WaitForSeconds(1f);
        // orthographicSize is half the view height, so screenWidth is half the view width in world
        // units.
        float screenHeight = MenuHandler.instance.HUDCamera.orthographicSize;
        float screenWidth = MenuHandler.instance.HUDCamera.aspect * screenHeight;

        // Example with barMid at unit scale: a half-width of 8 and a collider extents.x of 2 give
        // newScale 2.6, colliderOffset about 0.041 and positionOffset 5.2. The ends then go to
        // about -5.16 and 5.24.
        float newScale = (screenWidth / barMid.collider.bounds.extents.x) * 0.65f;
        float colliderOffset = 0.0156f * newScale;

        float positionOffset = barMid.collider.bounds.extents.x * newScale;
        barStartPos = ((-positionOffset))+ colliderOffset;
        barEndPos = ((positionOffset)) + colliderOffset;

        GHTool.MoveBy(barStart, Vector3.right * barStartPos, 1f);
        GHTool.MoveBy(barEnd, Vector3.right * barEndPos, 1f);
        GHTool.ScaleBy(barMid, new Vector3(newScale, 1f, 1f), 1f);
        // The one-unit padding is added after the end pieces are told to move, so avatars can run
        // one unit past each end piece. In the example above, barWidth becomes about 12.4.
        barStartPos -= 1f;
        barEndPos += 1f;
        barWidth = (barEndPos - barStartPos);
        yield return new WaitForSeconds(1f);
        barMovingIn = false;
    }
    public void InitializePlayers()
    {
        // barGO is set only by InitializeHudPosition, so that method must run first.
        if (barGO == null)
        {
            UnityEngine.Debug.Log("Race position bar is null");
            return;
        }
        // Slot 0 is always the owner's character, followed by the proxies in list order.
        // UpdatePositions and MakeAvatarSpin rely on Players and PlayerAvatar sharing these
        // indices.
        Players = new GameObject[ClientLogic.instance.proxyCharacterList.Count + 1];
        PlayerAvatar = new GameObject[ClientLogic.instance.proxyCharacterList.Count + 1];

        Players[0] = ClientLogic.instance.ownerCharacter;
        for (int i = 0; i < ClientLogic.instance.proxyCharacterList.Count; i++)
            Players[i + 1] = ClientLogic.instance.proxyCharacterList[i];

        for (int i = 0; i < Players.Length; i++)
        {
            // A single missing character destroys the whole bar object and leaves tracking off.
            if (Players[i] == null)
            {
                UnityEngine.Debug.Log("Unable to grab character to create head avatar");
                UnityEngine.Object.Destroy(barGO);
                return;
            }


            // Avatars that already exist are kept; ResetPositionIndicator is what clears them.
            if (PlayerAvatar[i] == null)
            {
                GameObject temp = Players[i].GetComponent<CharacterAnimationOP>().CreateHeadAvatar();
                if (temp != null)
                {
                    PlayerAvatar[i] = new GameObject("MiniMapHeadRotatingPoint");
                    PlayerAvatar[i].transform.parent = barGO.transform;
                    // Each avatar starts at the bar start, with z set to its index so that avatars
                    // sit at different depths.
                    PlayerAvatar[i].transform.localPosition = new Vector3(barStartPos, 0f, i);

                    temp.transform.parent = PlayerAvatar[i].transform;
                    Vector3 scale = temp.transform.localScale;
                    // The owner's head is drawn larger than the others (0.6 against 0.4) and
                    // offset differently.
                    if (i == 0)
                    {
                        scale *= 0.6f;
                        temp.transform.localScale = scale;
                        temp.transform.localPosition = new Vector3(-0.4f, -0.85f, 0f);
                    }
                    else
                    {
                        scale *= 0.4f;
                        temp.transform.localScale = scale;
                        temp.transform.localPosition = new Vector3(-0.3f, -0.5f, 0f);
                    }
                    foreach (Transform g in PlayerAvatar[i].GetComponentsInChildren<Transform>())
                    {
                        // Covers every child including the head itself, so the whole avatar sits
                        // on the Hud layer.
                        g.gameObject.layer = LayerMask.NameToLayer("Hud");
                    }
                }
            }
        }
        StartTracking();
    }

    public void StartTracking()
    {
        isTrackingEnabled = true;
    }

    public void StopTracking()
    {
        isTrackingEnabled = false;
    }

    protected void UpdatePositions()
    {
        if (!isTrackingEnabled) return;

        Vector3[] playerPositions = new Vector3[4];
        Vector3[] playerAvatarPositions = new Vector3[4];
        for (int i = 0; i < PlayerAvatar.Length; ++i)
        {
            // When a racer's object is gone, its avatar is destroyed and that slot is skipped on
            // later updates.
            if (Players[i] == null)
            {
                if (PlayerAvatar[i] != null)
                {
                    Object.Destroy(PlayerAvatar[i]);
                }

                continue;
            }

            if (PlayerAvatar[i] == null)
            {
                continue;
            }

            var playerPos = Players[i].transform.position;

            // Copying the current local position keeps y and z; only x is recomputed below.
            playerPositions[i] = playerAvatarPositions[i] = PlayerAvatar[i].transform.localPosition;

            if (playerPos.x > endPos)
            {
                playerPositions[i].x = (barStartPos + barWidth);
                playerAvatarPositions[i].x = (barStartPos + barWidth);
            }
            else
            {
                // Maps world x onto the bar in a straight line. Example: start 0, finish 200,
                // racer at 50, barStartPos -6.16 and barWidth 12.4 give 0.25 × 12.4 − 6.16 ≈
                // -3.06. Racers past the finish are pinned to the bar end, but the start side is
                // not clamped.
                playerPositions[i].x = (((playerPos.x - startPos) / totalDistance) * (barWidth)) + (barStartPos);
                playerAvatarPositions[i].x = (((playerPos.x - startPos) / totalDistance) * (barWidth)) + (barStartPos);
            }
        }

        float LIMIT = 1f;

        float upperLimit = 1000000f;
        float lowerLimit = -1000000f;

        int heigestPosition = 0;

        int[] orderList = new int[4];

        // Sorts by descending x. Each pass picks the largest x below the previous pass's pick, so
        // orderList runs from the leader to the last racer.
        for (int i = 0; i < PlayerAvatar.Length; i++)
        {
            for (int j = 0; j < PlayerAvatar.Length; j++)
            {
                if (playerPositions[j].x < upperLimit && playerPositions[j].x > lowerLimit)
                {
                    lowerLimit = playerPositions[j].x;
                    heigestPosition = j;
                }
            }

            orderList[i] = heigestPosition;
            upperLimit = lowerLimit;
            lowerLimit = (-1000000f);

            if (i != 0)
            {
                // When a racer is within LIMIT of the one ahead, by real or already-adjusted
                // avatar x, its avatar is placed behind that racer's avatar by min(1, distance
                // from bar start / 4). For example, 7.5 units from the start gives a full 1-unit
                // step, and 2 units gives 0.5.
                if (Mathf.Abs(playerPositions[orderList[i]].x - playerPositions[orderList[i - 1]].x) < LIMIT ||
                    Mathf.Abs(playerAvatarPositions[orderList[i]].x - playerAvatarPositions[orderList[i - 1]].x) < LIMIT)
                {
                    if (playerPositions[i].x < (barStartPos + barWidth))
                    {
                        playerAvatarPositions[orderList[i]].x = playerAvatarPositions[orderList[i - 1]].x;
                        playerAvatarPositions[orderList[i]].x -= Mathf.Min(LIMIT, Mathf.Abs(playerPositions[orderList[i]].x - barStartPos) / LIMIT / 4f);
                    }
                }
            }
        }

        for (int i = 0; i < PlayerAvatar.Length; ++i)
        {
            if ((Players[i] == null)
                || (PlayerAvatar[i] == null))
            {
                continue;
            }

            // Only the avatars move; playerPositions keeps the true mapped values that were used
            // for ordering.
            PlayerAvatar[i].transform.localPosition = playerAvatarPositions[i];
        }
    }
    public void MakeAvatarSpin(GameObject character)
    {
        for (int i = 0; i < PlayerAvatar.Length; i++)
        {
            // Avatars are matched by object reference, so a character that is not in Players gets
            // no spin.
            if (Players[i] == character)
            {
                StartCoroutine(SpinAvatar(PlayerAvatar[i]));
                break;
            }
        }
    }
    IEnumerator SpinAvatar(GameObject avatar)
    {
        // Makes four quarter turns of -90° over 0.25 s each. After each turn the animation is
        // stopped and the rotation snapped to exactly -90 × j, so error cannot build up and the
        // fourth step ends at -360°, upright again.
        int j = 1;
        while (j <= 4)
        {
            // Checked both before and after each wait, because the avatar can be destroyed partway
            // through the spin.
            if (avatar == null)
            {
                yield break;
            }
            GHTool.RotateBy(avatar, new Vector3(0, 0, -90f), .25f);
            yield return new WaitForSeconds(.25f);
            if (avatar == null)
                yield break;
            GHTool.StopAnimation(avatar);
            avatar.transform.rotation = Quaternion.Euler(0, 0, -90 * j);
            j++;

        }
    }
    public void ResetPositionIndicator()
    {
        // Returns the bar to its unstretched state, so moveBar measures and moves it from a known
        // start.
        barMid.transform.localScale = Vector3.one;
        barStart.transform.localPosition = new Vector3(0f, 0f, 5f);
        barEnd.transform.localPosition = new Vector3(0f, 0f, 5f);

        // Clears both arrays but keeps their length.
        for (int i = 0; i < PlayerAvatar.Length; i++)
        {
            if (PlayerAvatar[i] != null)
            {
                Object.Destroy(PlayerAvatar[i]);
                PlayerAvatar[i] = null;
            }
            if (Players[i] != null)
            {
                Players[i] = null;
            }
        }

    }
}
