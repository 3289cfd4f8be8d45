using System;
using System.Collections.Generic;

/// <summary>
/// The game server's parser: keeps the last parsed response for ServerLobbyStateManager.
/// </summary>
public class ServerWebParser : WebParser
{
    public Dictionary<String, object> responseDataTable = new Dictionary<String, object>();

    public override void ParseInfo(Dictionary<String, object> responseData)
    {
        responseDataTable = responseData;
        isParserBusy = false;
    }

    public override void InitializeParser()
    {
        base.InitializeParser();
        responseDataTable = new Dictionary<string, object>();
    }
}
