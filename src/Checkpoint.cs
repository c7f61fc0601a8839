/*
 * Adds a component whose Start method is empty, so it has no runtime behaviour of its own.
 */
using UnityEngine;



public class Checkpoint : MonoBehaviour
{
    private void Start()
    {
    }
}
