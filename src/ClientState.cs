/*
 * Four client phases, from main menu through lobby and racing to post-race.
 */
using UnityEngine;

public enum ClientState
{
    MainMenu,
    Lobby,
    Racing,
    PostRace
}
