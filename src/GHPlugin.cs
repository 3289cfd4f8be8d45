using UnityEngine;

public class GHPlugin 
{
#if UNITY_ANDROID
	static AndroidJavaObject _plugin;
#endif
    
	/**
 	This sets up a java object so that games can make static calls to it from C#. If the game is not running android
 	then _plugin will be null and we must not make static calls to _plugin when it is null.
 	**/
	static GHPlugin() 
	{
#if UNITY_ANDROID
		if( Application.platform != RuntimePlatform.Android && _plugin == null )
		{
			return;
		}
		
		using( var pluginClass = new AndroidJavaClass( "com.gartatro.bossrace.GHPlugin" ) )
		{
            _plugin = pluginClass.CallStatic<AndroidJavaObject>("init"); /* More info on android static function calls: http://docs.unity3d.com/Documentation/ScriptReference/AndroidJavaClass.CallStatic.html */
		}		
#endif
    }

    public static string GetAdvertisingID()
    {
        string id = "Editor";
#if UNITY_ANDROID
        id = GetAndroidID();
#endif
        return id;
    }

    public static string GetAndroidID()
    {
#if UNITY_ANDROID
		if( Application.platform != RuntimePlatform.Android )
		{
			return null;
		}
		
        string id = _plugin.CallStatic<string>("GetAndroidID");
        return id;
#else
        return null;
#endif
    }
}
