// Stand-in for the Xbox One plugin samples' scaffolding: the on-screen log, the text window and the example and menu
// interfaces; nothing is drawn, the host reads the lines and the text.
using System.Collections.Generic;
using UnityEngine;

public static class OnScreenLog
{
    static readonly List<string> lines = new List<string>();

    public static IReadOnlyList<string> Lines
    {
        get { return lines; }
    }

    public static void Add(string msg)
    {
        lines.Add(msg);
    }
}

public class DisplayWindow : MonoBehaviour
{
    public string Text { get; private set; }

    public void SetFromText(string text)
    {
        Text = text;
    }
}

// One step of a sample: started once, polled with AmDone, then cleaned up.
public interface IExample
{
    bool AmDone { get; }
    void Start();
    void Cleanup();
}

public interface IMenu
{
    void HandleMenu(MenuLayout layout, Menu self);
}

public class Menu
{
}

public class MenuLayout
{
}
