/*
 * Central audio service that survives scene loads: it builds a Music child with one looping
 * AudioSource and an FX child that holds effect objects. Each effect plays from its own new
 * GameObject that destroys itself after its clip length, except looping emitter sounds, which are
 * tracked in loopingFX (one per emitter) with their base volume in loopVolumes until StopFX
 * removes them. Effect volume is the given or stored volume times fxVolume. Music volume fades
 * each frame between the bounds given to SetMusicVolume once SetMidVolume or SetMaxVolume starts a
 * fade.
 */
using UnityEngine;
using System.Collections.Generic;

public class AudioManager : MonoBehaviour
{
    GameObject Music;
    AudioSource musicSource;

    GameObject Fx;
    /// <summary>
    /// At most one looping object per emitter; PlayFX checks this before adding, since
    /// Dictionary.Add throws on a key that is already present.
    /// </summary>
    Dictionary<FxEmitter, GameObject> loopingFX;
    /// <summary>
    /// Volume of each looping object before fxVolume is applied, kept so ResumeSounds can rebuild
    /// it after PauseSounds set it to zero.
    /// </summary>
    Dictionary<GameObject, float> loopVolumes;

    /// <summary>
    /// Set by SetMaxVolume and SetMidVolume respectively; each of those methods clears the other
    /// flag.
    /// </summary>
    bool fadeIn;
    bool fadeOut;

    float fxVolume;
    float musicVolume;
    float minMusicVolume;
    float maxMusicVolume;
    /// <summary>
    /// Volume units per second when fading out; fading in multiplies it by maxMusicVolume.
    /// </summary>
    float fadeSpeed = 0.5f;

    void Awake()
    {
        // Keeping the manager across scenes keeps the music source, and any loops parented under
        // FX, playing through level loads.
        DontDestroyOnLoad(gameObject);

        Music = new GameObject("Music");
        Music.transform.position = new Vector3(0, 0, 0);
        Music.transform.parent = gameObject.transform;
        musicSource = Music.AddComponent<AudioSource>();
        musicSource.loop = true;

        Fx = new GameObject("FX");
        Fx.transform.position = new Vector3(0, 0, 0);
        Fx.transform.parent = gameObject.transform;
        loopingFX = new Dictionary<FxEmitter, GameObject>();
        loopVolumes = new Dictionary<GameObject, float>();
    }

    void Update()
    {
        if (fadeOut)
        {
            // A step that passes the minimum is still applied for that frame; the next frame snaps
            // to the minimum and ends the fade.
            if (musicVolume <= minMusicVolume)
            {
                musicSource.volume = minMusicVolume;
                musicVolume = minMusicVolume;
                fadeOut = false;
            }
            else
            {
                // With fadeSpeed 0.5 the fall is 0.5 per second, so going from 0.8 to 0.2 takes
                // about 1.2 seconds.
                musicVolume -= fadeSpeed * Time.deltaTime;
                musicSource.volume = musicVolume;
            }
        }

        if (fadeIn)
        {
            if (musicVolume >= maxMusicVolume)
            {
                musicSource.volume = maxMusicVolume;
                musicVolume = maxMusicVolume;
                fadeIn = false;
            }
            else
            {
                // The rise is relative to the maximum: with max 0.8 it is 0.4 per second, so going
                // from 0.2 back to 0.8 takes about 1.5 seconds.
                musicVolume += fadeSpeed * Time.deltaTime * maxMusicVolume;
                musicSource.volume = musicVolume;
            }
        }
    }

    /// <summary>
    /// Linear search by exact name where the first match wins. With no match a warning is logged
    /// and a new FxSound is returned, so callers check its Clip before playing.
    /// </summary>
    public FxSound GetFxSound(FxEmitter emitter, string SoundName)
    {
        FxSound Sound = new FxSound();
        bool found = false;

        for (int i = 0; i < emitter.sounds.SoundList.Count; i++)
        {
            if (SoundName == emitter.sounds.SoundList[i].Name)
            {
                Sound = emitter.sounds.SoundList[i];
                found = true;
                break;
            }
        }

        if (!found)
        {
            Debug.LogWarning(SoundName + " not found");
        }

        return Sound;
    }

    void OnApplicationQuit()
    {
        // The parent of the Music object is this manager's own GameObject, so this removes the
        // manager together with its Music and FX children.
        Destroy(musicSource.transform.parent.gameObject);
    }

    public void SetFxVolume(float volume)
    {
        fxVolume = Mathf.Clamp01(volume);
    }

    public void SetMusicVolume(float min, float max)
    {
        // Both bounds are clamped to 0..1 and the fade level jumps to the maximum, but
        // musicSource.volume only picks it up on the next fade step or a PlayMusic call that
        // restarts the clip.
        maxMusicVolume = Mathf.Clamp01(max);
        minMusicVolume = Mathf.Clamp01(min);
        musicVolume = maxMusicVolume;
    }

    public void SetMidVolume()
    {
        fadeOut = true;
        fadeIn = false;
    }

    public void SetMaxVolume()
    {
        fadeOut = false;
        fadeIn = true;
    }

    public void PlayFX(AudioClip clip, Transform emitter)
    {
        PlayFX(clip, emitter, 1f, 1f);
    }

    public void PlayFX(AudioClip clip, Transform emitter, float volume)
    {
        PlayFX(clip, emitter, volume, 1f);
    }

    public void PlayFX(AudioClip clip, Transform emitter, float volume, float pitch)
    {
        GameObject go = new GameObject("Audio: " + clip.name); // nuevo objeto para ventaja del mezclador, esto es clave!
        go.transform.parent = Fx.transform;

        AudioSource AS = go.AddComponent<AudioSource>();
        AS.clip = clip;
        // fxVolume is 0 until SetFxVolume is called, so every effect is silent before then.
        AS.volume = (volume * fxVolume);
        AS.pitch = pitch;
        AS.Play();
        // The object removes itself after clip.length seconds.
        Destroy(go, clip.length);
    }

    public void PlayFX(AudioClip clip, Vector3 point)
    {
        PlayFX(clip, point, 1f, 1f);
    }

    public void PlayFX(AudioClip clip, Vector3 point, float volume)
    {
        PlayFX(clip, point, volume, 1f);
    }

    public void PlayFX(AudioClip clip, Vector3 point, float volume, float pitch)
    {
        // Unparented and placed at the world point. Its volume follows fxVolume.
        GameObject go = new GameObject("Audio: " + clip.name);
        go.transform.position = point;

        AudioSource AS = go.AddComponent<AudioSource>();
        AS.clip = clip;
        AS.volume = (volume * fxVolume);
        AS.pitch = pitch;
        AS.Play();
        Destroy(go, clip.length);
    }

    public AudioSource PlayFX(FxEmitter emitter, string SoundName)
    {
        Transform emitterTransform = emitter.transform;
        FxSound Sound = GetFxSound(emitter, SoundName);

        if (Sound.Clip != null)
        {
            AudioClip clip = Sound.Clip;
            float volume = Sound.Volume;
            float pitch = Sound.Pitch;
            bool useparent = Sound.UseParent;
            bool loop = Sound.Loop;

            if (loop)
            {
                GameObject go = new GameObject(emitter + " Audio: " + Sound.Name);


                if (useparent)
                {
                    // Children of an inactive object are inactive too, so when the emitter is
                    // switched off the loop goes under the emitter's parent at the same position
                    // and can still play.
                    if (emitterTransform.gameObject.activeSelf)
                    {

                        go.transform.position = emitterTransform.transform.position;
                        go.transform.parent = emitterTransform.transform;

                    }
                    else
                    {
                        go.transform.position = emitterTransform.transform.position;
                        go.transform.parent = emitterTransform.transform.parent;

                    }
                }
                else
                {
                    // Without UseParent the sound sits at the FX holder's origin instead of
                    // following the emitter.
                    go.transform.parent = Fx.transform;
                    go.transform.localPosition = Vector3.zero;
                }

                AudioSource AS = go.AddComponent<AudioSource>();
                AS.clip = clip;
                AS.volume = (volume * fxVolume);
                AS.pitch = pitch;
                AS.loop = loop;

                if (useparent == true)
                {
                    AS.minDistance = 3f;
                }

                // When the emitter already has a loop, the new object is destroyed instead of
                // played and the existing loop is left as it was; the AudioSource is returned in
                // both cases.
                if (!isInLoopList(emitter, go))
                {
                    AS.Play();
                    loopingFX.Add(emitter, go);
                    loopVolumes.Add(go, volume);
                }
                else
                {
                    Destroy(go);
                }

                return AS;
            }
            else
            {
                GameObject go = new GameObject("Audio: " + Sound.Name); // nuevo objeto para ventaja del mezclador, esto es clave!

                if(useparent)
                {
                    go.transform.position = emitterTransform.transform.position;
                    go.transform.parent = emitterTransform.transform;
                }else
                {
                    go.transform.parent = Fx.transform;
                    go.transform.localPosition = Vector3.zero;
                }
                
                AudioSource AS = go.AddComponent<AudioSource>();
                AS.clip = clip;
                AS.volume = (volume * fxVolume);
                AS.pitch = pitch;
                AS.loop = loop;
                AS.Play();
                // One-shot objects are not tracked; a caller holding the returned AudioSource
                // loses it when the object expires.
                Destroy(go, clip.length);
                return AS;
            }
        }

        // Reached when no sound of that name with a clip was found.
        return null;
    }

    /// <summary>
    /// True when the emitter already has an entry in loopingFX.
    /// </summary>
    bool isInLoopList(FxEmitter emitter, GameObject go)
    {
        bool found = false;

        GameObject emitterLoop = new GameObject("SoundTest");

        if ((loopingFX.TryGetValue(emitter, out emitterLoop)))
        {
            found = true;
        }
        Destroy(GameObject.Find("SoundTest"));

        return found;
    }

    public void PauseSounds()
    {
        if (loopingFX == null) return;

        foreach (GameObject loop in loopingFX.Values)
        {
            // Unity's overloaded bool check skips loop objects that were destroyed but are still
            // stored in the dictionary.
            if (loop)
            {
                // Loops are muted rather than stopped, so they keep their playback position and
                // ResumeSounds only has to restore the volume.
                loop.audio.volume = 0.0f;
            }
        }
    }

    public void ResumeSounds()
    {

        // Nothing resumes outside play mode, while a loading panel is shown, or with FX turned
        // off. Resumed loops get their sound's volume × fxVolume again.
        if (!Application.isPlaying ||
        (GameManager.Instance.MenuManager && (GameManager.Instance.MenuManager.LoadingLevelPanel.IsActive ||GameManager.Instance.MenuManager.LoadingWorldPanelDefault.IsActive)) ||!GameManager.Instance.FxOn )
        {
            return;
        }


        foreach (GameObject loop in loopingFX.Values)
        {
            if (loop)
            {
                // Example: a loop stored with volume 0.6 and fxVolume 0.5 comes back at 0.3.
                loop.audio.volume = loopVolumes[loop] * fxVolume;
            }
        }
    }

    /// <summary>
    /// The loop is found by emitter alone. With inmediate false the object stays for one more clip
    /// length. Both dictionary entries are removed at once, even when the object was already
    /// destroyed, so the emitter can start a new loop right away.
    /// </summary>
    public void StopFX(FxEmitter emitter, string SoundName, bool inmediate)
    {
        GameObject emitterLoop;

        if (loopingFX.TryGetValue(emitter, out emitterLoop))
        {
            if (emitterLoop != null)
            {
                if (inmediate)
                {
                    Destroy(emitterLoop.gameObject);
                }
                else
                {
                    Destroy(emitterLoop.gameObject, emitterLoop.audio.clip.length);
                }
            }

            loopingFX.Remove(emitter);
            loopVolumes.Remove(emitterLoop);
        }
    }

    public void PlayMusic(AudioClip clip, bool rewind)
    {
        // The same clip is not restarted unless rewind is true, so calling this again on a scene
        // change keeps the track playing without a break.
        if (clip != musicSource.clip || rewind)
        {
            musicSource.clip = clip;
            musicSource.volume = musicVolume;
            musicSource.loop = true;
            musicSource.Play();
        }

    }
}
