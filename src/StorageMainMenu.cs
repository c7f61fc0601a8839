/*
 * Once someone is signed in, runs a repeating series of storage examples one at a time. Start
 * creates the storage, log and user managers the examples depend on, and sets phase to -1 when no
 * one is signed in. Otherwise Update builds the example for the current phase whenever none
 * exists. When the running example reports it is done, Update cleans it up, advances the phase and
 * starts the next example. Each even phase runs a sleep example between the storage examples.
 */
using UnityEngine;

public class StorageMainMenu : MonoBehaviour, IMenu {


    IExample example;
    int phase;
    /// <summary>
    /// Phases 0 through 7 match the cases in GoToPhase, and the modulo in Update wraps the last
    /// phase back to 0.
    /// </summary>
    int kMaxPhases = 8;

    public StorageMainMenu()
    {
    }

	public static void DisplayText(string text)
	{
		// Each call looks up a scene object by the name "DisplayWindow" and reads its
		// DisplayWindow component.
		GameObject go = GameObject.Find("DisplayWindow");
		DisplayWindow window = (DisplayWindow)go.GetComponent("DisplayWindow");
		window.SetFromText(text);
	}

    
	void Start ()
	{
        OnScreenLog.Add("Initializing Systems\n");
        OnScreenLog.Add("\n");
		Storage.StorageManager.Create ();
        UnityPluginLog.PluginLogManager.Create(string.Empty);
        // The handler is removed again in OnDestroy, so the static event does not keep calling
        // this component after it is destroyed.
        UnityPluginLog.PluginLogManager.OnLog += OnLog;
		Users.UsersManager.Create (0);
		if( !Users.UsersManager.IsSomeoneSignedIn )
		{
			OnScreenLog.Add ("STORAGE EXAMPLE\n");
			OnScreenLog.Add ("---------------------------------\n");
			OnScreenLog.Add ("This demo requires someone be signed in to function properly.\n");

			//-1 is a magic number to disable other functionality in the Update function
			phase = -1;
		}
		else
		{
			OnScreenLog.Add ("STORAGE EXAMPLE\n");
			OnScreenLog.Add ("---------------------------------\n");
			OnScreenLog.Add ("Starting up...\n");
			OnScreenLog.Add ("NOTE: You must have someone signed in, and you must have access to\n");
			OnScreenLog.Add ("NOTE: the titles SCID (including write access) for this demo to work.\n");
			OnScreenLog.Add ("NOTE: You should update the AppXManifest with your SCID to see a working version of this demo\n");
			OnScreenLog.Add("\n");
		}
	}

    void OnDestroy()
    {
        UnityPluginLog.PluginLogManager.OnLog -= OnLog;
    }

    void OnLog(UnityPluginLog.LogChannels channels, string message)
    {
        Debug.LogError(message);
    }

    void ConnectedStorage()
    {
        // Passes -1 where phases 3 and 5 pass the first signed-in user's id.
        example = new ConnectedStorageExample(-1, Storage.ConnectedStorageCreationFlags.None);
        example.Start();
    }

    void UserBasedConnectedStorage()
    {
        // Reads the first entry in Users, which Start only allows when someone is signed in.
        example = new ConnectedStorageExample(Users.UsersManager.Users[0].Id, Storage.ConnectedStorageCreationFlags.None);
        example.Start();
    }

    void OnDemandUserBasedConnectedStorage()
    {
        example = new ConnectedStorageExample(Users.UsersManager.Users[0].Id, Storage.ConnectedStorageCreationFlags.OnDemand);
        example.Start();
    }

    void TitleStorageExample()
    {
        example = new TitleStorageExample(Users.UsersManager.Users[0].Id);
        example.Start(); 
    }

    void DoSleepExample()
    {
        example = new SleepExample();
        example.Start();
    }

    void GoToPhase(int cur)
    {
        switch (cur)
        {
            case 0:
                DoSleepExample();
                break;
            case 1:
                ConnectedStorage();
                break;
            case 2:
                DoSleepExample();
                break;
            case 3:
                UserBasedConnectedStorage();
                break;
            case 4:
                DoSleepExample();
                break;
            case 5:
                OnDemandUserBasedConnectedStorage();
                break;
            case 6:
                DoSleepExample();
                break;
            case 7:
                TitleStorageExample();
                break;
            default:
                DoSleepExample();
                break;
        }
    }

    void Update()
    {
        //If -1, no one is signed in and the examples are disabled.
        if (phase >= 0)
        {
            // On the first enabled frame no example exists yet, so one is built before AmDone is
            // read.
            if (example == null)
                GoToPhase(phase);

            if (example.AmDone)
            {
                example.Cleanup();
                // Example: at phase 7, ++phase makes it 8 and 8 % 8 gives 0, so the cycle restarts
                // with the sleep example.
                phase = ++phase%kMaxPhases;

                GoToPhase(phase);
            }
        }
    }

	void OnGUI()
	{
		
	}

    public void HandleMenu(MenuLayout layout, Menu self)
    {
        
	}

}
