// Stand-in for Master Audio's PlaylistController (old release): one playlist's volume and current clip; no sound is
// played, the host reads the volume and clip name.
using UnityEngine;

public class PlaylistController : MonoBehaviour
{
    public bool loopPlaylist;

    float volume = 1f;
    float fadeFrom;
    float fadeTo;
    float fadeDuration;
    float fadeElapsed;
    bool fading;

    public float PlaylistVolume
    {
        get { return volume; }
    }

    public string CurrentClipName { get; private set; }

    // Fades over real time, so a paused game (timeScale 0) still fades; a time of 0 or less sets the volume at once.
    internal void FadeTo(float targetVolume, float fadeTime)
    {
        if (fadeTime <= 0f)
        {
            volume = targetVolume;
            fading = false;
            return;
        }
        fadeFrom = volume;
        fadeTo = targetVolume;
        fadeDuration = fadeTime;
        fadeElapsed = 0f;
        fading = true;
    }

    internal void PlayClip(string clipName)
    {
        CurrentClipName = clipName;
    }

    void Update()
    {
        if (!fading) return;
        fadeElapsed += Time.unscaledDeltaTime;
        if (fadeElapsed >= fadeDuration)
        {
            volume = fadeTo;
            fading = false;
        }
        else
        {
            volume = Mathf.Lerp(fadeFrom, fadeTo, fadeElapsed / fadeDuration);
        }
    }
}
