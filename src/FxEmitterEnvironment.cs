/*
 * Wraps the assigned clip in a looping FxSound, adds it to the required FxEmitter and starts it
 * through the AudioManager, immediately or after a random delay.
 */
using System;
using UnityEngine;

[RequireComponent(typeof(FxEmitter))]
public class FxEmitterEnvironment : MonoBehaviour
{
    public AudioClip Clip;
    public float Volume;
    public bool RandomStart;
    private FxEmitter emitter;
    private FxSound sound;

    public FxEmitterEnvironment()
    {
    }

    private void Start()
    {
        this.emitter = base.GetComponent<FxEmitter>();
        this.sound = new FxSound();
        this.sound.Clip = this.Clip;
        // Volume is fixed once here from FxOn. With effects off, the loop still plays, but at
        // volume 0.
        if (GameManager.Instance.FxOn)
        {
            this.sound.Volume = this.Volume;
        }
        else
        {
            this.sound.Volume = 0.0f;
        }
        this.sound.Loop = true;
        this.sound.UseParent = true;
        this.emitter.sounds.SoundList.Add(this.sound);
        if (transform.parent)
        {
            // This name, taken from the parent when there is one, is the key that Play passes to
            // PlayFX.
            this.sound.Name = "Ev sound: " + transform.parent.name;
        }
        else
        {
            this.sound.Name = "Ev sound: " + this.gameObject.name;
        }
        if (!this.RandomStart)
        {
            base.Invoke("Play", 0.0f);
        }
        else
        {
            // A delay in [0,1] s gives each emitter its own start time.
            float waitTime = UnityEngine.Random.Range(0.0f, 1f);
            base.Invoke("Play", waitTime);
        }
    }

    public void Play()
    {
        GameManager.Instance.AudioManager.PlayFX(this.emitter, this.sound.Name);
    }

    private void Update()
    {
    }
}
