using System;
using System.Runtime.Serialization;

/// <summary>
/// One achievement's progress. A struct, so a new list already holds usable entries. It saves and loads itself
/// under keys that carry its index in the list.
/// </summary>
[Serializable]
public struct Achievement
{
    public int iCounter;
    public bool Completed;

    public void SaveGame(ref SerializationInfo info, int index)
    {
        info.AddValue("Achievement.iCounter" + index, iCounter, typeof(int));
        info.AddValue("Achievement.Completed" + index, Completed, typeof(bool));
    }

    public void LoadGame(ref SerializationInfo info, int index)
    {
        iCounter = (int)info.GetValue("Achievement.iCounter" + index, typeof(int));
        Completed = (bool)info.GetValue("Achievement.Completed" + index, typeof(bool));
    }
}
