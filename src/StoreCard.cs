/*
 * Drives one store card for a helmet, weapon or vinyl pack and lets the player browse, buy or
 * equip it with the pad. OnEnable fills in the name, description and price from localization and
 * the store manager. UpdateItemState then works out availability and ownership and chooses the
 * locked or unlocked visuals and the buy or equip button. Update reads input only while the window
 * is active, and TryBuyEquip sends a press to the purchase method for the card type and then
 * refreshes the state. Purchases subtract from GameManager.Instance.VinylsCollected and vinyl
 * packs add to it.
 */
using UnityEngine;
using System;

public class StoreCard : UIWindow
{
	public UILabel BuyLabel;
	public UILabel NameA;
	public UILabel DescriptionLabel;
	public UILabel PriceLabel;
	public UILabel CurrentItemLabel;
	public UILabel RequiredLevelLabel;

	public TweenTransform tween;
	public Transform LeftPos;
	public Transform RightPos;
	public Transform InPos;

	public StoreManager StoreMgr;

	public GameObject PriceGO;
	
	public enum ItemType
	{
		Helmet,
		Weapon,
		Vinyl
	};

	public ItemType Type;
	public int ItemID;
	public GameObject[] LockedStates;

	private bool isEquipable;
	private bool isPurchasable;
	private Material defaultMat;
	private PlayerItem itemObject;

	/// <summary>
	/// Shows the card's position among its kind as index over a fixed total: 12 helmets, 17 weapons
	/// or 3 vinyl packs, e.g. 4/17 for a weapon.
	/// </summary>
	public void SetIndexLabel(int index)
	{
		switch (Type)
		{
			case ItemType.Helmet:
			{
				CurrentItemLabel.text = (index).ToString() + "/" + (12).ToString();
			}
			break;
			case ItemType.Weapon:
			{
				CurrentItemLabel.text = (index).ToString() + "/" +
										(17).ToString();
			}
			break;
			case ItemType.Vinyl:
			{
				CurrentItemLabel.text = (index).ToString() + "/" +
										(3).ToString();
			}
			break;
		}
	}

	private void Update()
	{
		// isActive is set by UIWindow.Show and is false while the user-lost or controller-lost
		// panels are showing, so input is ignored then.
		if (isActive)
		{
			if (!tween.enabled)
			{
				// A shoulder button, or the stick pushed past 0.2 to either side, moves to the
				// neighbouring card; the tween check blocks a new move while a slide is still
				// playing.
				if (InputVELDANIA.GetButtonDown("LB") ||
					InputVELDANIA.GetAxis("Horizontal") < -0.2f)
				{
					TryPrev();
					NGUITools.PlaySound(GameManager.Instance.MenuManager.ClipConfirm);
				}
			}

			if (!tween.enabled)
			{
				if (InputVELDANIA.GetButtonDown("RB") ||
					InputVELDANIA.GetAxis("Horizontal") > 0.2f)
				{
					TryNext();
					NGUITools.PlaySound(GameManager.Instance.MenuManager.ClipConfirm);
				}
			}
			
			// Buy or equip fires only while the button's parent object is shown, and
			// InitializeBuyButton controls that.
			if (InputVELDANIA.GetButtonDown("Jump") && BuyLabel.transform.parent.gameObject.activeSelf)
			{
				TryBuyEquip();
				NGUITools.PlaySound(GameManager.Instance.MenuManager.ClipConfirm);
			}
		}
	}

	private void OnEnable()
	{
		// The PlayerItem child is looked up once and cached; UpdateItemState uses it to blacken
		// locked items.
		if (itemObject == null)
		{
			itemObject = GetComponentInChildren<PlayerItem>();
		}
		
		switch (Type)
		{
			case ItemType.Helmet:
				NameA.text = Localization.Get("Helmet_Title_" + ItemID);
				DescriptionLabel.text = Localization.Get("Helmet_DESC_" + ItemID);
				PriceLabel.text = StoreMgr.HelmetCosts[ItemID].ToString();
				break;
			case ItemType.Weapon:
				NameA.text = Localization.Get("Weapon_Title_" + ItemID);
				DescriptionLabel.text = Localization.Get("Weapon_DESC_" + ItemID);
				PriceLabel.text = StoreMgr.WeaponCost[ItemID].ToString();
				break;
		}

		UpdateItemState();
	}

	public void UpdateItemState()
	{
		switch (Type)
		{
			case ItemType.Helmet:
				// ItemID is cast to the enum for the store manager's availability check; a locked
				// item shows its required level and gets the black material on every mesh.
				isPurchasable = StoreMgr.CheckItemAvailability((HelmetTypes)ItemID);
				if (!isPurchasable)
				{
					RequiredLevelLabel.text = StoreMgr.GetItemRequiredLevel((HelmetTypes)ItemID).ToString();
					
					if (itemObject)
					{
						MeshRenderer[] renders = itemObject.GetComponentsInChildren<MeshRenderer>();
						for (int i = 0; i < renders.Length; i++)
						{
							renders[i].material = StoreMgr.BlackMat;
						}
					}
				}
				else
				{
					GameManager.Instance.SetHelmetShown(ItemID);
				}
			break;
			case ItemType.Weapon:
				isPurchasable = StoreMgr.CheckItemAvailability((WeaponTypes)ItemID);
				if (!isPurchasable)
				{
					RequiredLevelLabel.text = StoreMgr.GetItemRequiredLevel((WeaponTypes)ItemID).ToString();
					
					if (itemObject)
					{
						MeshRenderer[] renders = itemObject.GetComponentsInChildren<MeshRenderer>();
						for (int i = 0; i < renders.Length; i++)
						{
							renders[i].material = StoreMgr.BlackMat;
						}
						
						// Weapons also switch off their particle objects, so the locked silhouette
						// shows no effects.
						ParticleSystem[] particleSystems = itemObject.GetComponentsInChildren<ParticleSystem>();
						for (int i = 0; i < particleSystems.Length; i++)
						{
							particleSystems[i].gameObject.SetActive(false);
						}
					}
				}
				else
				{
					GameManager.Instance.SetWeaponShown(ItemID);
				}
			break;
			case ItemType.Vinyl:
				// always purchasable
				isPurchasable = true;
			break;
		}
		
		// LockedStates[0] is the locked visual and [1] the unlocked one, and exactly one of them
		// is active.
		NGUITools.SetActive(LockedStates[0], !isPurchasable);
		NGUITools.SetActive(LockedStates[1], isPurchasable);

		switch (Type)
		{
			case ItemType.Helmet:
				// An owned item (status flag true) is equipable rather than purchasable, and its
				// price is hidden.
				isEquipable = GameManager.Instance.HelmetStatus[ItemID];
				if (GameManager.Instance.HelmetStatus[ItemID])
				{
					NGUITools.SetActive(PriceGO, false);
				}
				break;
			case ItemType.Weapon:
				isEquipable = GameManager.Instance.WeaponStatus[ItemID];
				if (GameManager.Instance.WeaponStatus[ItemID])
				{
					NGUITools.SetActive(PriceGO, false);
				}
				break;
		}

		InitializeBuyButton();
	}

	private void InitializeBuyButton()
	{
		switch (Type)
		{
			case ItemType.Helmet:
				// If it's not purchasable OR it's equipped OR not equipped and can't afford it -> don't show
				if (!isPurchasable ||
					(isEquipable && ItemID == (int)GameManager.Instance.CurrentHelmet) ||
					(!isEquipable && !HasEnoughVynils()))
				{
					NGUITools.SetActive(BuyLabel.transform.parent.gameObject, false);
				}
				else
				{
					NGUITools.SetActive(BuyLabel.transform.parent.gameObject, true);
				}
			break;
			case ItemType.Weapon:
				// If it's not purchasable OR it's equipped OR not equipped and can't afford it -> don't show
				if (!isPurchasable ||
					(isEquipable && ItemID == (int)GameManager.Instance.CurrentWeapon) ||
					(!isEquipable && !HasEnoughVynils()))
				{
					NGUITools.SetActive(BuyLabel.transform.parent.gameObject, false);
				}
				else
				{
					NGUITools.SetActive(BuyLabel.transform.parent.gameObject, true);
				}
			break;
			case ItemType.Vinyl:
				NGUITools.SetActive(BuyLabel.transform.parent.gameObject, true);
			break;
		}
		

		// Owned items show EQUIP; otherwise the button shows BUY, and the price is dimmed to light
		// gray when the player can't afford it.
		if (isEquipable)
		{
			BuyLabel.text = Localization.Get("EQUIP");
		}
		else
		{
			if (!HasEnoughVynils())
			{
				PriceLabel.color = new Color(0.8f, 0.8f, 0.8f);
			}
			else
			{
				PriceLabel.color = Color.white;
			}

			BuyLabel.text = Localization.Get("BUY");
		}
	}

	public void HideToRight()
	{
		if (gameObject.activeSelf)
		{
			tween.from = LeftPos;
			tween.to = InPos;
			Hide();
		}
	}

	public void HideToLeft()
	{
		if (gameObject.activeSelf)
		{
			tween.from = RightPos;
			tween.to = InPos;
			Hide();
		}
	}

	public void ShowFromLeft()
	{
		// ShowFromLeft and ShowFromRight set the tween's endpoints before Show, so the card slides
		// in from that side.
		tween.from = LeftPos;
		tween.to = InPos;
		Show();
	}

	public void ShowFromRight()
	{
		tween.from = RightPos;
		tween.to = InPos;
		Show();
	}

	public void TryNext()
	{
		// Navigation is refused while the slide tween is running, so one press cannot stack
		// several moves.
		if (!tween.enabled)
		{
			StoreMgr.ShowNextItem(Type);
		}
	}

	public void TryPrev()
	{
		if (!tween.enabled)
		{
			StoreMgr.ShowPrevItem(Type);
		}
	}

	public void TryBuyEquip()
	{
		if (!tween.enabled)
		{
			switch (Type)
		    {
			    case ItemType.Helmet:
					BuyEquipHelmet();
			        break;
				case ItemType.Weapon:
			        BuyEquipWeapon();
			        break;
			    case ItemType.Vinyl:
			        BuyVynils();
			        break;
		    }
			
			// The state is recomputed after any action, so ownership, button text and price color
			// reflect the new vinyl count and equipped item.
			UpdateItemState();
		}
	}

	private void BuyEquipHelmet()
	{
		// An owned helmet is equipped without any cost.
		if (isEquipable)
		{
			GameManager.Instance.CurrentHelmet = (HelmetTypes) ItemID;
			StoreMgr.HelmetBought();
		}
		else
		{
			if (HasEnoughVynils())
			{
				// A purchase equips the helmet first, then subtracts HelmetCosts[ItemID]; for
				// example, 500 vinyls minus a cost of 300 leaves 200.
				GameManager.Instance.CurrentHelmet = (HelmetTypes) ItemID;
				GameManager.Instance.VinylsCollected -= StoreMgr.HelmetCosts[ItemID];
				StoreMgr.HelmetBought();
				AchievementManager.ItemBought();
			}
			else
			{
				Debug.LogError("NO HAY PASTA!!!!!");
			}
		}
	}

	private void BuyEquipWeapon()
	{
		// Same flow as for helmets, using WeaponCost and CurrentWeapon.
		if (isEquipable)
		{
			GameManager.Instance.CurrentWeapon = (WeaponTypes) ItemID;
			StoreMgr.WeaponBought();
		}
		else
		{
			if (HasEnoughVynils())
			{
				GameManager.Instance.CurrentWeapon = (WeaponTypes)ItemID;
				GameManager.Instance.VinylsCollected -= StoreMgr.WeaponCost[ItemID];
				StoreMgr.WeaponBought();
				AchievementManager.ItemBought();
			}
			else
			{
				Debug.LogError("NO HAY PASTA!!!!!");
			}
		}
	}

	private void BuyVynils()
	{
		// Adds the pack's Vynils[ItemID] amount to the collected count, with no cost check here.
		GameManager.Instance.VinylsCollected += StoreMgr.Vynils[ItemID];
		StoreMgr.VinylsBought();
	}

	private bool HasEnoughVynils()
	{
		bool hasEnough = false;
		// Only helmet and weapon costs are compared; any other type, Vinyl included, gives false.
		switch (Type)
		{
			case ItemType.Helmet:
			    hasEnough = GameManager.Instance.VinylsCollected >= StoreMgr.HelmetCosts[ItemID];
		        break;
			case ItemType.Weapon:
				hasEnough = GameManager.Instance.VinylsCollected >= StoreMgr.WeaponCost[ItemID];
		        break;
		}

		return hasEnough;
	}
}
