/*
 * Runs the in-menu store. It has three card carousels (weapons, helmets, vinyls) chosen by tabs or
 * the LT/RT triggers, plus a pegasus purchase paid from GameManager.VinylsCollected. The static
 * WeaponponLevel and HelmetLevel tables are filled once, when the first StoreManager is
 * constructed. CheckItemAvailability and GetItemRequiredLevel read those tables. Each current-card
 * index marks the visible card of its carousel, and the Show methods, ShowNextItem and
 * ShowPrevItem slide cards in and out around it. OnEnable resets those indexes and the pegasus
 * state, and OnFinish undoes the pegasus animation after the window hides.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

public class StoreManager : UIWindow 
{
    public MainMenuManager mainMenuManager;
    public StoreCard[] HelmetCards;
    public StoreCard[] WeaponCards;
    public StoreCard[] VinylsCards;

    public UITweener LtButtonTween;
    public UITweener RtButtonTween;
    public UITweener VinilsButtonTween;

    public Transform BuyPegasusButton;
    
    public AudioClip pegasusClip;
    /// <summary>
    /// Twelve helmet and seventeen weapon entries, the same counts as the keys added to HelmetLevel
    /// and WeaponponLevel.
    /// </summary>
    public readonly int[] HelmetCosts = { 00, 500, 200, 500, 800, 800, 200, 800, 500, 1000, 1000, 1000 };
    public readonly int[] WeaponCost = { 00, 300, 300, 500, 1200, 1000, 500, 500, 500, 500, 300, 1000, 1000, 1000, 1200, 1000, 1200 };
    public readonly int[] Vynils = { 99, 299, 599 };

    public Material BlackMat;

    /// <summary>
    /// Position of the card currently on screen in each carousel; reset to 0 in OnEnable.
    /// </summary>
    private int currentWeaponCard = 0;
    private int currentHelmetCard = 0;
    private int currentVinylsCard = 0;
    private Animator perseoStoreController;
    /// <summary>
    /// Set by a purchase and cleared in OnEnable, so it blocks a second purchase only within one
    /// opening of the store. OnFinish uses it to decide whether the price tag must be put back.
    /// </summary>
    private bool pegasusBought = false;
    /// <summary>
    /// Captured in Start so OnFinish can return the price tag's parent to this spot after
    /// PegasusBoughtAnim has moved it.
    /// </summary>
    private Vector3 defaultPricePosition;
    private UITweener[] sellPegasusTweens;
    public GameObject BackButtons;

    public UILabel HeroLevelLabel;
    public UILabel CurrentVinyls;
    public UILabel PegasusPrice;

    [HideInInspector]
    public static Dictionary<WeaponTypes, int> WeaponponLevel = new Dictionary<WeaponTypes, int>();
    [HideInInspector]
	public static Dictionary<HelmetTypes, int> HelmetLevel = new Dictionary<HelmetTypes, int>();
	/// <summary>
	/// Guards the static tables: Dictionary.Add throws on a key already present, so each later
	/// StoreManager would otherwise fail on its first Add.
	/// </summary>
	static bool inventoryInitialized = false;

    StoreManager()
    {
        // Filling the tables in the constructor makes them ready before any Unity message runs on
        // this component.
        InitializeInventoryLevel();
    }

    public void Start()
    {
        InitializeCards();

        // Shown as a negative amount, e.g. "-50".
        PegasusPrice.text = "-"+PEGASUS_PRICE.ToString();
        defaultPricePosition = PegasusPrice.transform.parent.localPosition;
        sellPegasusTweens = PegasusPrice.transform.parent.GetComponents<UITweener>();
    }

    public void BuyPegasus()
    {
        // Needs three things: no purchase yet in this opening, the first inherited window tween no
        // longer enabled, and enough vinyls. Example: with 60 vinyls the purchase leaves 10; with
        // 49 only the cancel sound plays.
        if (pegasusBought == false && tweens[0].enabled == false && GameManager.Instance.VinylsCollected >= PEGASUS_PRICE)
        {
            pegasusBought = true;
            GameManager.Instance.VinylsCollected -= PEGASUS_PRICE;
            // The deduction is saved at once, before the animation starts.
            GameManager.Instance.SaveGame();
            NGUITools.PlaySound(pegasusClip);

            StartCoroutine(PegasusBoughtAnim());
        }
        else
        {
            NGUITools.PlaySound(mainMenuManager.ClipCancel);
        }
    }

    private const int PEGASUS_PRICE = 50;

    public IEnumerator PegasusBoughtAnim()
    {

        // Reparents the price tag out of the button so its tweens play relative to the button's
        // parent; OnFinish puts it back under the button's first child.
        PegasusPrice.transform.parent.parent = BuyPegasusButton.parent;

        for (int i = 0; i < sellPegasusTweens.Length; i++)
        {
            sellPegasusTweens[i].PlayForward();
        }
        yield return new WaitForSeconds(0.5f);
        // The menu manager takes over only after the tweens have had 0.5 s to play.
        mainMenuManager.StorePlayPegasus();
    }

    void Update()
    {
        if (!IsActive)
        {
            return;
        }

        // An else-if chain, so at most one action runs per frame; back takes priority over the
        // triggers and Y.
        if ((InputVELDANIA.GetButtonDown("Back") || InputVELDANIA.GetButtonDown("B") || InputVELDANIA.GetKeyDown(KeyCode.Escape)))
        {
            if (IsActive)
            {
                GameManager.Instance.MenuManager.HideStore();
                NGUITools.PlaySound(GameManager.Instance.MenuManager.ClipCancel, 1f, 1f);
                return;
            }
        }
        else if (InputVELDANIA.GetAxis("RT") > 0.3f && IsActive && RtButtonTween.enabled == false && !WeaponCards[currentWeaponCard].gameObject.activeSelf)
        {
            // RT clicks the weapon tab only when its tween has stopped and the weapon card is not
            // already shown, so holding the trigger past 0.3 does not click again every frame.
            RtButtonTween.gameObject.SendMessage("OnClick", null, SendMessageOptions.DontRequireReceiver);
        }
        else if (InputVELDANIA.GetAxis("LT") > 0.3f && IsActive && LtButtonTween.enabled == false &&  !HelmetCards[currentHelmetCard].gameObject.activeSelf)
        {
            LtButtonTween.gameObject.SendMessage("OnClick", null, SendMessageOptions.DontRequireReceiver);
        }
        else if (InputVELDANIA.GetButtonDown("Y") && IsActive)
        {
            BuyPegasus();
        }
    }

    private void ResetCards()
    {
        for (int i = 0; i < WeaponCards.Length; i++)
        {
            WeaponCards[i].UpdateItemState();
        }
        for (int i = 0; i < HelmetCards.Length; i++)
        {
            HelmetCards[i].UpdateItemState();
        }

        UpdatePlayerInfo();
    }

    private void InitializeCards()
    {
        for (int i = 0; i < HelmetCards.Length; i++)
        {
            // Labels are one-based: card 0 shows 1.
            HelmetCards[i].SetIndexLabel(i + 1);
        }
        for (int i = 0; i < WeaponCards.Length; i++)
        {
            WeaponCards[i].SetIndexLabel(i + 1);
        }
        for (int i = 0; i < VinylsCards.Length; i++)
        {
            VinylsCards[i].SetIndexLabel(i + 1);
        }
    }

    public static void InitializeInventoryLevel()
    {
        if (inventoryInitialized)
        {
            return;
        }

        inventoryInitialized = true;

        #region WEAPONS
        // Each value is the hero level the item requires; the Standard weapon and helmet need
        // level 0.
        WeaponponLevel.Add(WeaponTypes.Standard, 0);
		WeaponponLevel.Add(WeaponTypes.Cardboard, 2);
		WeaponponLevel.Add(WeaponTypes.Cruncher, 2);
		WeaponponLevel.Add(WeaponTypes.Flaming, 4);
		WeaponponLevel.Add(WeaponTypes.LightSaber, 7);
		WeaponponLevel.Add(WeaponTypes.LightSaber_Maul, 9);
		WeaponponLevel.Add(WeaponTypes.Machete_Rambo, 4);
		WeaponponLevel.Add(WeaponTypes.Masamune_Big, 4);
        WeaponponLevel.Add(WeaponTypes.Poseidon, 4);
        WeaponponLevel.Add(WeaponTypes.Vegetarian, 4);
		WeaponponLevel.Add(WeaponTypes.Cassette, 2);
		WeaponponLevel.Add(WeaponTypes.Chainsaw, 7);
		WeaponponLevel.Add(WeaponTypes.Fish, 7);
		WeaponponLevel.Add(WeaponTypes.Spanner, 7);
		WeaponponLevel.Add(WeaponTypes.Skeleton, 9);
		WeaponponLevel.Add(WeaponTypes.Shotgun, 7);
		WeaponponLevel.Add(WeaponTypes.Stop, 9);		
		#endregion WEAPONS

		#region HELMET
		HelmetLevel.Add(HelmetTypes.Standard, 0);
		HelmetLevel.Add(HelmetTypes.FunkVader, 6);
		HelmetLevel.Add(HelmetTypes.Funkymus, 3);
		HelmetLevel.Add(HelmetTypes.StormFunk, 3);
		HelmetLevel.Add(HelmetTypes.Viernes13, 1);
		HelmetLevel.Add(HelmetTypes.Batfunk, 6);
		HelmetLevel.Add(HelmetTypes.Spartan, 1);
		HelmetLevel.Add(HelmetTypes.Funkneto, 6);
		HelmetLevel.Add(HelmetTypes.MrGatsby, 3);
        HelmetLevel.Add(HelmetTypes.Playmovil, 8);
        HelmetLevel.Add(HelmetTypes.SugarKid, 8);
        HelmetLevel.Add(HelmetTypes.Suparfly, 8);
		#endregion HELMET
    }

	public bool CheckItemAvailability(HelmetTypes helmetType)
	{
        bool enabled = false;
		// True only if the helmet has an entry and the hero has reached its level; unknown types
		// give false. Example: FunkVader needs 6, so HeroLevel 5 gives false and 6 gives true.
		if (HelmetLevel.ContainsKey(helmetType) && HelmetLevel[helmetType] <= GameManager.Instance.HeroLevel)
		{
            enabled = true;
		}
        return enabled;
	}

	public bool CheckItemAvailability(WeaponTypes weaponType)
	{
        bool enabled = false;
		// Same rule for weapons: LightSaber needs 7, so it becomes available at HeroLevel 7.
		if (WeaponponLevel.ContainsKey(weaponType) && WeaponponLevel[weaponType] <= GameManager.Instance.HeroLevel)
		{
            enabled = true;
		}
        return enabled;
	}

    public bool CheckItemAvailability(VinylsTypes vinylTypes)
	{
        // Vinyl items have no level requirement.
        return true;
	}

	public int GetItemRequiredLevel(WeaponTypes weaponType)
	{
        var requiredLevel = 0;
		// Types missing from the table report level 0 rather than throwing.
		if (WeaponponLevel.ContainsKey(weaponType))
		{
            requiredLevel = WeaponponLevel[weaponType];
		}

        return requiredLevel;
	}

	public int GetItemRequiredLevel(HelmetTypes helmetType)
	{
        var requiredLevel = 0;
		if (HelmetLevel.ContainsKey(helmetType))
		{
            requiredLevel = HelmetLevel[helmetType];
		}

        return requiredLevel;
	}

    public int GetItemRequiredLevel(VinylsTypes vinylTypes)
    { 
        return 0;
    }

    public override void Hide()
    {
        // Each carousel's current card leaves to the left as the window hides.
        WeaponCards[currentWeaponCard].HideToLeft();
        HelmetCards[currentHelmetCard].HideToLeft();
        VinylsCards[currentVinylsCard].HideToLeft();

        base.Hide();
    }

    public override void OnFinish()
    {
        base.OnFinish();

        // Only after the hide transition has finished does the 3D store view turn off. If a
        // pegasus was bought, the price tag also goes back into the button at its saved position
        // with its tweens rewound.
        if (IsActive == false && IsHide == true)
        {
            mainMenuManager.menuManager3D.DisableStoreView();
            

            if (pegasusBought)
            {//restart original position!
                for (int i = 0; i < sellPegasusTweens.Length; i++)
                {
                    sellPegasusTweens[i].ResetToBeginning();
                }
                PegasusPrice.transform.parent.parent = BuyPegasusButton.GetChild(0);
                PegasusPrice.transform.parent.localPosition = defaultPricePosition;
            }
        }
    }

    void OnEnable()
    {
        UpdatePlayerInfo();

        UICamera.selectedObject = LtButtonTween.gameObject;

		// Resetting here lets the pegasus be bought again each time the store opens, and every
		// carousel starts from its first card.
		pegasusBought = false;

        currentWeaponCard = 0;
        currentHelmetCard = 0;
        currentVinylsCard = 0;
        //Reset Alphas of pegasus

        PegasusPrice.transform.parent.GetComponent<UIWidget>().alpha = 1;
        // Together with the alpha line above, this undoes the fade and scale the purchase tweens
        // left on the price tag.
        PegasusPrice.transform.parent.localScale = Vector3.one;
        
		ShowWeapons();

        // Looked up with FindObjectOfType only when not yet set.
        if (mainMenuManager.menuManager3D == null)
        {
            mainMenuManager.menuManager3D = (MenuManager3D)FindObjectOfType(typeof(MenuManager3D));
        }

        mainMenuManager.menuManager3D.EnableStoreView();
    }

    public void UpdatePlayerInfo()
    {
        CurrentVinyls.text = GameManager.Instance.VinylsCollected.ToString();
        // At or above MAXHEROLEVEL the label shows "MAX" instead of the number.
        if (GameManager.Instance.HeroLevel < GameManager.MAXHEROLEVEL)
        {
            HeroLevelLabel.text = GameManager.Instance.HeroLevel.ToString();
        }
        else
        {
            HeroLevelLabel.text = "MAX";
        }
    }

    public void TryShowHelmets()
    {
        // Skips the switch when the helmet card is already on screen, so pressing the tab again
        // does not replay the slide.
        if (!HelmetCards[currentHelmetCard].gameObject.activeSelf)
        {
            ShowHelmets();
        }
    }

    public void TryShowWeapons()
    {
        if (!WeaponCards[currentWeaponCard].gameObject.activeSelf)
        {
            ShowWeapons();
        }
    }

    public void TryShowVinyls()
    {
        if (!VinylsCards[currentVinylsCard].gameObject.activeSelf)
        {
            ShowVinyls();
        }
    }

    public void ShowWeapons()
    {
        // The chosen carousel's card slides in from the right while the other two slide out to the
        // right. Its tab tween plays forward and the others play in reverse.
        WeaponCards[currentWeaponCard].ShowFromRight();
        HelmetCards[currentHelmetCard].HideToRight();
        VinylsCards[currentVinylsCard].HideToRight();

        LtButtonTween.Play(false);
        RtButtonTween.Play(true);
        VinilsButtonTween.Play(false);
    }

    public void ShowHelmets()
    {
        HelmetCards[currentHelmetCard].ShowFromRight();
        WeaponCards[currentWeaponCard].HideToRight();
        VinylsCards[currentVinylsCard].HideToRight();

        LtButtonTween.Play(true);
        RtButtonTween.Play(false);
        VinilsButtonTween.Play(false);
    }

    public void ShowVinyls()
    {
        HelmetCards[currentHelmetCard].HideToRight();
        WeaponCards[currentWeaponCard].HideToRight();
        VinylsCards[currentVinylsCard].ShowFromRight();

        LtButtonTween.Play(false);
        RtButtonTween.Play(false);
        VinilsButtonTween.Play(true);
    }

    public void ShowNextItem(StoreCard.ItemType type)
    {
        switch (type)
        {
            case StoreCard.ItemType.Helmet:
                HelmetCards[currentHelmetCard].HideToRight();
                // Wraps on the length of GameManager.HelmetStatus, so HelmetCards must have at
                // least that many entries; with 12 helmets, index 11 wraps to 0.
                if (currentHelmetCard + 1 < GameManager.Instance.HelmetStatus.Length)
                {
                    currentHelmetCard++;
                }
                else
                {
                    currentHelmetCard = 0;
                }
                HelmetCards[currentHelmetCard].ShowFromRight();
                break;
            case StoreCard.ItemType.Weapon:
                WeaponCards[currentWeaponCard].HideToRight();
                // Weapons wrap on WeaponStatus.Length the same way, while vinyls below wrap on
                // their card array.
                if (currentWeaponCard + 1 < GameManager.Instance.WeaponStatus.Length)
                {
                    currentWeaponCard++;
                }
                else
                {
                    currentWeaponCard = 0;
                }
                WeaponCards[currentWeaponCard].ShowFromRight();
                break;
            case StoreCard.ItemType.Vinyl:
                VinylsCards[currentVinylsCard].HideToRight();
                if (currentVinylsCard + 1 < VinylsCards.Length)
                {
                    currentVinylsCard++;
                }
                else
                {
                    currentVinylsCard = 0;
                }
                VinylsCards[currentVinylsCard].ShowFromRight();
                break;
        }
    }

    public void ShowPrevItem(StoreCard.ItemType type)
    {
        switch (type)
        {
            case StoreCard.ItemType.Helmet:
                // Cards leave and enter on the left, the mirror of ShowNextItem.
                HelmetCards[currentHelmetCard].HideToLeft();
                if (currentHelmetCard - 1 >= 0)
                {
                    currentHelmetCard--;
                }
                else
                {
                    // From index 0 this wraps to the last item, e.g. 11 with 12 helmets.
                    currentHelmetCard = GameManager.Instance.HelmetStatus.Length - 1;
                }
                HelmetCards[currentHelmetCard].ShowFromLeft();
                break;
            case StoreCard.ItemType.Weapon:
                WeaponCards[currentWeaponCard].HideToLeft();
                if (currentWeaponCard - 1 >= 0)
                {
                    currentWeaponCard--;
                }
                else
                {
                    currentWeaponCard = GameManager.Instance.WeaponStatus.Length - 1;
                }
                WeaponCards[currentWeaponCard].ShowFromLeft();
                break;
            case StoreCard.ItemType.Vinyl:
                VinylsCards[currentVinylsCard].HideToLeft();
                if (currentVinylsCard - 1 >= 0)
                {
                    currentVinylsCard--;
                }
                else
                {
                    currentVinylsCard = VinylsCards.Length - 1;
                }
                VinylsCards[currentVinylsCard].ShowFromLeft();
                break;
        }
    }

    public void HelmetBought()
    {
        Debug.Log("Buy/Equip Helmet "+currentHelmetCard);
        // Marks ownership by the card's ItemID, not by its carousel position, then saves and
        // refreshes the 3D inventories and labels.
        GameManager.Instance.HelmetStatus[HelmetCards[currentHelmetCard].ItemID] = true;
        GameManager.Instance.SaveGame();
        mainMenuManager.menuManager3D.UpdateInventories();
        UpdatePlayerInfo();
        // Only the first entry of PerseoInventories gets the equip trigger.
        mainMenuManager.menuManager3D.PerseoInventories[0].GetComponentInChildren<Animator>().SetTrigger("HelmetEquiped");
       
    }

    public void WeaponBought()
    {
        Debug.Log("Buy/Equip Weapon");
        GameManager.Instance.WeaponStatus[WeaponCards[currentWeaponCard].ItemID] = true;
        GameManager.Instance.SaveGame();
        mainMenuManager.menuManager3D.UpdateInventories();
        UpdatePlayerInfo();
        mainMenuManager.menuManager3D.PerseoInventories[0].GetComponentInChildren<Animator>().SetTrigger("WeaponEquiped");
     
    }

    public void VinylsBought()
    {
        // Only saves and refreshes the labels.
        GameManager.Instance.SaveGame();
        UpdatePlayerInfo();

    }
}
