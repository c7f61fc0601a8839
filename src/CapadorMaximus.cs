/*
 * Sets capado on the player's CharController while the player is inside this trigger; the
 * controller found on entry is reused to clear the flag on exit.
 */
using UnityEngine;



public class CapadorMaximus : MonoBehaviour
{
    private CharController charController;

    private void OnTriggerEnter(Collider other)
    {
        if (other.tag == "Player")
        {
            charController = (CharController)other.gameObject.GetComponent("CharController");
            charController.capado = true;
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if (other.tag == "Player")
        {
            charController.capado = false;
        }
    }
}
