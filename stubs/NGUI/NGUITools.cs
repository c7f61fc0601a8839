// Stand-in for NGUI 3.5's NGUITools (sounds and activation helpers) and RealTime, written from the game's calls.
using UnityEngine;

public static class NGUITools
{
    static AudioSource mSource;
    static float mSoundVolume = 1f;

    public static float soundVolume
    {
        get { return mSoundVolume; }
        set { mSoundVolume = value; }
    }

    public static AudioSource PlaySound(AudioClip clip)
    {
        return PlaySound(clip, 1f, 1f);
    }

    // Plays the clip through the source on the persistent "NGUITools Sound" object; nothing when it would be silent.
    public static AudioSource PlaySound(AudioClip clip, float volume, float pitch)
    {
        volume *= mSoundVolume;
        if (clip == null || volume <= 0.01f) return null;
        if (mSource == null)
        {
            GameObject go = new GameObject("NGUITools Sound");
            Object.DontDestroyOnLoad(go);
            mSource = go.AddComponent<AudioSource>();
        }
        mSource.Stop();
        mSource.clip = clip;
        mSource.volume = volume;
        mSource.pitch = pitch;
        mSource.Play();
        return mSource;
    }

    // Activating an object whose direct children are all inactive activates them too, and so on down.
    public static void SetActive(GameObject go, bool state)
    {
        if (go == null) return;
        if (state) Activate(go);
        else go.SetActive(false);
    }

    static void Activate(GameObject go)
    {
        bool anyChildActive = false;
        foreach (Transform child in go.transform)
        {
            if (child.gameObject.activeSelf)
            {
                anyChildActive = true;
                break;
            }
        }
        if (!anyChildActive)
            foreach (Transform child in go.transform) Activate(child.gameObject);
        go.SetActive(true);
    }

    public static void SetActiveSelf(GameObject go, bool state)
    {
        if (go == null) return;
        if (go.activeSelf != state) go.SetActive(state);
    }
}

public static class RealTime
{
    // Unaffected by Time.timeScale.
    public static float deltaTime
    {
        get { return Time.unscaledDeltaTime; }
    }

    public static float time
    {
        get { return Time.realtimeSinceStartup; }
    }
}
