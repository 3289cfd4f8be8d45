/*
 * Declares a class that holds no state and defines no members.
 */
using UnityEngine;

public class ClientLobbyStateManager {

}
