using UnityEngine;

/// <summary>
/// Manages the transitions in the in-map menu (such as switching from one camera to another).
/// </summary>
public class MenuManager3D : MonoBehaviour
{
    public GameObject CameraMap;
    public GameObject CameraPerseo;
    public TweenTransform CameraZeus;
    public Animator PerseoController;
    public GameObject PerseoMap;
    public Animator ZeusMissions;
    public GameObject ZeusMissionsParticles;
    public GameObject SueloOlimpo;
    public PlayerInventory[] PerseoInventories;

    private GameObject currentDialogCamera;

    /// <summary>
    /// Performs all actions needed to show both the Store camera and Perseo.
    /// </summary>
    public void EnableStoreView()
    {
        CameraMap.SetActive(false);
        CameraPerseo.SetActive(true);
    }

    /// <summary>
    /// Performs all actions needed to hide both the Store camera and Perseo.
    /// </summary>
    public void DisableStoreView()
    {
        CameraMap.SetActive(true);
        CameraPerseo.SetActive(false);
    }

    /// <summary>
    /// Performs all actions needed to show both the Missions camera and Zeus.
    /// </summary>
    public void EnableMissionsView()
    {
        if (SueloOlimpo != null)
        {
            SueloOlimpo.gameObject.SetActive(true);
        }

        CameraZeus.gameObject.SetActive(true);
        CameraZeus.from = CameraMap.transform;
        CameraZeus.PlayForward();

        CameraMap.SetActive(false);
    }

    /// <summary>
    /// Performs all actions needed to hide both the Missions camera and Zeus.
    /// </summary>
    public void DisableMissionsView()
    {
        CameraZeus.PlayReverse();
        CameraZeus.gameObject.SetActive(true);

        if (CameraMap)
        {
            CameraMap.SetActive(false);
        }
    }

    /// <summary>
    /// Performs all actions needed to show a dialog camera, hiding the map and Perseo.
    /// </summary>
    /// <param name="newCamera">Camera to show</param>
    public void EnableDialogView(GameObject newCamera)
    {
        currentDialogCamera = newCamera;
        currentDialogCamera.SetActive(true);
        CameraMap.SetActive(false);
        PerseoMap.SetActive(false);
    }

    /// <summary>
    /// Performs all actions needed to hide a dialog camera and show the map and Perseo again.
    /// </summary>
    public void DisableDialogView()
    {
        currentDialogCamera.SetActive(false);
        CameraMap.SetActive(true);
        PerseoMap.SetActive(true);
    }

    /// <summary>
    /// Turns off all the cameras in the scene except the map camera.
    /// </summary>
    public void TurnCamerasOff()
    {
        if (currentDialogCamera)
        {
            currentDialogCamera.SetActive(false);
        }

        CameraZeus.gameObject.SetActive(false);

        if (SueloOlimpo != null)
        {
            SueloOlimpo.gameObject.SetActive(false);
        }

        CameraPerseo.SetActive(false);
        CameraMap.SetActive(true);
    }

    /// <summary>
    /// Updates the Perseo inventory GUIs.
    /// </summary>
    public void UpdateInventories()
    {
        for (int i = 0; i < PerseoInventories.Length; i++)
        {
            PerseoInventories[i].UpdateInventory();
        }
    }
}
