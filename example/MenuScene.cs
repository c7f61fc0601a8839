using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Object = UnityEngine.Object;

/// <summary>
/// Scene 0: the persistent menu root ("UI Root") with MainMenuManager and the windows, labels and buttons its code
/// looks up or binds. Every window starts hidden; MainMenuManager.Start fades to the splash.
/// </summary>
public static class MenuScene
{
    public const float TweenTime = 0.2f;

    public static void Build()
    {
        Transform root = new GameObject("UI Root").transform;
        GameObject camera = Child(root, "Camera");
        camera.tag = "MainCamera";
        camera.AddComponent<Camera>();
        camera.AddComponent<UICamera>();

        MainMenuManager menu = Add<MainMenuManager>(root, "MainMenuManager");
        FxEmitter fx = menu.gameObject.AddComponent<FxEmitter>();
        fx.sounds = new FXSoundList { SoundList = new List<FxSound>() };
        foreach (string sound in new[] { "Notification", "VinylLoop", "Medalla", "ArethaHI", "HerculesHI", "ZeusHI" })
        {
            fx.sounds.SoundList.Add(new FxSound { Name = sound, Clip = EngineHost.AudioClip(sound, 1f), Loop = sound == "VinylLoop" });
        }
        menu.ClipConfirm = EngineHost.AudioClip("Confirm", 0.2f);
        menu.ClipCancel = EngineHost.AudioClip("Cancel", 0.2f);
        menu.ClipUnlock = EngineHost.AudioClip("Unlock", 1f);
        menu.MenuAmbientLight = new Color(0.4f, 0.4f, 0.5f, 1f);
        menu.DebugModeLabel = Child(root, "DebugModeLabel");
        menu.OffTV = Child(root, "OffTV");

        // The menu music: Master Audio and its playlists, switched on when the game starts.
        menu.AUDIO = Child(root, "AUDIO", false);
        menu.AUDIO.AddComponent<MasterAudio>();
        foreach (string playlist in new[] { "MusicControl", "AmbientControl", "Props" })
        {
            Add<PlaylistController>(menu.AUDIO.transform, playlist).loopPlaylist = true;
        }

        // The splash: the camera's intro flight (the start button shows at 0.29 of it), the background fading in.
        menu.cameraIntroanimation = Add<Animation>(root, "IntroCamera");
        menu.cameraIntroanimation.gameObject.AddComponent<Camera>();
        menu.cameraIntroanimation.clip = EngineHost.AnimationClip("CameraGameStart", 10f, WrapMode.ClampForever);
        menu.splashBackground = Child(root, "SplashBackground", false);
        menu.tweenfadeinicial = Tween<TweenAlpha>(menu.splashBackground.transform, "FadeIn");
        menu.tweenfadeinicial.from = 0f;
        menu.tweenfadeinicial.duration = 1f;

        SplashScreenWindow splash = Window<SplashScreenWindow>(root, "SplashScreenPanel");
        splash.cameraAnim = menu.cameraIntroanimation;
        splash.StartButton = Button(splash.transform, "StartButton", splash, "StartGame", "PRESS START");
        splash.StartButton.AddComponent<UIButtonKeys>();
        splash.StartButton.SetActive(false);
        splash.Loading = Child(splash.transform, "Loading", false);
        menu.SplashScreenPanel = splash;

        menu.SelectReignPanel = SelectReign(root, menu);
        LoadingWorldWindow loadingWorld = LoadingWorld("LoadingWorldPanelDefault");
        loadingWorld.mainMenuManager = menu;
        loadingWorld.transform.parent = root;
        loadingWorld.gameObject.SetActive(false);
        menu.LoadingWorldPanelDefault = loadingWorld;
        menu.SelectLevelPanel = SelectLevel(root, menu);
        menu.LoadingLevelPanel = LoadingLevel(root, menu);
        menu.DialogPanel = DialogPanel(root, menu);

        // The HUD: vinyls of this run, the pause button, the three medals.
        menu.InGamePanel = Window<UIWindow>(root, "InGamePanel");
        menu.currentTotalVinyls = Label(menu.InGamePanel.transform, "currentTotalVinyls", "00");
        menu.currentTotalVinyls.gameObject.AddComponent<Animation>().clip = EngineHost.AnimationClip("vinylsScale", 0.3f);
        menu.PauseButton = Button(menu.InGamePanel.transform, "PauseButton", menu, "InGamePause");
        menu.InGameMedals = new UISprite[3];
        menu.InGameMedalsFx = new GameObject[3];
        for (int i = 0; i < 3; i++)
        {
            menu.InGameMedals[i] = Add<UISprite>(menu.InGamePanel.transform, "InGameMedal" + (i + 1));
            menu.InGameMedalsFx[i] = Child(menu.InGamePanel.transform, "InGameMedalFx" + (i + 1), false);
        }

        PauseWindow pause = Window<PauseWindow>(root, "PausePanel");
        PauseWindow pauseOuendan = Window<PauseWindow>(root, "PausePanelOuendan");
        PauseWindow retry = Window<PauseWindow>(root, "RetryPanel");
        pause.menuManager = pauseOuendan.menuManager = retry.menuManager = menu;
        PauseButtons(pause);
        PauseButtons(pauseOuendan);
        PauseButtons(retry);
        pause.Options = Options(pause.transform);
        pauseOuendan.Options = Options(pauseOuendan.transform);
        pauseOuendan.OuendanMode = true;
        retry.IsRetryPanel = true;
        // The retry panel offers no resume: up from Retry goes nowhere.
        retry.RetryButton.selectOnUp = null;
        menu.PausePanel = pause;
        menu.PausePanelOuendan = pauseOuendan;
        menu.RetryPanel = retry;
        EndLevelWindow endLevel = Window<EndLevelWindow>(root, "EndLevelPanel");
        menu.EndLevelOuendanPanel = Window<EndLevelWindow>(root, "EndLevelOuendanPanel");
        endLevel.mainMenuManager = menu.EndLevelOuendanPanel.mainMenuManager = menu;
        EndLevelParts(endLevel);
        EndLevelParts(menu.EndLevelOuendanPanel);
        menu.EndLevelPanel = endLevel;
        menu.PegasusEndLevelPanel = Window<EndLevelPegasus>(root, "PegasusEndLevelPanel");
        menu.PegasusEndLevelPanel.DefaultButton = Button(menu.PegasusEndLevelPanel.transform, "GoToMenuButton", menu, "EndLevelGoToMenu", "OK");
        menu.TutorialPegasusPanel = Window<TutorialPegasus>(root, "TutorialPegasusPanel");
        menu.OutroPanel = Window<OutroWindow>(root, "OutroPanel");
        // The credits roll for half a minute.
        menu.OutroPanel.creditsTween = Tween<TweenPosition>(menu.OutroPanel.transform, "Credits");
        menu.OutroPanel.creditsTween.duration = 30f;
        menu.SavePopUp = Window<SavingPopUpWindow>(root, "SavePopUp");
        menu.ControlerLost = Window<UIWindow>(root, "ControlerLost");
        menu.UserLost = Window<UIWindow>(root, "UserLost");
        menu.FadePanelBlack = Window<UIWindow>(root, "FadePanelBlack");
        menu.FadePanelWhite = Window<UIWindow>(root, "FadePanelWhite");

        menu.NotificationWindow = Window<NotificationPopUp>(root, "NotificationWindow");
        menu.NotificationWindow.gameObject.AddComponent<UIPanel>();
        menu.NotificationWindow.WeaponsToShow = new GameObject[Enum.GetValues(typeof(WeaponTypes)).Length];
        for (int i = 0; i < menu.NotificationWindow.WeaponsToShow.Length; i++)
        {
            menu.NotificationWindow.WeaponsToShow[i] = Child(menu.NotificationWindow.transform, ((WeaponTypes)i).ToString(), false);
        }

        // The mission pop-up card sits under the tween of its window, which carries a UIPanel.
        UIWindow missionPopUp = Window<UIWindow>(root, "MissionPopUpWindow");
        missionPopUp.gameObject.AddComponent<UIPanel>();
        menu.MissionPopUp = Card(Tween<TweenScale>(missionPopUp.transform, "Scale").transform, "MissionPopUp", true);

        menu.MissionsPanel = Window<MissionsWindow>(root, "MissionsPanel");
        menu.MissionsPanel.mainMenuManager = menu;
        menu.MissionsPanel.MissionManager = Add<UIMissionManager>(menu.MissionsPanel.transform, "MissionManager");
        menu.MissionsPanel.MissionManager.missionCards = new MissionCard[3];
        for (int i = 0; i < 3; i++)
        {
            Transform slot = Tween<TweenPosition>(menu.MissionsPanel.MissionManager.transform, "Mission" + (i + 1)).transform;
            menu.MissionsPanel.MissionManager.missionCards[i] = Card(slot, "MissionCard", false);
        }
        Fill(menu.MissionsPanel.MissionManager);
        // The pack's reward flies in as a label.
        menu.MissionsPanel.MedalVinyls = Tween<TweenTransform>(menu.MissionsPanel.transform, "MedalVinyls");
        menu.MissionsPanel.MedalVinyls.gameObject.AddComponent<UILabel>();

        menu.StorePanel = Window<StoreManager>(root, "StorePanel");
        menu.StorePanel.mainMenuManager = menu;
        // The Pegasus ride (Y) and its price tag, a sprite whose tweens play the sale, under the button's first child.
        menu.StorePanel.BuyPegasusButton = Button(menu.StorePanel.transform, "BuyPegasusButton", menu.StorePanel, "BuyPegasus").transform;
        UISprite priceTag = Add<UISprite>(Child(menu.StorePanel.BuyPegasusButton, "Price").transform, "PegasusPriceTag");
        priceTag.gameObject.AddComponent<TweenScale>().enabled = false;
        menu.StorePanel.PegasusPrice = Label(priceTag.transform, "PegasusPrice");
        menu.StorePanel.HelmetCards = StoreCards(menu.StorePanel, StoreCard.ItemType.Helmet, menu.StorePanel.HelmetCosts.Length);
        menu.StorePanel.WeaponCards = StoreCards(menu.StorePanel, StoreCard.ItemType.Weapon, menu.StorePanel.WeaponCost.Length);
        menu.StorePanel.VinylsCards = StoreCards(menu.StorePanel, StoreCard.ItemType.Vinyl, menu.StorePanel.Vynils.Length);
        StoreButtons(menu.StorePanel);

        foreach (UIWindow window in root.GetComponentsInChildren<UIWindow>(true))
        {
            Fill(window);
        }
    }

    /// <summary>
    /// A world-loading window, as the game's "LoadingScreens/LoadingWorld_N" resources and the menu's default panel
    /// hold it: two character tweens, a background tween and the dummy curve the hide borrows.
    /// </summary>
    public static LoadingWorldWindow LoadingWorld(string name)
    {
        LoadingWorldWindow window = new GameObject(name).AddComponent<LoadingWorldWindow>();
        window.tweens = new UITweener[] { window.gameObject.AddComponent<TweenAlpha>() };
        window.tweens[0].enabled = false;
        window.tweens[0].duration = TweenTime;
        window.CharacterTweens = new UITweener[] { Tween<TweenPosition>(window.transform, "Character1"), Tween<TweenPosition>(window.transform, "Character2") };
        Fill(window);
        return window;
    }

    static SelectReignWindow SelectReign(Transform root, MainMenuManager menu)
    {
        SelectReignWindow reign = Window<SelectReignWindow>(root, "SelectReignPanel");
        reign.ButtonKeys = new UIButtonKeys[3];
        reign.WorldExplosions = new GameObject[3];
        reign.Locks = new Animator[3];
        for (int i = 0; i < 3; i++)
        {
            // World 1 is always open: its look is set here, the others' by WorldButton.OnEnable.
            WorldButton world = Add<WorldButton>(reign.transform, "World" + (i + 1));
            world.SelectReign = reign;
            world.WorldID = i + 1;
            world.lockDelay = 0.5f;
            world.LockedState = Child(world.transform, "LockedState", i > 0);
            world.UnlockedState = Child(world.transform, "UnlockedState", i == 0);
            world.SelectedState = Child(world.transform, "SelectedState", false);
            world.InfoTween = Tween<TweenAlpha>(world.transform, "Info");
            world.ProgressLabel = Label(world.InfoTween.transform, "Progress");
            world.IslandTween = Tween<TweenScale>(world.transform, "Island");
            world.IslandRotation = world.IslandTween.gameObject.AddComponent<Animator>();
            world.lockAnimation = world.LockedState.AddComponent<Animator>();
            world.gameObject.AddComponent<UIButton>().onClick.Add(new EventDelegate(menu, "LoadWorld" + (i + 1)));
            reign.ButtonKeys[i] = world.gameObject.AddComponent<UIButtonKeys>();
            reign.WorldExplosions[i] = Child(world.transform, "Explosion", false);
            reign.Locks[i] = world.lockAnimation;
        }
        reign.DefaultButton = reign.ButtonKeys[0];
        // The islands lie in a row: left and right move between them.
        Link(true, reign.ButtonKeys);

        // The exit prompt: it fades and slides in; "Yes" saves and quits, "No" closes it.
        reign.ExitConfirmation = Child(reign.transform, "ExitConfirmation", false);
        reign.ExitConfirmation.AddComponent<TweenAlpha>().enabled = false;
        Transform box = Tween<TweenPosition>(reign.ExitConfirmation.transform, "Box").transform;
        Label(box, "Question", "EXIT GAME?");
        reign.DefaultExitButton = Button(box, "Yes", reign, "CloseGame", "YES");
        GameObject no = Button(box, "No", reign, "HideConfirmationBox", "NO");
        Link(true, reign.DefaultExitButton.AddComponent<UIButtonKeys>(), no.AddComponent<UIButtonKeys>());

        reign.Options = Options(reign.transform);
        reign.Blocker = Child(reign.transform, "Blocker", false);
        reign.UnlockClip = EngineHost.AudioClip("UnlockWorld", 1f);
        return reign;
    }

    // The options: a button for each row (the pad's left/right on the selected row does the same), the key binding
    // rows, the credits, and the prompt before the progress is erased.
    static OptionsWindow Options(Transform parent)
    {
        OptionsWindow options = Window<OptionsWindow>(parent, "Options");
        options.OptionsPanel = Child(options.transform, "OptionsPanel");
        Transform panel = options.OptionsPanel.transform;
        options.MusicButton = options.DefaultButton = Button(panel, "MusicButton", options, "ToggleMusic");
        options.MusicLabel = Label(options.MusicButton.transform, "MusicLabel");
        options.FxButton = Button(panel, "FxButton", options, "ToggleFx");
        options.FxLabel = Label(options.FxButton.transform, "FxLabel");
        options.Languajebutton = Button(panel, "Languajebutton", options, "NextLanguaje");
        options.LanguajeLabel = Label(options.Languajebutton.transform, "LanguajeLabel");
        options.ResolutionButton = Button(panel, "ResolutionButton", options, "NextResolution");
        options.ResolutionLabel = Label(options.ResolutionButton.transform, "ResolutionLabel");
        options.FullScreenButton = Button(panel, "FullScreenButton", options, "ToggleFullScreen");
        options.FullScreenLabel = Label(options.FullScreenButton.transform, "FullScreenLabel");
        options.CreditsButton = Button(panel, "CreditsButton", options, "ShowCredits", "CREDITS");
        // The pad moves down the rows that change with left and right; the language row, which the window hides, is
        // left out.
        Link(false, options.MusicButton.AddComponent<UIButtonKeys>(), options.FxButton.AddComponent<UIButtonKeys>(),
            options.ResolutionButton.AddComponent<UIButtonKeys>(), options.FullScreenButton.AddComponent<UIButtonKeys>());
        options.CreditsPanel = Child(options.transform, "CreditsPanel", false);
        options.CreditsList = Tween<TweenPosition>(options.CreditsPanel.transform, "CreditsList");

        KeyboardConfig keys = Add<KeyboardConfig>(panel, "KeyboardConfig");
        keys.jumpButton = Button(keys.transform, "JumpKeyButton", keys, "ConfigureJumpButton");
        keys.jumpLabel = Label(keys.jumpButton.transform, "JumpKey");
        keys.jumpSelector = Child(keys.jumpButton.transform, "JumpSelector", false);
        keys.attackButton = Button(keys.transform, "AttackKeyButton", keys, "ConfigureAttackButton");
        keys.attackLabel = Label(keys.attackButton.transform, "AttackKey");
        keys.attackSelector = Child(keys.attackButton.transform, "AttackSelector", false);

        options.ConfirmationBox = Child(options.transform, "ConfirmationBox", false);
        Label(options.ConfirmationBox.transform, "Question", "DELETE PROGRESS?");
        Button(options.ConfirmationBox.transform, "Yes", options, "DeleteProgress", "YES");
        options.NoButton = Button(options.ConfirmationBox.transform, "No", options, "HideBox", "NO");
        return options;
    }

    // The pause window's buttons, each trying its action.
    static void PauseButtons(PauseWindow pause)
    {
        pause.ResumeButton = Button(pause.transform, "ResumeButton", pause, "TryResume", "RESUME").AddComponent<UIButtonKeys>();
        pause.RetryButton = Button(pause.transform, "RetryButton", pause, "TryRetry", "RETRY").AddComponent<UIButtonKeys>();
        pause.ExitButton = Button(pause.transform, "ExitButton", pause, "TryExit", "EXIT").AddComponent<UIButtonKeys>();
        Link(false, pause.ResumeButton, pause.RetryButton, pause.ExitButton);
    }

    static SelectLevelWindow SelectLevel(Transform root, MainMenuManager menu)
    {
        SelectLevelWindow level = Window<SelectLevelWindow>(root, "SelectLevelPanel");
        level.Medals = new UISprite[3];
        for (int i = 0; i < 3; i++)
        {
            level.Medals[i] = Add<UISprite>(level.transform, "Medal" + (i + 1));
        }

        // The bottom panel swaps between the level to play and the NPC to talk to.
        level.levelInfoPanel = Tween<TweenPosition>(level.transform, "LevelInfo");
        level.PlayLevelPanel = Child(level.levelInfoPanel.transform, "PlayLevelPanel");
        level.PlayLevelButton = Button(level.PlayLevelPanel.transform, "PlayLevelButton", level, "PlaySelectedLevel", "PLAY");
        level.DownloadingButton = Child(level.PlayLevelPanel.transform, "DownloadingButton", false);
        level.PlayDialogPanel = Child(level.levelInfoPanel.transform, "PlayDialogPanel", false);
        level.PlayDialogButton = Button(level.PlayDialogPanel.transform, "PlayDialogButton", menu, "PlayCurrentDialog", "TALK");
        level.ActorIntroLabel = Label(level.PlayDialogPanel.transform, "ActorIntroLabel");
        level.FirstMissionBackground = Child(level.transform, "FirstMissionBackground", false);
        level.AlertIcon = Child(level.transform, "AlertIcon", false);
        level.AlertIconStore = Child(level.transform, "AlertIconStore", false);
        level.FreeToPlayPanel = Child(level.transform, "FreeToPlayPanel", false);
        return level;
    }

    // The level-loading window. Its circle fades in (tweens[0]) and zooms (tweens[1], the scale LoadingWindow
    // rewrites), the zoom starting when the fade ends; the zoom's finish is the menu's second LoadingLevelTweened
    // call, once the load has hidden the window, and gives the player control.
    static LoadingWindow LoadingLevel(Transform root, MainMenuManager menu)
    {
        LoadingWindow loading = Window<LoadingWindow>(root, "LoadingLevelPanel");
        loading.mainMenuManager = menu;
        loading.LoadsLevel = true;
        UITweener fade = Tween<TweenAlpha>(loading.transform, "Circle");
        TweenScale zoom = fade.gameObject.AddComponent<TweenScale>();
        zoom.from = Vector3.one * 10f;
        zoom.to = Vector3.one * 2f;
        zoom.duration = TweenTime;
        zoom.delay = TweenTime;
        zoom.enabled = false;
        zoom.onFinished.Add(new EventDelegate(menu, "LoadingLevelTweened"));
        Object.DestroyImmediate(loading.tweens[0]);
        loading.tweens = new UITweener[] { fade, zoom };
        loading.PegasusSprite = Tween<TweenAlpha>(Tween<TweenPosition>(loading.transform, "PegasusFlight").transform, "PegasusSprite");
        loading.ExtraBackGround = Child(loading.transform, "ExtraBackGround", false);
        loading.BlackSquares = new UISprite[0];
        return loading;
    }

    // The end-level window's vinyl counter, on a panel of its own, and its buttons (play Pegasus, back to the map,
    // retry), on a panel that slides in with the Pegasus medal; back to the map is the default, which a level's
    // result changes.
    static void EndLevelParts(EndLevelWindow window)
    {
        UILabel count = Label(Child(window.transform, "VinylsCount").transform, "EndLevelVinilusCollectedText", "0");
        count.gameObject.AddComponent<TweenScale>().enabled = false;
        window.EndLevelVinilusCollectedText = count;
        Transform buttons = Tween<TweenPosition>(window.transform, "Buttons").transform;
        window.EndLevelPlayPegasusButton = Button(buttons, "EndLevelPlayPegasusButton", window, "TryPlayPegasus", "PEGASUS");
        window.EndLevelGoToMenuButton = Button(buttons, "EndLevelGoToMenuButton", window.mainMenuManager, "EndLevelGoToMenu", "MAP");
        window.RetryButton = Button(buttons, "RetryButton", window.mainMenuManager, "EndLevelGoToRetry", "RETRY");
        window.DefaultButton = window.EndLevelGoToMenuButton;
    }

    static DialogWindow DialogPanel(Transform root, MainMenuManager menu)
    {
        DialogWindow dialog = Window<DialogWindow>(root, "DialogPanel");
        dialog.menuManager = menu;
        dialog.DefaultButton = Button(dialog.transform, "DefaultButton", dialog, "Hide", "OK");
        dialog.VinylRwardLabel = Label(Add<UISprite>(dialog.transform, "VinylReward").transform, "VinylRwardLabel");
        dialog.BubbleVinylRwardLabel = Label(Add<UISprite>(dialog.transform, "BubbleReward").transform, "BubbleVinylRwardLabel");
        return dialog;
    }

    static MissionCard Card(Transform parent, string name, bool popUp)
    {
        MissionCard card = Add<MissionCard>(parent, name);
        card.IsPopUp = popUp;
        card.gameObject.AddComponent<AudioSource>();
        card.MissionName = Label(card.transform, "MissionName");
        card.ProgresLabel = Label(card.transform, "ProgresLabel");
        card.ProgressBar = Add<UISlider>(card.transform, "ProgressBar");
        card.ProgressBar.foregroundWidget = Add<UISprite>(card.ProgressBar.transform, "Foreground");
        card.CompletedColor = Color.yellow;
        return card;
    }

    static StoreCard[] StoreCards(StoreManager store, StoreCard.ItemType type, int count)
    {
        StoreCard[] cards = new StoreCard[count];
        for (int i = 0; i < count; i++)
        {
            // A card slides between its side positions and the middle: the slide is the window's tween.
            StoreCard card = Child(store.transform, type + "Card" + i, false).AddComponent<StoreCard>();
            card.tween = card.gameObject.AddComponent<TweenTransform>();
            card.tween.duration = TweenTime;
            card.tween.enabled = false;
            card.tweens = new UITweener[] { card.tween };
            card.StoreMgr = store;
            card.Type = type;
            card.ItemID = i;
            // [0] shows the level a locked item needs, [1] the price and the buy button.
            card.LockedStates = new[] { Child(card.transform, "Locked"), Child(card.transform, "Unlocked") };
            card.RequiredLevelLabel = Label(card.LockedStates[0].transform, "RequiredLevelLabel");
            card.PriceGO = Child(card.LockedStates[1].transform, "PriceGO");
            card.PriceLabel = Label(card.PriceGO.transform, "PriceLabel");
            card.BuyLabel = Label(Button(card.LockedStates[1].transform, "BuyButton", card, "TryBuyEquip").transform, "BuyLabel");
            cards[i] = card;
        }
        return cards;
    }

    // The store's tabs: LT helmets, RT weapons, and the vinyl packs.
    static void StoreButtons(StoreManager store)
    {
        store.LtButtonTween = TabTween(Button(store.transform, "HelmetsTab", store, "TryShowHelmets", "HELMETS"));
        store.RtButtonTween = TabTween(Button(store.transform, "WeaponsTab", store, "TryShowWeapons", "WEAPONS"));
        store.VinilsButtonTween = TabTween(Button(store.transform, "VinylsTab", store, "TryShowVinyls", "VINYLS"));
    }

    // A tab grows while chosen; the store clicks it through its tween's object.
    static UITweener TabTween(GameObject tab)
    {
        TweenScale tween = tab.AddComponent<TweenScale>();
        tween.to = Vector3.one * 1.2f;
        tween.duration = TweenTime;
        tween.enabled = false;
        return tween;
    }

    // ---- helpers ----

    // Links each button's keys to the next one's, down the list or across it, and back, as the inspector sets them.
    static void Link(bool across, params UIButtonKeys[] keys)
    {
        for (int i = 1; i < keys.Length; i++)
        {
            if (across)
            {
                keys[i - 1].selectOnRight = keys[i];
                keys[i].selectOnLeft = keys[i - 1];
            }
            else
            {
                keys[i - 1].selectOnDown = keys[i];
                keys[i].selectOnUp = keys[i - 1];
            }
        }
    }

    static GameObject Child(Transform parent, string name, bool active = true)
    {
        GameObject go = new GameObject(name);
        go.transform.parent = parent;
        go.SetActive(active);
        return go;
    }

    static T Add<T>(Transform parent, string name) where T : Component
    {
        return Child(parent, name).AddComponent<T>();
    }

    static Component Add(Transform parent, string name, Type type)
    {
        return Child(parent, name).AddComponent(type);
    }

    // A tween on its own child, stopped until the game plays it.
    static T Tween<T>(Transform parent, string name) where T : UITweener
    {
        T tween = Add<T>(parent, name);
        tween.duration = TweenTime;
        tween.enabled = false;
        return tween;
    }

    // A hidden window whose fade is its tween.
    static T Window<T>(Transform parent, string name) where T : UIWindow
    {
        T window = Child(parent, name, false).AddComponent<T>();
        TweenAlpha fade = window.gameObject.AddComponent<TweenAlpha>();
        fade.from = 0f;
        fade.duration = TweenTime;
        fade.enabled = false;
        window.tweens = new UITweener[] { fade };
        return window;
    }

    static UILabel Label(Transform parent, string name, string text = "")
    {
        UILabel label = Add<UILabel>(parent, name);
        label.text = text;
        return label;
    }

    // A button that calls target's method when clicked.
    static GameObject Button(Transform parent, string name, MonoBehaviour target, string method, string text = "")
    {
        UIButton button = Add<UIButton>(parent, name);
        button.onClick.Add(new EventDelegate(target, method));
        if (text != "") Label(button.transform, "Label", text);
        return button.gameObject;
    }

    /// <summary>
    /// Gives each unset public object field of a component (a GameObject, Transform, label, sprite, tween, button
    /// keys or engine component; not [HideInInspector] ones) a child named after the field, as the scene's hierarchy
    /// holds them; tweens start stopped. Fields already set are kept, so a layout sets the ones that need a place or
    /// a state of their own first.
    /// </summary>
    public static void Fill(Component owner)
    {
        foreach (FieldInfo field in owner.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
        {
            if ((field.GetValue(owner) as Object) != null || field.IsDefined(typeof(HideInInspector), false)) continue;
            Type type = field.FieldType == typeof(UITweener) ? typeof(TweenAlpha) : field.FieldType == typeof(UIWidget) ? typeof(UISprite) : field.FieldType;
            if (type == typeof(GameObject))
            {
                field.SetValue(owner, Child(owner.transform, field.Name));
            }
            else if (type == typeof(Transform))
            {
                field.SetValue(owner, Child(owner.transform, field.Name).transform);
            }
            else if (!type.IsAbstract && typeof(Component).IsAssignableFrom(type) && (type.Namespace == "UnityEngine"
                || typeof(UIWidget).IsAssignableFrom(type) || typeof(UITweener).IsAssignableFrom(type) || type == typeof(UIButtonKeys)))
            {
                Component component = Add(owner.transform, field.Name, type);
                if (component is UITweener) ((UITweener)component).enabled = false;
                field.SetValue(owner, component);
            }
        }
    }
}
