/*
 * Exercises AudioManager's effects and music and the FX option, using sounds built from EngineHost
 * clips of a set length so that time run with RunSeconds ends or keeps them. Objects the manager
 * destroys are checked with Unity's == null, which is true for a destroyed object, rather than
 * with Assert.Null.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

[Collection("Game")]
public class AudioTests
{
    static FxSound Sound(string name, float length, bool loop, float volume = 1f)
    {
        // Each clip gets the given length in seconds, which decides when a one-shot ends; volume
        // is 1 unless given.
        return new FxSound { Name = name, Clip = EngineHost.AudioClip(name, length), Loop = loop, Volume = volume };
    }

    // An object with the sounds in its emitter's list, as a level object is set up in its scene.
    static FxEmitter Emitter(string name, params FxSound[] sounds)
    {
        FxEmitter emitter = null;
        EngineHost.Construct(() =>
        {
            emitter = new GameObject(name).AddComponent<FxEmitter>();
            emitter.sounds = new FXSoundList { SoundList = new List<FxSound>(sounds) };
        });
        return emitter;
    }

    [Fact]
    public void PlayFxPlaysOneShotsOnTheirOwnObjectAndOneLoopPerEmitterUntilStopped()
    {
        GameWorld.Fresh();
        AudioManager audio = GameManager.Instance.AudioManager;
        Assert.Same(audio, GameObject.Find("Audio Manager").GetComponent<AudioManager>());
        // With the manager already in the scene but not referenced, InitializeAudio takes that one.
        GameManager.Instance.AudioManager = null;
        // With the reference cleared, InitializeAudio finds the manager already in the scene
        // instead of making a second one, as the single-instance check shows.
        GameManager.Instance.InitializeAudio(false);
        Assert.Same(audio, GameManager.Instance.AudioManager);
        Assert.Single(Object.FindObjectsOfType<AudioManager>());
        // Open is a 0.5 s one-shot at volume 0.8; Hum and Buzz are both loops, so only one of them
        // plays on this emitter at a time.
        FxEmitter emitter = Emitter("Door", Sound("Open", 0.5f, false, 0.8f), Sound("Hum", 2f, true, 0.6f), Sound("Buzz", 1f, true));

        AudioSource open = audio.PlayFX(emitter, "Open");
        AudioSource hum = audio.PlayFX(emitter, "Hum");
        AudioSource buzz = audio.PlayFX(emitter, "Buzz");
        EngineHost.Frame();

        Assert.Equal("Audio: Open", open.gameObject.name);
        Assert.Same(emitter.transform, open.transform.parent);
        Assert.True(open.isPlaying);
        Assert.Equal(0.8f, open.volume);
        Assert.True(hum.isPlaying && hum.loop);
        // Buzz gets nothing back while Hum loops on the same emitter, and an unknown name gives
        // null.
        Assert.True(buzz == null);
        Assert.Null(audio.PlayFX(emitter, "Missing"));

        // After the 0.5 s that Open lasts, its object is gone while the loop plays on.
        EngineHost.RunSeconds(0.5f);
        Assert.True(open == null);
        Assert.True(hum.isPlaying);

        // Pausing drops loops to zero volume, and resuming restores each sound's own volume, 0.6
        // for Hum.
        audio.PauseSounds();
        Assert.Equal(0f, hum.volume);
        audio.ResumeSounds();
        Assert.Equal(0.6f, hum.volume);

        // Once Hum is stopped and its object removed after a frame, the emitter is free for Buzz.
        audio.StopFX(emitter, "Hum", true);
        EngineHost.Frame();
        Assert.True(hum == null);
        buzz = audio.PlayFX(emitter, "Buzz");
        EngineHost.Frame();
        Assert.True(buzz != null && buzz.isPlaying);

        // Loading a level keeps the manager and its FX object.
        Application.LoadLevel("R1L1");
        EngineHost.Frame();
        Assert.True(audio != null && GameObject.Find("FX") != null);
    }

    [Fact]
    public void TheMusicFadesFromItsCurrentVolumeAndEffectsAtAPointKeepTheFxVolume()
    {
        GameWorld.Fresh();
        AudioManager audio = GameManager.Instance.AudioManager;
        AudioSource music = audio.transform.Find("Music").GetComponent<AudioSource>();
        // Sets the low and high music volumes; playback starts at the high value, 0.8.
        audio.SetMusicVolume(0.2f, 0.8f);
        audio.PlayMusic(EngineHost.AudioClip("theme", 60f), true);
        Assert.Equal(0.8f, music.volume);

        // SetMidVolume fades from the current 0.8 rather than jumping: one frame leaves it between
        // 0.78 and 0.8, and 2 s reach 0.2.
        audio.SetMidVolume();
        EngineHost.Frame();
        Assert.InRange(music.volume, 0.78f, 0.8f);
        EngineHost.RunSeconds(2);
        Assert.Equal(0.2f, music.volume);

        // A clip played at a point gets its own object named after the clip, at the 0.5 volume
        // given.
        audio.PlayFX(EngineHost.AudioClip("Thunder", 1f), Vector3.up, 0.5f);
        Assert.Equal(0.5f, GameObject.Find("Audio: Thunder").audio.volume);
    }

    [Fact]
    public void TheFxOptionMutesLoopsAndSilencesNewSoundsUntilTurnedBackOn()
    {
        GameWorld.Fresh();
        AudioManager audio = GameManager.Instance.AudioManager;
        OptionsWindow options = null;
        EngineHost.Construct(() =>
        {
            // The window stays inactive; ToggleFx is called on it directly.
            GameObject window = new GameObject("OptionsPanel");
            window.SetActive(false);
            options = window.AddComponent<OptionsWindow>();
            options.FxLabel = window.AddComponent<UILabel>();
            options.MusicLabel = new GameObject("Music").AddComponent<UILabel>();
            options.LanguajeLabel = new GameObject("Languaje").AddComponent<UILabel>();
            options.FullScreenLabel = new GameObject("FullScreen").AddComponent<UILabel>();
        });
        FxEmitter emitter = Emitter("Torch", Sound("Fire", 1f, true), Sound("Spark", 1f, false, 0.5f));
        AudioSource fire = audio.PlayFX(emitter, "Fire");
        Assert.True(GameManager.Instance.FxOn);

        // Turning FX off mutes the playing loop, makes new sounds start at 0 and sets NGUI's sound
        // volume to 0. Turning it back on restores 1 for Fire and Spark's own 0.5.
        options.ToggleFx();
        Assert.False(GameManager.Instance.FxOn);
        Assert.Equal(0f, fire.volume);
        Assert.Equal(0f, audio.PlayFX(emitter, "Spark").volume);
        Assert.Equal(0f, NGUITools.soundVolume);

        options.ToggleFx();
        Assert.True(GameManager.Instance.FxOn);
        Assert.Equal(1f, fire.volume);
        Assert.Equal(0.5f, audio.PlayFX(emitter, "Spark").volume);
        Assert.Equal(1f, NGUITools.soundVolume);
    }

    [Fact]
    public void FxEmitterEnvironmentPlaysItsAmbientLoopNamedAfterItsParent()
    {
        GameWorld.Fresh();
        FxEmitterEnvironment ambient = null;
        EngineHost.Construct(() =>
        {
            GameObject waterfall = new GameObject("Waterfall");
            // The ambient loop is named after the parent of the emitter's object, Cave, not after
            // Waterfall itself.
            waterfall.transform.parent = new GameObject("Cave").transform;
            waterfall.AddComponent<FxEmitter>();
            ambient = waterfall.AddComponent<FxEmitterEnvironment>();
            ambient.Clip = EngineHost.AudioClip("water", 3f);
            ambient.Volume = 0.6f;
        });

        EngineHost.RunFrames(2);

        // The loop is found as an AudioSource under the component's object once the two frames
        // have run.
        AudioSource loop = ambient.GetComponentInChildren<AudioSource>();
        Assert.EndsWith("Audio: Ev sound: Cave", loop.gameObject.name);
        Assert.True(loop.isPlaying && loop.loop);
        Assert.Equal(0.6f, loop.volume);
    }
}
