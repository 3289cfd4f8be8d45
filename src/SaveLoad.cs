/*
 * Writes and reads whole objects to a file in a documents folder chosen by platform. It uses
 * binary serialization unless useXML is set. Reads and writes build the same path from
 * GetDocumentPath plus the file name, and errors in the binary path are logged instead of thrown.
 */
using System;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Xml.Serialization;
using UnityEngine;	

public class SaveLoad 
{
    /// <summary>
    /// Chooses the format for both reads and writes, so a file must be read with the same setting
    /// that wrote it.
    /// </summary>
    private static bool useXML=false;

	public static string GetDocumentPath()
	{
		string temp = string.Empty;
		if(Application.platform == RuntimePlatform.IPhonePlayer)
		{
			string path = Application.persistentDataPath;
			temp = path.Replace(".apk", "/Documents/");
			temp = temp.Replace("app", string.Empty);
		}
		else if(Application.platform == RuntimePlatform.WindowsPlayer)
		{
			// Drops the last five characters and then the last path segment before adding
			// /Documents/. For example, "/a/b/cdefgh" becomes "/a/b/c", then "/a/b/Documents/".
			temp = Application.persistentDataPath.Substring(0, Application.persistentDataPath.Length - 5);
			temp = temp.Substring(0, temp.LastIndexOf('/')) + "/Documents/";
		}
        else if (Application.isEditor)
        {
            // In the editor the file name is used on its own, so the path resolves against the
            // current working directory.
            temp = string.Empty;
        }
        else
        {
            temp = Application.persistentDataPath + "/";
        }
		
		return temp;
	}
	

    public static void WriteSaveFile(string filename, object obj, System.Type iFileType)
    {
        
		string temp = GetDocumentPath();
		string path = temp + filename;		

        if (useXML)
        {
            XmlSerializer SeriesWriter = new XmlSerializer( iFileType );
            Stream writeStream = new FileStream(path, FileMode.Create);
            SeriesWriter.Serialize(writeStream, obj);
            writeStream.Close();
        }
        else
        {
            // FileMode.Create replaces any existing file before serialization starts.
            FileStream file = new FileStream(path, FileMode.Create);
            BinaryFormatter bformatter = new BinaryFormatter();

            try
            {
                bformatter.Serialize(file, obj);
            }
            catch (SerializationException sex)
            {
                // Only SerializationException is caught here; the finally block closes the file
                // either way.
                Debug.LogError("GH: Failed to serialize. Reason: " + sex.Message);
            }
            finally
            {
                file.Close();
            }
        }
    }

    public static object ReadSaveFile(string filename, System.Type iFileType)
    {
		string temp = GetDocumentPath();
		string path = temp + filename;

        if (useXML)
        {
            if (File.Exists(path))
            {
                XmlSerializer SeriesReader = new XmlSerializer( iFileType);
                Stream readStream = new FileStream(path, FileMode.Open);
                MasterSaveFile Series = SeriesReader.Deserialize(readStream) as MasterSaveFile;
                readStream.Close();
                return Series;
            }
            else
            {
                return null;
            }

        }
        else
        {
            // A missing file returns null, and a failed read is logged and also returns null.
            // Callers must check for null and cast the result.
            if (File.Exists(path))
            {
                Stream file = File.Open(path, FileMode.Open, FileAccess.Read);
                BinaryFormatter bformatter = new BinaryFormatter();
                object obj = null;
                try
                {
                    obj = bformatter.Deserialize(file);
                }
                catch (Exception sex)
                {
                    Debug.LogError("GH:Failed to deserialize. Reason: " + sex.Message);
                }
                finally
                {
                    file.Close();
                }
                return obj;
            }
            return null;
        }

    }
}
