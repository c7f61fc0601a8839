/*
 * Shows the start screen. Once the camera animation's "CameraGameStart" clip passes
 * StartButtonShowFactor, or at once if there is no animation, the start button appears. A further
 * press then calls MenuManager.SelectWorld.
 */
using UnityEngine;

public class SplashScreenWindow : UIWindow
{
    public Animation cameraAnim;
    public GameObject StartButton;
    public GameObject Loading;
    public float StartButtonShowFactor = 0.29f;

    // Use this for initialization
    void Start()
    {
        StartButton.GetComponent<UIButtonKeys>().enabled = false;
    }

    public override void Show()
    {
        base.Show();

        isActive = true;

        if (!cameraAnim)
        {
            ShowStartButton();
        }
    }

    public void ShowStartButton()
    {
        NGUITools.SetActiveSelf(StartButton, true);
        UICamera.selectedObject = StartButton;
    }

    // Update is called once per frame
    void Update()
    {
        if (!cameraAnim)
        {
            return;
        }

        // The Loading check keeps the button from reappearing while the Loading object is active.
        if (!StartButton.activeSelf && !Loading.activeSelf && cameraAnim["CameraGameStart"].normalizedTime > StartButtonShowFactor)
        {
            ShowStartButton();
        }
        else if (cameraAnim["CameraGameStart"].normalizedTime < StartButtonShowFactor && InputVELDANIA.AnyKeyDown)
        {
            // Any key before the threshold skips the clip forward to it, e.g. from 0.1 to 0.29.
            cameraAnim["CameraGameStart"].normalizedTime = StartButtonShowFactor;
        }
        else if (StartButton.activeSelf)
        {
            if (InputVELDANIA.GetButtonDown("A") || InputVELDANIA.AnyKeyDown)
            {
                StartGame();
            }
        }
    }

    public void StartGame()
    {
        GameManager.Instance.MenuManager.SelectWorld();
    }

    public override void ActivateUIWindow(bool value)
    {
        
    }
}
