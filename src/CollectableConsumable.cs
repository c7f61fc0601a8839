/*
 * Collected by a living player on contact: adds one to the GameManager counter matching
 * consumableType, plays the Collected sound through this object's FxEmitter and destroys the
 * object.
 */
using System;
using UnityEngine;



public class CollectableConsumable : MonoBehaviour
{
    public enum ConsumableType
    {
        Bless,
        Zeus,
        Magnet,
    }

    public ConsumableType consumableType;

    private CharController cController;

    private FxEmitter emitter;

    private void Start()
    {
        // Found once here and used only for the dead check on contact.
        cController = (CharController)UnityEngine.Object.FindObjectOfType(typeof(CharController));
        emitter = (FxEmitter)GetComponent("FxEmitter");
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.tag == "Player" && !cController.IsDead())
        {
            switch (consumableType)
            {
                case ConsumableType.Bless:
                    GameManager.Instance.C_BlessLeft++;
                    break;
                case ConsumableType.Magnet:
                    GameManager.Instance.C_MagnetLeft++;
                    break;
                case ConsumableType.Zeus:
                    GameManager.Instance.C_ZeusLeft++;
                    break;
            }
            GameManager.Instance.AudioManager.PlayFX(emitter, "Collected");
            UnityEngine.Object.Destroy(base.gameObject);
        }
    }
}
