/*
 * Serializable settings for one sound effect, kept in FxEmitter lists; volume and pitch default to
 * 1.
 */
using System;
using UnityEngine;

[Serializable]
public class FxSound
{
    public AudioClip Clip;
    public Transform EmmiterPosition;
    public bool Loop;
    public string Name = "Audio FX";
    public bool UseParent = true;
    public float Volume = 1f;
    public float Pitch = 1f;

    public FxSound()
    {
    }
}
