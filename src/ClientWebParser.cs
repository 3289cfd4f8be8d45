/*
 * Keeps the latest parsed response dictionary for readers and clears the base parser's busy flag
 * once a response is stored; InitializeParser resets the store to empty after the base setup.
 */
using System;
using System.Security.Cryptography;
using System.Collections.Generic;

 
public class ClientWebParser : WebParser
{
    public Dictionary<String, object> responseDataTable = new Dictionary<String, object>();

    /// <summary>
    /// Keeps the caller's dictionary as given; clearing isParserBusy marks the parse as finished.
    /// </summary>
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
