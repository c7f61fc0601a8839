using UnityEngine;



/// <summary>
/// While the player is inside, CharController.capado is held true.
/// </summary>
public class CapadorMaximus : MonoBehaviour
{
    private CharController platf;

    private void OnTriggerEnter(Collider other)
    {
        if (other.tag == "Player")
        {
            platf = (CharController)other.gameObject.GetComponent("CharController");
            platf.capado = true;
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if (other.tag == "Player")
        {
            // Uses the controller cached on entry, so an exit without a prior entry would
            // dereference null.
            platf.capado = false;
        }
    }
}
