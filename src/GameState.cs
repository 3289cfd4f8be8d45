/*
 * Game states; FailedToLoad is set to 4, so the value 3 matches no member.
 */
using UnityEngine;

public enum GameState
{
    FirstLaunch,

    Loading,

    Normal,

    FailedToLoad = 4
}
