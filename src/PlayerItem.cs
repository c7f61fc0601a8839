/*
 * Dresses an equipment slot. When enabled, it hides ObjectsToHide, loads a prefab named after this
 * GameObject from Resources and parents it here on this layer; for weapons outside the menu layer
 * it also passes the sword effect and attack clips to the shared AnimationController and
 * FxEmitter. When disabled, it restores the hidden objects and destroys the spawned children, so
 * each enable spawns a fresh copy. Update turns the parent toward the half-turned pose while the
 * animation controller reports IsHurting, and back otherwise.
 */
using UnityEngine;
public class PlayerItem : MonoBehaviour {

    public bool RotateOnAttack = false;
    public GameObject[] ObjectsToHide;
    public StoreCard.ItemType ItemType;

    public GameObject SwordEffect;
    public Transform SwordEffectPosition;

    public float SmothRotation = 8.0f;

    public AudioClip AudioAttack1, AudioAttack2;

    /// <summary>
    /// Both this and emmiter are static, found by the first item that needs them and shared by all
    /// items.
    /// </summary>
    static AnimationController aController;

    Quaternion defaultRotation;
    Quaternion attackRotation;
    bool rotated;
    static FxEmitter emmiter;
    bool initialized;

    void Start() {
        if (!aController)
        {
            aController = FindObjectOfType(typeof(AnimationController)) as AnimationController;
        }

        if(aController && !emmiter)
        {
            emmiter = aController.GetComponent<FxEmitter>();
        }

        // The attack pose is the rest pose turned half a turn about y.
        defaultRotation = transform.parent.localRotation;
        attackRotation = defaultRotation;
        attackRotation *= Quaternion.Euler(0f, 180f, 0f);
    }


    void InitializeItem()
    {
        // OnEnable runs before Start, so the first enable sets up references and poses here; the
        // flag keeps later enables from re-capturing the rest pose.
        if (!initialized)
        {
            if (!aController)
            {
                aController = FindObjectOfType(typeof(AnimationController)) as AnimationController;
            }

            if (aController && !emmiter)
            {
                emmiter = aController.GetComponent<FxEmitter>();
            }

            defaultRotation = transform.parent.localRotation;
            attackRotation = defaultRotation;
            attackRotation *= Quaternion.Euler(0f, 180f, 0f);

            initialized = true;
        }

        switch(ItemType)
        {
            case StoreCard.ItemType.Weapon:
                // The path uses this GameObject's name; for example, an object named Sword loads
                // Items/Weapons/Sword. A missing prefab places nothing.
                GameObject weapon = Resources.Load("Items/Weapons/" + name, typeof(GameObject)) as GameObject;
                PlaceItem(weapon ? (GameObject)Instantiate(weapon) : null);
                break;
            case StoreCard.ItemType.Helmet:
                GameObject helmet = Resources.Load("Items/Helmets/" + name, typeof(GameObject)) as GameObject;
                PlaceItem(helmet ? (GameObject)Instantiate(helmet) : null);
                break;
        }

        if (ItemType == StoreCard.ItemType.Weapon)
        {
            Light[] lights = GetComponentsInChildren<Light>();

            if (lights != null)
            {
                // Lights are removed for items shown on the menu's layer, or when no
                // AnimationController exists.
                if ((GameManager.Instance.MenuManager != null && gameObject.layer == GameManager.Instance.MenuManager.gameObject.layer) || aController == null)
                {
                    for (int i = 0; i < lights.Length; i++)
                    {
                        Destroy(lights[i].gameObject);
                    }
                }
            }

            // Menu-layer items stop here, so a preview does not overwrite the gameplay sword
            // effect or sounds.
            if ((GameManager.Instance.MenuManager != null && gameObject.layer == GameManager.Instance.MenuManager.gameObject.layer))
                return;

            if(SwordEffect && aController)
            {
                aController.swordEffect = SwordEffect;
                aController.swordEffectPosition = SwordEffectPosition;
            }

            if(AudioAttack1 && emmiter)
            {
                emmiter.AssignClip("Attack1", AudioAttack1);
            }

            if (AudioAttack2 && emmiter)
            {
                emmiter.AssignClip("Attack2", AudioAttack2);
            }
        }
    }

    void PlaceItem(GameObject item)
    {
        if(item != null)
        {
            item.transform.parent = transform;
            item.transform.localPosition = Vector3.zero;
            item.transform.localRotation = new Quaternion();
            // Children get the slot's layer recursively, because the prefab arrives with its own
            // layers.
            SetLayerRecursively(item, gameObject.layer);
            item.transform.localScale = Vector3.one;
        }
    }

    void SetLayerRecursively(GameObject obj, int newLayer)
    {
        if (null == obj)
        {
            return;
        }

        obj.layer = newLayer;

        foreach (Transform child in obj.transform)
        {
            if (null == child)
            {
                continue;
            }
            SetLayerRecursively(child.gameObject, newLayer);
        }
    }

    void OnEnable()
    {
        SetItemsVisibility(false);
        InitializeItem();
    }
    void OnDisable()
    {
        SetItemsVisibility(true);

        for(int i = 0; i < transform.childCount; i++)
        {
            // SwordEffectPosition is kept because it belongs to the slot, not the spawned item.
            // Destroy takes effect after the frame, so childCount and the indices stay stable
            // during the loop.
            if(transform.GetChild(i) != SwordEffectPosition)
                Destroy(transform.GetChild(i).gameObject);
        }
    }

    void SetItemsVisibility(bool active)
    {
        // The whole list is skipped when it is empty or when its first entry is null.
        if (ObjectsToHide.Length > 0 && ObjectsToHide[0] != null)
        {
            for (int i = 0; i < ObjectsToHide.Length; i++)
            {
                ObjectsToHide[i].SetActive(active);
            }
        }
    }

    // Update is called once per frame
    void Update() {
        if (!RotateOnAttack)
            return;

        if (!aController || (GameManager.Instance.MenuManager != null && gameObject.layer == GameManager.Instance.MenuManager.gameObject.layer))
            return;


        // Lerp with t = deltaTime * SmothRotation eases toward the target pose; at 60 fps with
        // 8.0, t is about 0.13, so each frame covers roughly 13% of the remaining angle.
        if (aController.IsHurting())
            transform.parent.localRotation = Quaternion.Lerp(transform.parent.localRotation, attackRotation, Time.deltaTime * SmothRotation);
        else
            transform.parent.localRotation = Quaternion.Lerp(transform.parent.localRotation, defaultRotation, Time.deltaTime * SmothRotation);
    }
}
