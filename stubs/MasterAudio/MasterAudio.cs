// Stand-in for Master Audio's MasterAudio (old release): the scene's audio manager, reduced to the playlist calls the
// game makes; it finds the scene's PlaylistControllers and tells them to fade or change clip.
using UnityEngine;

public class MasterAudio : MonoBehaviour
{
    static MasterAudio instance;

    public float crossFadeTime;
    public float masterPlaylistVolume = 1f;

    public bool playlistsMuted { get; set; }

    // The active MasterAudio in the scene, kept until it is destroyed; null if there is none.
    public static MasterAudio Instance
    {
        get
        {
            if (instance == null) instance = (MasterAudio)FindObjectOfType(typeof(MasterAudio));
            return instance;
        }
    }

    // The first active PlaylistController in the scene.
    public static PlaylistController OnlyPlaylistController
    {
        get
        {
            PlaylistController[] controllers = FindObjectsOfType<PlaylistController>();
            if (controllers.Length == 0)
            {
                Debug.LogError("MasterAudio: there is no PlaylistController in the scene.");
                return null;
            }
            return controllers[0];
        }
    }

    public static void FadeAllPlaylistsToVolume(float targetVolume, float fadeTime)
    {
        if (!HasInstance("FadeAllPlaylistsToVolume")) return;
        PlaylistController[] controllers = FindObjectsOfType<PlaylistController>();
        if (controllers.Length == 0)
        {
            Debug.LogError("MasterAudio: there is no PlaylistController in the scene to fade.");
            return;
        }
        foreach (PlaylistController controller in controllers) controller.FadeTo(targetVolume, fadeTime);
    }

    public static void FadePlaylistToVolume(string playlistControllerName, float targetVolume, float fadeTime)
    {
        if (!HasInstance("FadePlaylistToVolume")) return;
        PlaylistController controller = FindController(playlistControllerName);
        if (controller != null) controller.FadeTo(targetVolume, fadeTime);
    }

    public static void TriggerPlaylistClip(string playlistControllerName, string clipName)
    {
        if (!HasInstance("TriggerPlaylistClip")) return;
        PlaylistController controller = FindController(playlistControllerName);
        if (controller != null) controller.PlayClip(clipName);
    }

    // Unmutes the playlists; the controllers keep their clip and volume.
    public static void ResumeAllPlaylists()
    {
        if (!HasInstance("ResumeAllPlaylists")) return;
        Instance.playlistsMuted = false;
    }

    static bool HasInstance(string call)
    {
        if (Instance != null) return true;
        Debug.LogError("MasterAudio." + call + ": there is no MasterAudio in the scene.");
        return false;
    }

    static PlaylistController FindController(string controllerName)
    {
        foreach (PlaylistController controller in FindObjectsOfType<PlaylistController>())
            if (controller.name == controllerName) return controller;
        Debug.LogError("MasterAudio: there is no PlaylistController named '" + controllerName + "'.");
        return null;
    }
}
