using UnityEngine;

/// <summary>
/// On the player: hands out the scene's phrase UI, and tells whether a voice line is still showing there, so
/// that lines do not overlap.
/// </summary>
public class PhraseManager : MonoBehaviour
{
    private UIPhraseManager ui;

    public bool IsPlayingSound
    {
        get
        {
            UIPhraseManager phrases = GetUI();
            if (phrases == null)
            {
                return false;
            }
            foreach (UITweener tween in phrases.PhraseTweens)
            {
                if (tween.gameObject.activeSelf)
                {
                    return true;
                }
            }
            return false;
        }
    }

    public UIPhraseManager GetUI()
    {
        if (ui == null)
        {
            ui = FindObjectOfType(typeof(UIPhraseManager)) as UIPhraseManager;
        }
        return ui;
    }
}
