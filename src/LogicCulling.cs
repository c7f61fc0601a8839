using UnityEngine;

/// <summary>
/// On the "Culling" child of a level object: switches off the object's "Logic" sibling while no camera sees the
/// culling object, and on again when one does. ignore suspends this while an animation or a death plays out.
/// </summary>
public class LogicCulling : MonoBehaviour
{
    public bool ignore;

    private void OnBecameVisible()
    {
        if (!ignore)
        {
            SetLogicActive(true);
        }
    }

    private void OnBecameInvisible()
    {
        if (!ignore)
        {
            SetLogicActive(false);
        }
    }

    /// <summary>
    /// Switches the logic back on, so a lever or switch can drive an object that is out of view.
    /// </summary>
    public void reActivate()
    {
        SetLogicActive(true);
    }

    private void SetLogicActive(bool active)
    {
        Transform logic = transform.parent == null ? null : transform.parent.FindChild("Logic");
        if (logic != null && logic.gameObject.activeSelf != active)
        {
            logic.gameObject.SetActive(active);
        }
    }
}
