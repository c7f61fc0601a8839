/*
 * Pauses the game while the pegasus tutorial shows and hides it on any key. Once hidden, it
 * resumes play, starts gameplay and saves TutorialPegasusShown.
 */
using UnityEngine;

public class TutorialPegasus : UIWindow
{
   
    void Start()
    {
        
    }
    
    // Update is called once per frame
    void Update()
    {
        if (!isActive)
        {
            return;
        }

        if (InputVELDANIA.AnyKeyDown)
        {
            Hide();
        }
    }

    public override void Show()
    {
        GameManager.Instance.PauseGame();

        base.Show();
    }

    public override void OnFinish()
    {


        // Runs only when the hide transition has finished, not after showing.
        if (IsActive == false && IsHide == true)
        {
            GameManager.Instance.ResumeGame();
            GameManager.Instance.MenuManager.InitializeGameplay();
            GameManager.Instance.TutorialPegasusShown = true;
            GameManager.Instance.SaveGame();
        }

        base.OnFinish();
    }
}
