/*
 * Wraps the analytics agent singleton. Start opens a session with the stored key, and SendEvent
 * logs events with or without parameters. The lifecycle methods end the session on quit, loss of
 * focus or pause, and reopen it on regaining focus or resuming. Being a plain class, these methods
 * run only when a caller forwards them.
 */
using System.Collections.Generic;
using UnityEngine;

public class FlurryManager {

	bool DEBUG = false;
	
	string FLURRY_API_NAME = "XXXXXXXXXXXXXXXXXXXXXXX";
	
	public void Start(){
		FlurryAgent.Instance.debug_mode = true;
		FlurryAgent.Instance.onStartSession(FLURRY_API_NAME);
	}

	public void OnDestroy(){
		FlurryAgent.Instance.onEndSession();
	}


	public void SendEvent(string _event) {
		FlurryAgent.Instance.logEvent(_event);
	}
	public void SendEvent(string _event, Dictionary<string, string> parameters) {
		FlurryAgent.Instance.logEvent(_event, parameters);
	}


	public void OnApplicationQuit(){
		FlurryAgent.Instance.onEndSession();
	}
	public void OnApplicationFocus(bool focusStatus){
		if(focusStatus){
			FlurryAgent.Instance.onStartSession(FLURRY_API_NAME);
		}
		else{
			FlurryAgent.Instance.onEndSession();
		}	
	}
	public void OnApplicationPause(bool pauseStatus){
		if(!pauseStatus){
			FlurryAgent.Instance.onStartSession(FLURRY_API_NAME);
		}
		else{
			FlurryAgent.Instance.onEndSession();
		}		
	}
}
