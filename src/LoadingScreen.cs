/*
 * Shows a full-screen background with a "Loading..." label while its Start coroutine unloads
 * unused assets, forces a garbage collection and waits for GameManager.Instance.LoadNextLevel to
 * finish. When that finishes, it hides the screen and destroys its own GameObject.
 */
using UnityEngine;
using System.Collections;

public class LoadingScreen : MonoBehaviour
{
    public GUISkin skin;
    public Texture BackgroundTexture;


    bool show = false;
    private bool loaded = false;

    // Usa esta funcion para liberar la mayor parte de la memoria que puedas
    IEnumerator freeResources()
    {
        AsyncOperation op = Resources.UnloadUnusedAssets();
        while( !op.isDone )
        {
            Debug.Log("freeing resources");
            yield return 0;
        }
        System.GC.Collect(0);
        Debug.Log("freeing resources coroutine finished");
    }

    IEnumerator Start()
    {
        show = true;

        // Waiting one frame lets OnGUI draw the screen before the slow work starts. Each later
        // yield waits for that coroutine to complete, so loading starts only after memory has been
        // freed.
        yield return 0;

        yield return StartCoroutine(freeResources());

        yield return StartCoroutine(GameManager.Instance.LoadNextLevel());
      

        Hide();
    }

    void Update()
    {

    }

    void OnGUI()
    {
        if (show)
        {
            GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), BackgroundTexture);

             // With integer math, at 1080 px the band starts at 19*1080/27 = 760 and is 7*1080/27
             // = 280 tall.
             GUI.Label(new Rect(0, (19 * Screen.height / 27), Screen.width, 7 * Screen.height / 27), "Loading...", skin.GetStyle("PressStart"));
        }
     }

    public void Show()
   {
        show = true;
    }

    public void Hide()
    {
        show = false;
        Destroy(gameObject);
    }


    void OnDestroy()
    {
        BackgroundTexture = null;
        skin = null;
    }
}
