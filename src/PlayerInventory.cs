/*
 * Each time the object is enabled, hides every helmet and weapon model and shows only the ones
 * GameManager holds as current.
 */
using UnityEngine;

public class PlayerInventory : MonoBehaviour {

    public GameObject[] Helmets;
    public GameObject[] Weapons;

    void Start() {

    }

    void OnEnable() {
        UpdateInventory();
    }

    public void UpdateInventory()
    {
        for (int i = 1; i < (int)HelmetTypes.COUNT; i++)
            Helmets[i - 1].SetActive(false);

        // Helmet value 0 shows none; value n maps to Helmets[n-1].
        if (((int)GameManager.Instance.CurrentHelmet - 1) >= 0)
            Helmets[(int)GameManager.Instance.CurrentHelmet - 1].SetActive(true);

        //weapons

        for (int i = 0; i < 17; i++)
            Weapons[i].SetActive(false);

        Weapons[(int)GameManager.Instance.CurrentWeapon].SetActive(true);
    }

}
