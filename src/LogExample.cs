using System;
using System.IO;
using Users;
using UnityAOT;
using UnityPluginLog;

using UnityEngine;

public class LogExample : MonoBehaviour {

	bool firstTime = true;

    public void DisplayText(string text) {
        gameObject.GetComponent<DisplayWindow>().SetFromText(text);
    }

    void Start()
    {
		// we must initialize DataPlatform here, if you don't make sure this is done somewhere
		// before any leaderboard calls you will jump into the DORequireInitialize asserts in the
		// plugins.
		DataPlatform.DataPlatformPlugin.InitializePlugin(0);
		DataPlatform.LeaderboardManager.Create();

		// The PluginLogManager receives any OutputDebugString from native plugins. This is useful if you are a debugging
		// a problem that causes a deadlock or crash as you can setup break points and check the state of variables in C#
		// to see if it's the cause of the deadlock or crash.
		PluginLogManager.OnLog += OnLog;
		PluginLogManager.Create(String.Empty);
		
		PluginLogManager.SetLogPath("T:\\plugins.log");
        UsersManager.Create(0);
		
		// This is attached in Start, before Update issues RequestSignIn, so the handler is in
		// place when sign-in completes.
		UsersManager.OnSignInComplete += OnSignInComplete;
		
		OnScreenLog.Add("Log Example starting up\n");
    }
	
	/// <summary>
	/// Errors and exceptions go to the Unity console as one message. Other channels are split on
	/// '\n' so each line becomes its own on-screen entry. For example, "a\nb\n" adds "a", "b" and
	/// an empty line.
	/// </summary>
	void OnLog(LogChannels channel, string message) 
	{
		if (channel == LogChannels.ERROR || channel == LogChannels.EXCEPTION)
		{
			Debug.LogError(message);
		}
		else
		{
			string[] lines = message.Split('\n');

			foreach (string line in lines)
			{
				OnScreenLog.Add(line);
			}
		}
	}
	
	void OnSignInComplete(int resultType, int userId) 
	{
		// There's some built in support in plugins for C# asserts on plugins and other
		// logic. If a plugin is assert free then you shouldn't see any asserts that come into
		// unity in the editor.
		object foo = null;
		
		// Dereferencing null throws a NullReferenceException inside the sign-in callback, so the
		// log system has an exception from a callback to catch.
		foo.GetType();
	}
	
    void Update()
    {
        // The guard runs this block only once, on the first frame, after Start has created the
        // managers it uses.
        if(firstTime == true) {
            firstTime = false;

            DisplayText("Log Example\r\n" +
						"--------------------------------\r\n" +
						"\r\n" +
						"This demo attempts to show how to use the Log example.\r\n" +
						"\r\n" +
						"* This demo expects to be used from an improper sandbox\r\n" +
						"* This is supposed to show how the log system works at catching\r\n" +
						"  exceptions and other improper behaviour.\r\n" +
						"* Output should be written to T:\\plugins.log\r\n" +
						"\r\n" +
						"NOTE: This will throw with both release and debug builds of the plugins but only the debug build of the \r\n" +
						"      plugin will actually log the exception by default, this is intentional and you can change this \r\n" +
						"      behavior in the native plugin IUnityPluginLog.h header file with some macros on a per plugin basis.\r\n" +
						"\r\n" +
						"* UNITY_ENABLE_LOGGING  - to turn on logging for plugin\r\n" +
						"* UNITY_ENABLE_TRACEING - to turn on tracing for plugin\r\n" +
						"\r\n" +
						"Or you can compile in logging globally in release builds by tweaking the ifdef.\r\n" +
						"\r\n" + 
						"    #if _DEBUG || defined(UNITY_ENABLE_LOGGING)\r\n" +
						"	  #define UNITY_COMPILE_IN_LOGGING 1\r\n" +
						"	#endif\r\n"
				);
			
			// This will throw as we attempt to search for a leaderboard that doesn't exist
			OnScreenLog.Add("Bad leaderboard call now, this will throw an exception!\n");
			OnScreenLog.Add("You will not see the log for this exception if DataPlatform is a release\n");
			OnScreenLog.Add("build of the plugin.\n");
			
			PluginLogManager.LogError("This is a C# logerror message");
			PluginLogManager.Log("This is a C# log message");
			
			// This reads the first entry of UsersManager.Users, so at least one user must be
			// present.
			DataPlatform.LeaderboardManager.GetLeaderboardAsync(
					UsersManager.Users[0].Id,
					string.Empty,
					"myleaderboard",
					null
				);
			
			OnScreenLog.Add("\n");
			OnScreenLog.Add("\n");
			
			OnScreenLog.Add("Firing up sign in request so we can throw from a callback. Much like the leaderboard exception if Users is compiled as release\n");
			OnScreenLog.Add("you will not see this exception. In addition, you can filter each target to contain only select errors. See the documentation for\n");
			OnScreenLog.Add("more details\n");
			
			UsersManager.RequestSignIn(AccountPickerOptions.None, ulong.MaxValue);
        }
    }
}
