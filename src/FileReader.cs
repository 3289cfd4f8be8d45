/*
 * Loads a JSON file from disk into a string-keyed dictionary. It returns null and logs an error
 * when the file is missing or reading throws.
 */
using UnityEngine;
using System;
using System.Collections.Generic;


#pragma warning disable
		
public class FileReader
{
	protected System.IO.FileInfo configSourceFile = null;
	protected System.IO.StreamReader reader = null;
	protected Dictionary<string, object> configFileData = new Dictionary<string, object>();
	protected string configData =  " ";
	
	public Dictionary<string, object> ReadFile(string configFileName)
	{
		string sourcePath = configFileName;
		configSourceFile = new System.IO.FileInfo(sourcePath);
		if (configSourceFile.Exists)
		{
			try
			{
				reader = configSourceFile.OpenText();
				configData = reader.ReadToEnd();
				reader.Close();
				
				// The as-cast yields null when the top-level JSON is not an object, so such a file
				// also returns null, without an error log.
				configFileData = MiniJSON.Json.Deserialize(configData) as Dictionary<string, object>;
				return configFileData;
			}
			catch (Exception e)
			{
				Debug.LogError("Failed to load config file: " + e);
				return null;
			}
		}
		
		Debug.LogError("config file not found.....");
		return null;
	}
}
