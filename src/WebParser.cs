/*
 * Holds shared state for response parsers, plus helpers that read values out of decoded response
 * tables. Subclasses override ParseInfo, InitializeParser resets the flags before a parse, and
 * HasFailed marks a failure. The TryGettingResponseData helpers don't throw on missing data: they
 * return an empty string, set hasConnectionError and add to errorMessages. The GetVar overloads
 * return 0 or an empty string when the key is absent.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using JSON;

public class WebParser
{
	public bool isParserBusy;
	public bool hasConnectionError;
	public string responseHeader = "201";
	public ArrayList errorMessages = new ArrayList();
	
	public WebParser()
	{
	}
	
	public virtual void ParseInfo(Dictionary<string, object> responseData)
	{	
	}
	
	/// <summary>
	/// Clears the header, marks the parser busy and drops any earlier connection error;
	/// errorMessages is not cleared here.
	/// </summary>
	public virtual void InitializeParser()
	{
		responseHeader = string.Empty;
		isParserBusy = true;
		hasConnectionError = false;
	}

	public virtual void HasFailed()
	{
		hasConnectionError = true;
	}
	
	protected string TryGettingResponseData(object iResponseData)
	{
		if(iResponseData != null)
			return iResponseData.ToString();
		else
		{
			errorMessages.Add("Failed to parse the json object");
			hasConnectionError = true;
			
			return string.Empty;
		}
	}
	
	/// <summary>
	/// A missing key always sets hasConnectionError; iNeedToLogError only decides whether a message
	/// naming the key is added.
	/// </summary>
	protected string TryGettingResponseData(Hashtable iResponse, string iKey, bool iNeedToLogError)
	{
		string lResult = string.Empty;
		
		if(iResponse == null)
		{
			errorMessages.Add("Hashtable is null!");
			hasConnectionError = true;
		}
		else
		{
			object tResponseData = iResponse[iKey];
			
			if(tResponseData != null)
				lResult = tResponseData.ToString();
			else
			{
				if(iNeedToLogError)
				{
					errorMessages.Add("Failed to parse the json object:" + iKey);
				}
				hasConnectionError = true;
			}
		}
		
		return lResult;
	}
	
	protected string TryGettingResponseData(Hashtable iResponse, string iKey)
	{
		return TryGettingResponseData(iResponse, iKey, true);
	}
	
	
	/// <summary>
	/// The first argument only picks the overload; its value is never read.
	/// </summary>
	public int GetVar(int iVar, string iVarName, Dictionary<string, object> iResponseDataTable)
	{
		int lResult = 0;
		
		if(iResponseDataTable.ContainsKey(iVarName))
		{
			// The value is cast to long and turned into text, so 42L becomes "42" and parses to
			// 42; a value above int.MaxValue makes int.Parse throw, which is reported and leaves
			// 0.
			string m_num = (long)iResponseDataTable[iVarName] + string.Empty;
		    try{
				lResult = int.Parse(m_num);
			}catch(Exception e){
				GHTool.ShowCrashError("Error:"+e.Message+"\n"+e.Source+"\n"+e.StackTrace);
			}
		}
		
		return lResult;
	}
	
	public float GetVar(float iVar, string iVarName, Dictionary<string, object> iResponseDataTable)
	{
		float lResult = 0;
		
		if(iResponseDataTable.ContainsKey(iVarName))
		{
			string m_num = iResponseDataTable[iVarName] + string.Empty;
			try{
				lResult = float.Parse(m_num);
			}catch(Exception e){
				GHTool.ShowCrashError("Error:"+e.Message+"\n"+e.Source+"\n"+e.StackTrace);
			}
		}	
		return lResult;
	}
	
	public string GetVar(string iVar, string iVarName, Dictionary<string, object> iResponseDataTable)
	{
		string lResult = string.Empty;
		
		if(iResponseDataTable.ContainsKey(iVarName))
		{
			lResult = iResponseDataTable[iVarName] + string.Empty;
		}
		
		return lResult;
	}
}
