/*
 * Keeps a door returnable to its starting state: Start registers this object with the LevelManager
 * and records the door's position, and ResetState stops the animation, moves the door back and
 * registers again.
 */
using System;
using UnityEngine;



public class Door : MonoBehaviour
{
    public Transform door;

    private LevelManager levelManager;

    private Vector3 initial_position;

    private void Start()
    {
        levelManager = (LevelManager)UnityEngine.Object.FindObjectOfType(typeof(LevelManager));
        levelManager.RegisterGameObject(base.gameObject);
        initial_position = door.transform.position;
    }

    public void ResetState()
    {
        animation.Stop();
        door.transform.position = initial_position;
        levelManager.RegisterGameObject(base.gameObject);
    }
}
