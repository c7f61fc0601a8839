/*
 * Switches two fire effect objects on or off together; each public method sets both objects the
 * same way.
 */
using UnityEngine;

public class GagaAnimationEvents : MonoBehaviour
{
    public GameObject FireFx1;
    public GameObject FireFx2;

    public GagaAnimationEvents()
    {
    }

    private void Start()
    {
    }

    public void EnableFire()
    {
        FireFx1.SetActive(true);
        FireFx2.SetActive(true);
    }

    public void DisableFire()
    {
        FireFx1.SetActive(false);
        FireFx2.SetActive(false);
    }
}
