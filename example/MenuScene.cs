using UnityEngine;

/// <summary>
/// Scene 0: the persistent menu root with MainMenuManager and the windows its code looks up or binds.
/// </summary>
public static class MenuScene
{
    public static void Build()
    {
    }
}
