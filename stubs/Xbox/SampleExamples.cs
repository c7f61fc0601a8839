// Stand-in for the Xbox One storage sample's examples: each does a small piece of work on the stand-ins (a file
// written and read back under Application.persistentDataPath, or a pause of a few frames) and logs it on screen.
using System;
using System.IO;
using Storage;
using UnityEngine;

public class ConnectedStorageExample : IExample
{
    readonly int userId;
    readonly ConnectedStorageCreationFlags flags;
    bool amDone;

    // A user id below 0 uses the console-wide (machine) storage.
    public ConnectedStorageExample(int userId, ConnectedStorageCreationFlags flags)
    {
        this.userId = userId;
        this.flags = flags;
    }

    public bool AmDone
    {
        get { return amDone; }
    }

    public void Start()
    {
        string owner = userId < 0 ? "machine" : "user-" + userId;
        OnScreenLog.Add("Connected storage example (" + owner + ", " + flags + ")\n");
        string file = Path.Combine(Path.Combine(StorageManager.Folder, owner), "example.txt");
        SampleFiles.WriteAndReadBack(file, "connected storage value for " + owner);
        amDone = true;
    }

    // Nothing stays open: the file is closed after the write and the read.
    public void Cleanup()
    {
    }
}

public class TitleStorageExample : IExample
{
    readonly int userId;
    bool amDone;

    public TitleStorageExample(int userId)
    {
        this.userId = userId;
    }

    public bool AmDone
    {
        get { return amDone; }
    }

    public void Start()
    {
        OnScreenLog.Add("Title storage example (user-" + userId + ")\n");
        string file = Path.Combine(Path.Combine(Application.persistentDataPath, "TitleStorage"), "user-" + userId + ".txt");
        SampleFiles.WriteAndReadBack(file, "title storage value for user-" + userId);
        amDone = true;
    }

    // Nothing stays open: the file is closed after the write and the read.
    public void Cleanup()
    {
    }
}

// A pause between the other examples: done a few frames after Start.
public class SleepExample : IExample
{
    const int Frames = 5;
    int startFrame = -1;

    public bool AmDone
    {
        get { return startFrame >= 0 && Time.frameCount - startFrame >= Frames; }
    }

    public void Start()
    {
        startFrame = Time.frameCount;
        OnScreenLog.Add("Sleeping for " + Frames + " frames\n");
    }

    public void Cleanup()
    {
        startFrame = -1;
    }
}

static class SampleFiles
{
    public static void WriteAndReadBack(string file, string value)
    {
        try
        {
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            File.WriteAllText(file, value);
            string read = File.ReadAllText(file);
            OnScreenLog.Add(read == value ? "Wrote and read back: " + read + "\n" : "Read back something else: " + read + "\n");
        }
        catch (Exception e) when (e is IOException || e is UnauthorizedAccessException)
        {
            OnScreenLog.Add("Storage failed: " + e.Message + "\n");
        }
    }
}
