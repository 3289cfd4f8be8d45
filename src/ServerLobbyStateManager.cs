using UnityEngine;

/// <summary>
/// Manages the state checks and server communication logic for the multiplayer lobby.
/// </summary>
public class ServerLobbyStateManager
{
    // Private state variables
    private string dataRecieved = string.Empty;
    private string auth_token = string.Empty;
    private string roomID = string.Empty;
    private bool hasRoomID = false;
    private bool lobbyRegister_forceExitCoroutine = false;
    private bool serverRaceStarted = false;
    private bool gameReadyToStart = false;
    private int lobbyInfo_LoopCount = 0;
    /// <summary>
    /// Number of counted waits without a processed update before a timeout is declared.
    /// </summary>
    private int lobbyInfo_LoopTriesBeforeReconnect = 20;
    private bool lobbyConnectionLost = false;
    private bool hasHandledLobbyError = false;

    public ServerLobbyStateManager()
    {
    }

    /// <summary>
    /// Gets the auth token retrieved from the server.
    /// </summary>
    /// <returns>The auth token.</returns>
    public string GetAuthToken()
    {
        return this.auth_token;
    }

    /// <summary>
    /// Checks whether the registration polling should continue
    /// </summary>
    /// <returns>True if polling should continue, false otherwise.</returns>
    public bool ShouldContinueRegisterPolling()
    {
        return !this.serverRaceStarted && !this.hasRoomID && !this.lobbyRegister_forceExitCoroutine;
    }

    /// <summary>
    /// Sets the flag indicating the server race has started.
    /// </summary>
    public void ServerRaceStarted()
    {
        this.serverRaceStarted = true;
    }

    /// <summary>
    /// Sets the flag indicating the server race has ended.
    /// </summary>
    public void ServerRaceEnded()
    {
        this.serverRaceStarted = false;
    }

    /// <summary>
    /// Resets variables when the connection fails during registration polling.
    /// </summary>
    public void ConnectionFailedOnRegisterPolling()
    {
        // Stops registration polling without a room; ResetServerRegisterVars must run before
        // polling again.
        this.hasRoomID = false;
        this.lobbyRegister_forceExitCoroutine = true;
    }

    /// <summary>
    /// Checks if the server has assigned a room ID and extracts it from the parser.
    /// </summary>
    /// <param name="iparser">The server web parser.</param>
    /// <returns>True if a room ID was found, false otherwise.</returns>
    public bool HasServerAssignedRoomID(ServerWebParser iparser)
    {
        if (iparser.responseDataTable.ContainsKey("id"))
        {
            // Assumes "auth_token" is present whenever "id" is; if it is missing the indexer
            // throws, and a non-string value makes the cast throw.
            this.roomID = (string)iparser.responseDataTable["id"];
            this.auth_token = (string)iparser.responseDataTable["auth_token"];
            this.hasRoomID = true;
            // Setting the exit flag as well as hasRoomID makes ShouldContinueRegisterPolling
            // return false on the next check.
            this.lobbyRegister_forceExitCoroutine = true;
            return true;
        }
        return false;
    }

    /// <summary>
    /// Gets the room ID.
    /// </summary>
    /// <returns>The room ID.</returns>
    public string GetRoomID()
    {
        return this.roomID;
    }

    /// <summary>
    /// Resets variables to initialize a new server registration.
    /// </summary>
    public void ResetServerRegisterVars()
    {
        this.hasRoomID = false;
        this.lobbyRegister_forceExitCoroutine = false;
        this.serverRaceStarted = false;
    }

    // Lobby Info checks
    
    /// <summary>
    /// Checks whether the lobby info update polling should continue.
    /// </summary>
    public bool ShouldContinueLobbyPolling()
    {
        return !serverRaceStarted && !lobbyConnectionLost;
    }

    /// <summary>
    /// Increments the lobby info loop count.
    /// </summary>
    public void IncrementLobbyInfoLoopCount()
    {
        this.lobbyInfo_LoopCount++;
    }

    /// <summary>
    /// Resets the lobby info loop count.
    /// </summary>
    public void ResetLobbyInfoLoopCount()
    {
        this.lobbyInfo_LoopCount = 0;
    }

    /// <summary>
    /// Counts one more wait for the lobby info; always reports that parsing is not finished.
    /// </summary>
    public bool WaitForLobbyInfoParsing(ServerWebParser iparser)
    {
        // Each call counts toward the limit checked in CheckLobbyInfoDisconnect; at the default of
        // 20, the 20th call without a reset triggers the timeout.
        IncrementLobbyInfoLoopCount();
        return false;
    }

    /// <summary>
    /// Processes the parsed lobby info update.
    /// </summary>
    /// <returns>True to signal the caller to start the multiplayer race, false to continue.</returns>
    public bool ProcessLobbyInfoUpdate(ServerWebParser iparser)
    {
        // A parsed response, even an error one, counts as a reply, so the timeout counter
        // restarts.
        ResetLobbyInfoLoopCount();
        dataRecieved = string.Empty;
        foreach (string key in iparser.responseDataTable.Keys)
        {
            dataRecieved = dataRecieved + "|" + key + "|";
        }

        // gameReadyToStart is never cleared here, so once "joining_at" is seen every later update
        // returns true until ResetLobbyInfoVariables runs.
        if (iparser.responseDataTable.ContainsKey("joining_at"))
        {
            gameReadyToStart = true;
        }

        if (iparser.hasConnectionError)
        {
            lobbyConnectionLost = true;
        }

        // dataRecieved holds "|key|" per key, so any non-empty table gives length 3 or more;
        // length 0 means the response had no keys. A "message" key is treated as a server error
        // and also ends polling.
        if (dataRecieved.Length <= 1 || iparser.responseDataTable.ContainsKey("message") || iparser.hasConnectionError)
        {
            lobbyConnectionLost = true;
        }

        if (gameReadyToStart)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Checks whether the lobby connection has been lost.
    /// </summary>
    public bool HasLobbyConnectionLost()
    {
        return this.lobbyConnectionLost;
    }

    /// <summary>
    /// Handles error states and cleanup when lobby connection is lost.
    /// </summary>
    /// <returns>True if the caller should break the polling loop.</returns>
    public bool HandleLobbyInfoConnectionErrors(ServerWebParser iparser)
    {
        if (iparser.hasConnectionError)
        {
            lobbyConnectionLost = true;
        }

        // Fires at most once per lobby session: hasHandledLobbyError is latched below and cleared
        // only by ResetLobbyInfoVariables. A pending race start (gameReadyToStart) suppresses the
        // break even when the response looks like an error.
        bool shouldBreak = (dataRecieved.Length <= 1 || iparser.responseDataTable.ContainsKey("message") || iparser.hasConnectionError) && !gameReadyToStart && !hasHandledLobbyError;
        if (!hasHandledLobbyError && shouldBreak)
        {
            hasHandledLobbyError = true;
        }

        return shouldBreak;
    }

    /// <summary>
    /// Resets variables related to the lobby info polling coroutine.
    /// </summary>
    public void ResetLobbyInfoVariables()
    {
        gameReadyToStart = false;
        lobbyInfo_LoopCount = 0;
        // Restores the default number of waits allowed before CheckLobbyInfoDisconnect reports a
        // timeout.
        lobbyInfo_LoopTriesBeforeReconnect = 20;
        dataRecieved = string.Empty;
        lobbyConnectionLost = false;
        hasHandledLobbyError = false;
        // Clearing serverRaceStarted is required, because a timeout sets it and would otherwise
        // block the next polling session.
        serverRaceStarted = false;
    }

    /// <summary>
    /// Checks if the lobby info loop has forcibly timed out.
    /// </summary>
    /// <returns>True if the timeout limit is reached.</returns>
    public bool CheckLobbyInfoDisconnect()
    {
        if (this.lobbyInfo_LoopCount >= this.lobbyInfo_LoopTriesBeforeReconnect)
        {
            this.lobbyConnectionLost = true;
            this.serverRaceStarted = true;
            return true;
        }
        return false;
    }
}
