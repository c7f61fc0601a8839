using UnityEngine;

/// <summary>
/// One dialog to show: who speaks, which line, the map NPC that offers it (null for a titan's dialog) and the
/// NPC's animator.
/// </summary>
public class Dialog
{
    public DialogManager.Actors Actor;
    public DialogLine Line;
    public DialogManager Manager;
    public Animator NPCanimController;
}
