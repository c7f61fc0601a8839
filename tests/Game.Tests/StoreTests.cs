/*
 * Tests the store opened from reign 1's level map. It covers paging the cards, the level gate,
 * buying, equipping and vinyl packs. OpenStore must run first: it stores the menu and 3D map in
 * fields that Store, Shown, BuyButtonShown and WornWeapon read. Each store test runs inside a
 * KeptProgress built from two numbers, the second of which the store shows as the vinyl count.
 * Press taps a button and waits half a second so paging or a purchase has settled. The last test
 * uses a TestLevel instead.
 */
using System.IO;
using UnityEngine;
using Xunit;

// The store on the level map: paging the cards, the level gate, buying, equipping and vinyl packs.
[Collection("Game")]
public class StoreTests
{
    /// <summary>
    /// Set by OpenStore. The helper properties read through it, so they fail if OpenStore has not
    /// run.
    /// </summary>
    MainMenuManager menu;
    MenuManager3D map;

    StoreManager Store
    {
        get { return menu.StorePanel; }
    }

    // The card in the middle of the store.
    StoreCard Shown
    {
        get
        {
            // Several cards exist at once for paging, and only the one whose IsActive is true is
            // in the middle. The result is null if none is.
            foreach (StoreCard card in Store.GetComponentsInChildren<StoreCard>())
                if (card.IsActive) return card;
            return null;
        }
    }

    bool BuyButtonShown
    {
        // The buy or equip button is the label's parent. The tests find it hidden for an equipped
        // item, a locked one, and one priced beyond the vinyls.
        get { return Shown.BuyLabel.transform.parent.gameObject.activeSelf; }
    }

    // The level map of reign 1, where Y opens the store on its weapons.
    void OpenStore(KeptProgress kept)
    {
        menu = kept.ToMap();
        map = menu.menuManager3D;
        EngineHost.TapButton("Y");
        // 1.5 seconds lets the store finish opening.
        EngineHost.RunSeconds(1.5f);
        Assert.True(Store.IsActive);
    }

    void Press(string button)
    {
        EngineHost.TapButton(button);
        EngineHost.RunSeconds(0.5f);
    }

    // The model Perseo wears in the store for the equipped weapon: its item loads it from Resources by name.
    string WornWeapon()
    {
        // The active weapon of inventory 0 holds the loaded model as its first child, named like
        // Standard(Clone).
        foreach (GameObject weapon in map.PerseoInventories[0].Weapons)
            if (weapon.activeSelf) return weapon.transform.GetChild(0).name;
        return null;
    }

    [Fact]
    public void BuyingAWeaponDeductsItsPriceEquipsSavesAndCountsAndAnOwnedOneEquipsForFree()
    {
        GameWorld.Fresh();
        using (KeptProgress kept = new KeptProgress(2, 700))
        {
            GameManager.Instance.CurrentWeapon = WeaponTypes.Standard;
            // A 17-slot list that owns only Standard makes the second card, Cardboard, a purchase.
            GameManager.Instance.WeaponStatus = new bool[17];
            GameManager.Instance.WeaponStatus[0] = true;
            OpenStore(kept);
            Assert.True(map.CameraPerseo.activeSelf);
            Assert.Equal("700", Store.CurrentVinyls.text);
            Assert.Equal("Weapon_Title_0", Shown.NameA.text);
            Assert.False(BuyButtonShown);
            Assert.Equal("Standard(Clone)", WornWeapon());

            Press("RB");
            Assert.Equal("2/17", Shown.CurrentItemLabel.text);
            Assert.Equal("300", Shown.PriceLabel.text);
            Assert.Equal("BUY", Shown.BuyLabel.text);
            // Deleting the file lets the assert below show that the purchase itself writes a save.
            File.Delete(GameWorld.SaveFile);
            // 700 minus the price of 300 leaves 400. The item is owned, equipped and worn, and
            // counted once in each buy achievement and in items_bought.
            Press("Jump");

            Assert.Equal(400, GameManager.Instance.VinylsCollected);
            Assert.Equal("400", Store.CurrentVinyls.text);
            Assert.Equal(WeaponTypes.Cardboard, GameManager.Instance.CurrentWeapon);
            Assert.True(GameManager.Instance.WeaponStatus[(int)WeaponTypes.Cardboard]);
            Assert.True(File.Exists(GameWorld.SaveFile));
            Assert.Equal("Cardboard(Clone)", WornWeapon());
            Assert.Equal(1, AchievementManager.GetAchivements()[(int)AchievementTypes.BUY_5_ITEMS].iCounter);
            Assert.Equal(1, AchievementManager.GetAchivements()[(int)AchievementTypes.BUY_25_ITEMS].iCounter);
            Assert.Equal(1, SteamManager.Instance.Stats["items_bought"]);
            Assert.False(BuyButtonShown);

            // Back on the owned Standard, the button reads EQUIP. Equipping costs nothing and
            // counts no purchase.
            Press("LB");
            Assert.Equal("EQUIP", Shown.BuyLabel.text);
            Press("Jump");
            Assert.Equal(WeaponTypes.Standard, GameManager.Instance.CurrentWeapon);
            Assert.Equal(400, GameManager.Instance.VinylsCollected);
            Assert.Equal(1, AchievementManager.GetAchivements()[(int)AchievementTypes.BUY_5_ITEMS].iCounter);

            // Setting Shotgun in memory and then reloading shows that the equip was saved.
            GameManager.Instance.CurrentWeapon = WeaponTypes.Shotgun;
            PlayerProgression.LoadData();
            Assert.Equal(WeaponTypes.Standard, GameManager.Instance.CurrentWeapon);
            Assert.True(GameManager.Instance.WeaponStatus[(int)WeaponTypes.Cardboard]);

            Press("B");
            EngineHost.RunSeconds(1.5f);
            Assert.False(Store.gameObject.activeSelf);
            Assert.False(map.CameraPerseo.activeSelf);
            Assert.True(menu.SelectLevelPanel.IsActive);
        }
    }

    [Fact]
    public void AnItemAboveTheHeroLevelShowsItsLevelAndTooFewVinylsRefuse()
    {
        GameWorld.Fresh();
        using (KeptProgress kept = new KeptProgress(3, 150))
        {
            GameManager.Instance.CurrentHelmet = HelmetTypes.Standard;
            GameManager.Instance.HelmetStatus = new bool[12];
            GameManager.Instance.HelmetStatus[0] = true;
            OpenStore(kept);
            // A full pull of LT for one frame switches the store to the helmets, at item 1 of 12.
            EngineHost.SetAxis("LT", 1f);
            EngineHost.Frame();
            EngineHost.SetAxis("LT", 0f);
            EngineHost.RunSeconds(0.5f);
            Assert.Equal("1/12", Shown.CurrentItemLabel.text);

            // LB from the first card wraps round to the last, 12/12, whose required level locks
            // it.
            Press("LB");
            Assert.Equal("12/12", Shown.CurrentItemLabel.text);
            Assert.True(Shown.LockedStates[0].activeSelf);
            Assert.Equal("8", Shown.RequiredLevelLabel.text);
            Assert.False(BuyButtonShown);
            Press("Jump");
            Assert.Equal(HelmetTypes.Standard, GameManager.Instance.CurrentHelmet);

            Press("LB");
            // Paging goes from 12 to 11 with LB, to 10 with the stick and to 9 with LB. Card 9 is
            // not locked but costs 500 against 150 vinyls.
            EngineHost.SetAxis("Horizontal", -1f);
            EngineHost.Frame();
            EngineHost.SetAxis("Horizontal", 0f);
            EngineHost.RunSeconds(0.5f);
            Press("LB");
            Assert.Equal("9/12", Shown.CurrentItemLabel.text);
            Assert.False(Shown.LockedStates[0].activeSelf);
            Assert.Equal("500", Shown.PriceLabel.text);
            Assert.False(BuyButtonShown);
            Assert.NotEqual(Color.white, Shown.PriceLabel.color);

            // The button is hidden, so TryBuyEquip is called directly. With too few vinyls it logs
            // the error and changes nothing.
            Shown.TryBuyEquip();
            Assert.Contains("Error: NO HAY PASTA!!!!!", EngineHost.Log);
            Assert.Equal(150, GameManager.Instance.VinylsCollected);
            Assert.False(GameManager.Instance.HelmetStatus[8]);
            Assert.Equal(HelmetTypes.Standard, GameManager.Instance.CurrentHelmet);
        }
    }

    [Fact]
    public void VinylPacksAdd99299And599AndSave()
    {
        GameWorld.Fresh();
        using (KeptProgress kept = new KeptProgress(1, 10))
        {
            OpenStore(kept);
            // The vinyls tab is clicked through its OnClick message.
            GameObject.Find("VinylsTab").SendMessage("OnClick");
            EngineHost.RunSeconds(0.5f);
            int[] packs = { 99, 299, 599 };
            // The running total goes from 10 to 109, then 408, then 1007. RB moves to the next
            // pack after each purchase.
            int total = 10;
            foreach (int pack in packs)
            {
                Press("Jump");
                total += pack;
                Assert.Equal(total, GameManager.Instance.VinylsCollected);
                Assert.Equal(total.ToString(), Store.CurrentVinyls.text);
                Press("RB");
            }
            // Zeroing the vinyls and reloading proves every pack purchase was saved.
            GameManager.Instance.VinylsCollected = 0;
            PlayerProgression.LoadData();
            Assert.Equal(total, GameManager.Instance.VinylsCollected);
        }
    }

    [Fact]
    public void PurchasesCountTowardBuy5WhileSteamCountsTheOwnedItems()
    {
        GameWorld.Fresh();
        using (KeptProgress kept = new KeptProgress(9, 5000))
        {
            GameManager.Instance.HelmetStatus = new bool[12];
            GameManager.Instance.WeaponStatus = new bool[17];
            GameManager.Instance.HelmetStatus[0] = GameManager.Instance.WeaponStatus[0] = true;
            // Helmets 1 to 3 are owned, so the first purchase brings items_bought to 4 and the
            // second to 5, which unlocks CASUAL_BUYER. BUY_5_ITEMS counts only the two purchases.
            for (int i = 1; i <= 3; i++) GameManager.Instance.HelmetStatus[i] = true;
            OpenStore(kept);
            Press("RB");
            Press("Jump");
            Assert.Equal(4, SteamManager.Instance.Stats["items_bought"]);
            Assert.DoesNotContain("CASUAL_BUYER", SteamManager.Instance.Achievements);

            Press("RB");
            Press("Jump");
            Assert.Equal(5, SteamManager.Instance.Stats["items_bought"]);
            Assert.Contains("CASUAL_BUYER", SteamManager.Instance.Achievements);
            Assert.Equal(2, AchievementManager.GetAchivements()[(int)AchievementTypes.BUY_5_ITEMS].iCounter);
            Assert.False(AchievementManager.GetAchivements()[(int)AchievementTypes.BUY_5_ITEMS].Completed);
        }
    }

    // In a level the equipped weapon hands the hero its sword effect, even when Resources holds no model by its name.
    [Fact]
    public void AWeaponWithoutItsModelStillGivesTheHeroItsSwordEffect()
    {
        // TestLevel is built at Vector3.zero and disposed when the block ends.
        using (TestLevel level = new TestLevel(Vector3.zero))
        {
            // The factory returns null, so no model can be loaded for the fish.
            EngineHost.RegisterResource("Items/Weapons/Fish", () => null);
            PlayerItem fish = null;
            EngineHost.Construct(() =>
            {
                fish = new GameObject("Fish").AddComponent<PlayerItem>();
                fish.transform.parent = level.Anim.lHand;
                fish.ItemType = StoreCard.ItemType.Weapon;
                fish.ObjectsToHide = new GameObject[0];
                // The item gets only a sword effect. As a weapon under lHand, it passes that
                // effect to level.Anim on start.
                fish.SwordEffect = new GameObject("FishTrail");
            });
            Assert.Same(fish.SwordEffect, level.Anim.swordEffect);
            // No child means no model was made, yet the effect was still passed on.
            Assert.Equal(0, fish.transform.childCount);
        }
    }
}
