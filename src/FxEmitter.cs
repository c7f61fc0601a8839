/*
 * Holds a list of named FxSound entries that other components fill and read, by list index or by
 * name for clip assignment.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class FXSoundList
{
    public List<FxSound> SoundList;

    public FXSoundList()
    {
    }
}

public class FxEmitter : MonoBehaviour
{
    public FXSoundList sounds;

    public FxEmitter()
    {
    }

    /// <summary>
    /// Ensures sounds and its list exist so that later Add calls and lookups do not hit null.
    /// </summary>
    public void Awake()
    {
        if ((this.sounds == null))
        {
            this.sounds = new FXSoundList();
        }
        if ((this.sounds.SoundList == null))
        {
            this.sounds.SoundList = new List<FxSound>();
        }
    }

    private void Start()
    {
    }

    private void Update()
    {
    }

    public FxSound GetSound(int index)
    {
        return this.sounds.SoundList[index];
    }

    /// <summary>
    /// Updates only the first entry whose Name matches; an unknown key changes nothing.
    /// </summary>
    public void AssignClip(string key, AudioClip clip)
    {
        int i = 0;
        while ((i < this.sounds.SoundList.Count))
        {
            if ((key == this.sounds.SoundList[i].Name))
            {
                this.sounds.SoundList[i].Clip = clip;
                break;
            }
            i++;
        }
    }
}
