using System;
using UnityEngine;

/// <summary>
/// The scenes the game loads by name and that are not written (a world map "mundo-N", a level), built as the scene
/// would hold the objects the code finds; and the menu steps that reach them from the start.
/// </summary>
public static class TestScenes
{
    public const int Levels = 15;

    /// <summary>
    /// "mundo-N": MenuManager3D with selectLevelManager, the map camera on its camera path, the store's view of
    /// Perseo with his helmets and weapons, Zeus's camera tween, level buttons
    /// "pulsador1".."pulsador15" and, left of level 1, the NPC buttons "pulsadorZeus", "pulsadorAretha" and
    /// "pulsadorHercules" (Hercules first in reign 3), all linked left to right; each NPC has its DialogManager,
    /// holding that reign's lines dealt out in turn from the first NPC, and is clicked to talk.
    /// </summary>
    public static void RegisterWorldMap(int reign)
    {
        EngineHost.RegisterScene("mundo-" + reign, () => BuildWorldMap(reign));
    }

    static void BuildWorldMap(int reign)
    {
        GameObject pathObject = new GameObject("PathObject");
        CameraPathBezierAnimator path = new GameObject("Camera Path").AddComponent<CameraPathBezierAnimator>();
        path.gameObject.AddComponent<CameraPathBezier>();
        path.animationTarget = pathObject.transform;

        // The map camera is set up before the level manager, which aims it when it starts.
        GameObject cameraMap = new GameObject("CameraMap");
        cameraMap.AddComponent<Camera>();
        cameraMap.AddComponent<UICamera>();
        CameraSelectLevel cameraSelect = cameraMap.AddComponent<CameraSelectLevel>();

        MenuManager3D map = new GameObject("MenuManager3D").AddComponent<MenuManager3D>();
        map.CameraMap = cameraMap;
        map.CameraPerseo = new GameObject("CameraPerseo");
        map.CameraZeus = new GameObject("CameraZeus").AddComponent<TweenTransform>();
        map.CameraZeus.enabled = false;
        map.CameraZeus.gameObject.SetActive(false);
        map.PerseoInventories = new[] { Inventory() };
        selectLevelManager select = map.gameObject.AddComponent<selectLevelManager>();
        select.cam = cameraMap.camera;
        select.CameraController = cameraSelect;
        select.world = reign;
        select.ArethaLevel = 2;
        select.HerculesLevel = 4;
        select.lista_botones = new pulsador_mundo[Levels];
        for (int i = 0; i < Levels; i++)
        {
            select.lista_botones[i] = Pulsador("pulsador" + (i + 1), i * 10f, path.transform);
            if (i > 0)
            {
                select.lista_botones[i].prevPulsador = select.lista_botones[i - 1];
                select.lista_botones[i - 1].nextPulsador = select.lista_botones[i];
            }
        }

        // The reign's lines, dealt out in turn starting with the first NPC.
        int first = reign == 1 ? 0 : reign == 2 ? 9 : 18;
        int count = (reign == 3 ? DialogManager.TotalDialogLines : first + 9) - first;
        DialogManager.Actors[] actors = reign == 3
            ? new[] { DialogManager.Actors.Hercules, DialogManager.Actors.Aretha, DialogManager.Actors.Zeus }
            : new[] { DialogManager.Actors.Zeus, DialogManager.Actors.Aretha, DialogManager.Actors.Hercules };
        pulsador_mundo next = select.lista_botones[0];
        for (int index = 0; index < actors.Length; index++)
        {
            DialogManager.Actors actor = actors[index];
            pulsador_mundo button = Pulsador("pulsador" + actor, -10f * (index + 1), path.transform);
            DialogManager npc = button.gameObject.AddComponent<DialogManager>();
            npc.manager3D = map;
            npc.Actor = actor;
            npc.DialogLineIDs = new int[(count - index + 2) / 3];
            for (int j = 0; j < npc.DialogLineIDs.Length; j++)
            {
                npc.DialogLineIDs[j] = first + index + 3 * j;
            }
            npc.NotificationIcon = new GameObject("NotificationIcon");
            npc.NotificationIcon.AddComponent<BoxCollider>();
            npc.NotificationIcon.transform.parent = button.transform;
            npc.DialogCamera = new GameObject("DialogCamera").AddComponent<Animator>();
            npc.DialogCamera.transform.parent = button.transform;
            npc.NPCanimController = button.gameObject.GetComponent<Animator>();
            button.gameObject.AddComponent<UIButton>().onClick.Add(new EventDelegate(npc, "Activate"));
            button.nextPulsador = next;
            next.prevPulsador = button;
            next = button;
            if (actor == DialogManager.Actors.Aretha) select.ArethaButton = button;
            else if (actor == DialogManager.Actors.Hercules) select.HerculesButton = button;
            else select.ZeusButton = button;
        }
        MenuScene.Fill(map);
        MenuScene.Fill(select);
    }

    // Perseo in the store with his animator and a model holder per helmet (but the standard one) and weapon, named
    // after the item, which loads its model from Resources by that name.
    static PlayerInventory Inventory()
    {
        PlayerInventory inventory = new GameObject("PerseoStore").AddComponent<PlayerInventory>();
        new GameObject("Perseo").AddComponent<Animator>().transform.parent = inventory.transform;
        inventory.Helmets = new GameObject[11];
        for (int i = 0; i < inventory.Helmets.Length; i++)
            inventory.Helmets[i] = Item(inventory, ((HelmetTypes)(i + 1)).ToString(), StoreCard.ItemType.Helmet);
        inventory.Weapons = new GameObject[17];
        for (int i = 0; i < inventory.Weapons.Length; i++)
            inventory.Weapons[i] = Item(inventory, ((WeaponTypes)i).ToString(), StoreCard.ItemType.Weapon);
        return inventory;
    }

    static GameObject Item(PlayerInventory inventory, string name, StoreCard.ItemType type)
    {
        PlayerItem item = new GameObject(name).AddComponent<PlayerItem>();
        item.ItemType = type;
        item.ObjectsToHide = new GameObject[0];
        item.transform.parent = inventory.transform;
        item.gameObject.SetActive(false);
        return item.gameObject;
    }

    // A level button: its look, its place for Perseo and its camera, and a collider to be tapped.
    static pulsador_mundo Pulsador(string name, float x, Transform path)
    {
        pulsador_mundo button = new GameObject(name).AddComponent<pulsador_mundo>();
        button.transform.position = new Vector3(x, 0f, 0f);
        button.gameObject.AddComponent<Animator>();
        button.gameObject.AddComponent<UIPlaySound>();
        button.gameObject.AddComponent<BoxCollider>();
        MenuScene.Fill(button);
        button.TargetCamera.transform.localPosition = new Vector3(0f, 0f, -20f);
        button.interior_pulsador = button.gameObject.AddComponent<MeshRenderer>();
        button.exterior_pulsador = button.interior_pulsador;
        Transform point = new GameObject("Point").AddComponent<CameraPathBezierControlPoint>().transform;
        point.parent = path;
        point.position = button.transform.position;
        return button;
    }

    /// <summary>
    /// A level scene: a LevelManager (left out with withLevelManager false) and the player, tagged "Player", with
    /// PlatformerPhysics, CharController, AnimationController (its model with Animator, Animation and "Bip01"),
    /// FxEmitter and PhraseManager, standing on the ground.
    /// </summary>
    public static void RegisterLevel(string name, bool withLevelManager = true)
    {
        EngineHost.RegisterScene(name, () =>
        {
            if (withLevelManager) new GameObject("LevelManager").AddComponent<LevelManager>();
            BoxCollider ground = new GameObject("Ground").AddComponent<BoxCollider>();
            ground.size = new Vector3(1000f, 1f, 10f);
            ground.transform.position = new Vector3(0f, -0.5f, 0f);

            GameObject player = new GameObject("Player");
            player.tag = "Player";
            player.transform.position = new Vector3(0f, 1f, 0f);
            player.AddComponent<Rigidbody>().useGravity = false;
            player.AddComponent<BoxCollider>().size = new Vector3(1f, 2f, 1f);
            player.AddComponent<PlatformerPhysics>();
            CharController hero = player.AddComponent<CharController>();
            AnimationController animation = player.AddComponent<AnimationController>();
            player.AddComponent<FxEmitter>();
            player.AddComponent<PhraseManager>();
            animation.animatedPlayerModel = new GameObject("Model").transform;
            animation.animatedPlayerModel.parent = player.transform;
            animation.animatedPlayerModel.gameObject.AddComponent<Animator>();
            animation.animatedPlayerModel.gameObject.AddComponent<Animation>();
            new GameObject("Bip01").transform.parent = animation.animatedPlayerModel;
            MenuScene.Fill(hero);
            MenuScene.Fill(animation);
        });
    }

    // ---- the menu steps, from the start ----

    /// <summary>
    /// Scene 0 as the start loads it, run until the fade has shown the splash.
    /// </summary>
    public static MainMenuManager Boot()
    {
        EngineHost.LoadScene(GameHost.MenuScene);
        EngineHost.RunSeconds(1f);
        return GameManager.Instance.MenuManager;
    }

    /// <summary>
    /// From the splash: a key skips the camera intro to the start button, A opens the reign window.
    /// </summary>
    public static void ToReignWindow()
    {
        EngineHost.TapKey(KeyCode.Space);
        EngineHost.Frame();
        EngineHost.TapButton("A");
        EngineHost.RunSeconds(0.5f);
    }

    /// <summary>
    /// From the start to the level map of the reign: its world button, the loading screen, "mundo-N" and the level
    /// panel, with the map's unlock animations played.
    /// </summary>
    public static MainMenuManager ToMap(int reign)
    {
        RegisterWorldMap(reign);
        MainMenuManager menu = Boot();
        ToReignWindow();
        GameObject.Find("World" + reign).SendMessage("OnClick");
        EngineHost.RunSeconds(5f);
        return menu;
    }

    /// <summary>
    /// A progress with nothing played: no level done or unlocked, no line seen, no vinyls, and reign 1 last played
    /// at level 1; the lines listed as seen.
    /// </summary>
    public static void FreshProgress(params int[] linesSeen)
    {
        GameManager game = GameManager.Instance;
        for (int reign = 0; reign < GameManager.TOTAL_REIGNS; reign++)
        {
            for (int level = 0; level < GameManager.LEVELS_PER_REIGN; level++) game.GameLevelProgression[reign, level] = new LevelScore();
            game.LastPlayedLevel[reign] = 1;
        }
        Array.Clear(game.DialogLinesProgression, 0, game.DialogLinesProgression.Length);
        foreach (int line in linesSeen) game.DialogLinesProgression[line] = true;
        game.VinylsCollected = 0;
    }

    // Levels completed, their unlock already shown.
    public static void Complete(int reign, params int[] levels)
    {
        foreach (int level in levels)
        {
            LevelScore score = GameManager.Instance.GetLevelScore(reign, level);
            score.Completed = true;
            score.UnlockShown = true;
        }
    }

    public static pulsador_mundo.pulsador_state State(int level)
    {
        return GameManager.Instance.MenuManager.selectLM.lista_botones[level - 1].actual_state;
    }
}
