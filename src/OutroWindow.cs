/*
 * Plays an outro scene with scrolling credits, then returns to the reign selection menu. OnFinish,
 * once showing completes, starts the credits tween, switches to the ending music, mutes ambient
 * and prop sounds and places a copy of OutroScene under this window. Hide undoes the audio
 * changes, opens SelectReignPanel and destroys that copy. Update blocks skipping for the first 3
 * seconds, then closes the window on any key or once the credits tween has stopped.
 */
using UnityEngine;

public class OutroWindow : UIWindow {

    public GameObject OutroScene;
    public float CreditsDelay;
    public float SplashMusicDelay;
    public UITweener creditsTween;
    GameObject outroInstance;
    bool canSkip;
    float minSkiptime = 3.0f;
    float currentSkiptime;
    float currentSplashDelay;
    Animator creditsAnimator;
    float defaultCrossFade;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
        if (!IsActive) return;
        // Before the unlock, frames only count down. After it, a credits tween that is no longer
        // enabled closes the window.
        if(!canSkip)
        {
            // Counts down in scaled time. When it reaches zero, it is refilled for the next
            // showing and skipping is unlocked.
            currentSkiptime -= Time.deltaTime;
            if(currentSkiptime <= 0)
            {
                currentSkiptime = minSkiptime;
                canSkip = true;
            }
        }
        else if(!creditsTween.enabled)
        {
            Hide();
        }

        if(canSkip && InputVELDANIA.AnyKeyDown)
        {
            Hide();
        }
	}

    public override void Show()
    {
        currentSkiptime = minSkiptime;
                 // Caches the crossfade time so that Hide can put it back.
                 defaultCrossFade  = MasterAudio.Instance.crossFadeTime;
        base.Show();
    }

    public override void Hide()
    {
         canSkip = false;
        GameManager.Instance.MenuManager.SelectReignPanel.Show();
        MasterAudio.Instance.crossFadeTime =defaultCrossFade;
        MasterAudio.OnlyPlaylistController.loopPlaylist = true;
        MasterAudio.TriggerPlaylistClip("MusicControl", "FUNK_MENU_110bpm");
        
        if(GameManager.Instance.MusicOn)
        {
            MasterAudio.FadePlaylistToVolume("AmbientControl", 1, 0.3f);
            MasterAudio.FadePlaylistToVolume("Props", 1, 0.3f);
        }
        Destroy(outroInstance);
		
        base.Hide();
    }

    public override void OnFinish()
    {
        // This branch runs when the show transition finishes. The else branch runs after hiding
        // and rewinds the tween with no delay.
        if (IsActive || !IsHide)
        {
            creditsTween.delay = CreditsDelay;
            creditsTween.PlayForward();
            currentSplashDelay = SplashMusicDelay + creditsTween.delay;
            MasterAudio.TriggerPlaylistClip("MusicControl", "funk_titans_ending_with_loop_1");
            MasterAudio.OnlyPlaylistController.loopPlaylist = true;
            MasterAudio.FadePlaylistToVolume("AmbientControl", 0, 0.3f);
            MasterAudio.FadePlaylistToVolume("Props", 0, 0.3f);
            if(GameManager.Instance.MusicOn)
            {
             MasterAudio.FadePlaylistToVolume("MusicControl", 1, 0.3f);
            }
			outroInstance = Instantiate(OutroScene, Vector3.zero, transform.localRotation) as GameObject;
			
			outroInstance.transform.parent = this.gameObject.transform;
			outroInstance.transform.localPosition = Vector3.zero;
			outroInstance.transform.localScale = Vector3.one;
        }
        else
        {
            creditsTween.delay = 0;
            creditsTween.ResetToBeginning();
        }
        base.OnFinish();
    }
}
