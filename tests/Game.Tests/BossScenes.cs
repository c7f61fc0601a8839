using System;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The boss scenes' objects, as the scenes hold them: the rhythm HUD (OuendanManager, its score window and its
/// buttons), "GRUNT", a Titan fight and the older touch battle; and a player's way to them and through the rhythm
/// game. Each sequence has five buttons, one a beat, pressed with A, B, X, Y, A; the last one is held.
/// </summary>
public static class BossScenes
{
    static readonly TapButton.button_tap[] Keys = { TapButton.button_tap.A, TapButton.button_tap.B, TapButton.button_tap.X, TapButton.button_tap.Y, TapButton.button_tap.A };
    static readonly int[] Beats = { 0, 1, 2, 3, 4 };
    static readonly KeyCode[] Arrows = { KeyCode.DownArrow, KeyCode.RightArrow, KeyCode.LeftArrow, KeyCode.UpArrow };

    static GameObject Node(string name, Transform parent, bool active = true)
    {
        GameObject go = new GameObject(name);
        go.transform.parent = parent;
        go.transform.localPosition = Vector3.zero;
        go.SetActive(active);
        return go;
    }

    static T Node<T>(string name, Transform parent, bool active = true) where T : Component
    {
        return Node(name, parent, active).AddComponent<T>();
    }

    // Tweens wait in the scene until the game plays them.
    static T Tween<T>(string name, Transform parent, bool active = true) where T : UITweener
    {
        T tween = Node<T>(name, parent, active);
        tween.enabled = false;
        tween.duration = 0.3f;
        return tween;
    }

    static GameObject Camera(string name, Transform parent, bool active = true)
    {
        GameObject cam = Node(name, parent, active);
        cam.AddComponent<Camera>();
        cam.AddComponent<DepthOfFieldScatter>().focalLength = 10f;
        return cam;
    }

    /// <summary>
    /// The rhythm HUD. Perseo's sequences start on ticks perseo[0..2] and the Titan's on titan[0..2].
    /// </summary>
    public static OuendanManager Rhythm(bool titan, int[] perseo, int[] titanTicks)
    {
        GameObject root = Node("OuendanManager", null);
        root.AddComponent<AudioSource>();
        OuendanManager m = root.AddComponent<OuendanManager>();
        Transform hud = root.transform;
        m.MasterAudioClip = EngineHost.AudioClip("boss_song", 600f);
        m.IntroClip = EngineHost.AudioClip("boss_intro", 600f);
        m.WinClip = EngineHost.AudioClip("hit", 0.2f);
        m.FailClip = EngineHost.AudioClip("fail", 0.2f);
        m.RoundFinishedClip = EngineHost.AudioClip("round", 1f);
        m.atlasMaterial = (Material)Resources.Load("OuendanAtlas", typeof(Material));
        m.TitanAvgScore = 75;
        m.label = Node<UILabel>("Tick", hud);
        m.scorelabel = Node<UILabel>("Scores", hud);
        m.MedalsPanel = Node("Medals", hud);
        m.Medals = new UISprite[3];
        m.MedalEffects = new GameObject[3];
        for (int i = 0; i < 3; i++)
        {
            m.Medals[i] = Node<UISprite>("Medal" + i, m.MedalsPanel.transform);
            m.MedalEffects[i] = Node("MedalFx" + i, m.MedalsPanel.transform);
        }
        m.Pausebutton = Node<UIButton>("PauseButton", hud);
        m.CircleButtons = Tween<TweenScale>("CircleButtons", hud);
        m.WinParticles = Node("WinParticles", hud, false).transform;
        m.ResultLabel = Node<UILabel>("Result", Node("ResultPopUp", hud, false).transform);
        m.ButtonAPos = Node("PosA", hud).transform;
        m.ButtonBPos = Node("PosB", hud).transform;
        m.ButtonXPos = Node("PosX", hud).transform;
        m.ButtonYPos = Node("PosY", hud).transform;
        m.ButtonSlidePos = Node("PosSlide", hud).transform;

        OuendanScoreWindow score = Node<OuendanScoreWindow>("ScoreHud", hud);
        score.isTitan = titan;
        score.ouendanManager = m;
        score.CurrentPlayer = Node<UILabel>("Player", score.transform);
        score.Arrow = Node("Arrow", score.transform).transform;
        score.ScoreLabel = Node<UILabel>("Value", Tween<TweenScale>("ValuePop", score.transform).transform);
        score.GlowFx = new[] { Node("Glow0", score.transform), Node("Glow1", score.transform), Node("Glow2", score.transform) };
        m.ScoreWindow = Tween<TweenPosition>("ScoreWindow", score.transform);

        Transform buttons = Node("OuendanButtons", hud).transform;
        m.start_tick_P1 = perseo[0];
        m.start_tick_P2 = perseo[1];
        m.start_tick_P3 = perseo[2];
        m.ouendanButtonsP1 = Sequence(m, buttons, "P1");
        m.ouendanButtonsP2 = Sequence(m, buttons, "P2");
        m.ouendanButtonsP3 = Sequence(m, buttons, "P3");
        m.TimeScaleP1 = m.TimeScaleP2 = m.TimeScaleP3 = Beats;
        if (titan)
        {
            m.ReadyIntro = Node("Ready", hud, false);
            m.start_tick_T1 = titanTicks[0];
            m.start_tick_T2 = titanTicks[1];
            m.start_tick_T3 = titanTicks[2];
            m.ouendanButtonsT1 = Sequence(m, buttons, "T1");
            m.ouendanButtonsT2 = Sequence(m, buttons, "T2");
            m.ouendanButtonsT3 = Sequence(m, buttons, "T3");
            m.TimeScaleT1 = m.TimeScaleT2 = m.TimeScaleT3 = Beats;
            m.endLevelTitan = RoundResult(m, hud);
        }
        return m;
    }

    // The first four score on the press (Fast); the last one scores once held for its beats. The first has no arrows.
    static TapButton[] Sequence(OuendanManager m, Transform parent, string name)
    {
        TapButton[] sequence = new TapButton[Keys.Length];
        for (int i = 0; i < Keys.Length; i++)
        {
            TapButton b = Node<TapButton>(name + "_" + i, parent, false);
            b.gameObject.AddComponent<Animator>();
            b.manager = m;
            b.boton = Keys[i];
            b.Fast = i < Keys.Length - 1;
            b.sphereSprite = Node<UISprite>("Sphere", b.transform);
            b.buttonSprite = Node<UISprite>("Button", b.transform);
            b.borderSprite = Node<UISprite>("Border", b.transform);
            b.Arrows = i == 0 ? new GameObject[0] : new[] { Node("Arrow", b.transform) };
            Node<OnHoverChild>("Touch", b.transform).father = b;
            sequence[i] = b;
        }
        return sequence;
    }

    static EndLevelTitan RoundResult(OuendanManager m, Transform hud)
    {
        EndLevelTitan e = Node<EndLevelTitan>("RoundResult", hud, false);
        Transform t = e.transform;
        e.ouendanManager = m;
        e.tweens = new UITweener[] { Tween<TweenAlpha>("Fade", t) };
        e.RoundLabel = Node<UILabel>("Round", t);
        e.PerseoScore = Node<UILabel>("PerseoScore", t);
        e.TitanScore = Node<UILabel>("TitanScore", t);
        e.TitanMode = Node<UILabel>("TitanMode", t);
        e.ScoreWindows = Node("ScoreWindows", t, false);
        e.ScoreWindows.AddComponent<Animator>();
        e.ScoreHeader = Tween<TweenScale>("Header", t);
        e.FunkScoreGO = Tween<TweenTransform>("FunkScore", t, false);
        e.TitanScoreGO = Tween<TweenTransform>("TitanScoreFly", t, false);
        e.Sparkles = Node("Sparkles", t, false);
        e.FunkExplotion = Node("FunkExplosion", t, false);
        e.TitanExplotion = Node("TitanExplosion", t, false);
        e.ButtonCircle = Node("ButtonCircle", t);
        e.MedalBackGrounds = new UISprite[3];
        e.MedalStates = new UISprite[3];
        e.MedalTargets = new Transform[3];
        for (int i = 0; i < 3; i++)
        {
            e.MedalBackGrounds[i] = Node<UISprite>("RoundBack" + i, t, false);
            e.MedalStates[i] = Node<UISprite>("RoundState" + i, t, false);
            e.MedalTargets[i] = Node("RoundTarget" + i, t).transform;
        }
        return e;
    }

    /// <summary>
    /// "GRUNT": the grunt's sequence Animator with GruntController, its combat and intro rigs, and the rhythm HUD.
    /// </summary>
    public static GruntController Grunt()
    {
        OuendanManager m = Rhythm(false, new[] { 2, 2, 2 }, null);
        GameObject root = Node("GruntSequence", null);
        root.AddComponent<Animator>();
        GruntController g = root.AddComponent<GruntController>();
        g.ouendanManager = m;
        g.GameplaySecuence = new[] { Node("Secuence1", root.transform), Node("Secuence2", root.transform), Node("Secuence3", root.transform) };
        g.GruntCombat = Node<Animator>("Grunt", Node("GruntRig", Node("Combat", root.transform, false).transform).transform);
        g.PerseoCombat = Node<Animator>("PerseoCombat", root.transform);
        g.PerseoIntro = Node<Animator>("PerseoIntro", root.transform);
        g.GruntIntro = Node("GruntIntro", root.transform).transform;
        g.ParticleList = new[] { Node("Sparks", root.transform, false) };
        g.AudioFxList = new[] { Node<AudioSource>("Punch", root.transform) };
        return g;
    }

    /// <summary>
    /// The older grunt duel: the main camera, the duel's one camera, and the grunt's model with its clips, the fight
    /// one scrubbed by the points alone.
    /// </summary>
    public static GruntEnemy GruntDuel()
    {
        GameObject main = Camera("Main", null);
        main.tag = "MainCamera";
        GameObject root = Node("GruntDuel", null);
        GruntEnemy duel = root.AddComponent<GruntEnemy>();
        duel.FunkoIconTexture = new Texture2D(64, 64);
        duel.fadeText = new Texture2D(1, 1);
        duel.cameras = new[] { Camera("DuelCamera", root.transform).GetComponent<Camera>() };
        duel.Model = Node<Animation>("Model", root.transform).transform;
        duel.Model.animation["Fight_copy"].speed = 0f;
        duel.Model.gameObject.AddComponent<GruntSequenceHandler>().ObjectsToEnable = new GameObject[0];
        return duel;
    }

    /// <summary>
    /// A Titan scene: the walker on the intro path with the StopPerseo trigger ahead, the Titan and Perseo with
    /// their dialogs, the cameras, and the rhythm HUD. The Titan plays its sequences from ticks 2, 60 and 118,
    /// Perseo answers from ticks 22, 80 and 138.
    /// </summary>
    public static TitanManager Titan(DialogManager.Actors titan)
    {
        OuendanManager m = Rhythm(true, new[] { 22, 80, 138 }, new[] { 2, 60, 118 });
        GameObject root = Node("TitanFight", null);
        Transform t = root.transform;
        TitanManager manager = root.AddComponent<TitanManager>();
        manager.ouendanManager = m;
        manager.cController = Walker();
        Node<BoxCollider>("Path", t).size = new Vector3(40f, 1f, 4f);
        TitanTrigger stop = Node<TitanTrigger>("StopPerseo", t);
        stop.transform.position = new Vector3(12f, 1f, 0f);
        stop.gameObject.AddComponent<BoxCollider>().isTrigger = true;
        stop.introManager = manager;
        stop.TriggerType = TitanTrigger.TitanTriggerTypes.StopPerseo;

        manager.PerseoController = Node<Animator>("Perseo", t);
        manager.TitanController = Node<Animator>("Titan", t);
        manager.PerseoDialog = Speaker(manager.PerseoController, DialogManager.Actors.Perseo, 32);
        Speaker(manager.TitanController, titan, 31);
        manager.CameraIntro = Node("CameraIntro", t);
        manager.CameraFight = Camera("CameraFight", t, false);
        manager.TitanIntroCameras = Node("TitanIntroCameras", t, false);
        manager.PerseoDialogCamera = Node("PerseoDialogCamera", t, false);
        manager.TitanFightCamera = Camera("TitanFightCamera", t);
        manager.PerseoFightCamera = Camera("PerseoFightCamera", t);
        manager.EndGameCameraWin = Camera("EndGameCameraWin", t).transform;
        manager.EndGameCameraLoose = Camera("EndGameCameraLoose", t).transform;
        GameObject gameplay = Camera("GameplayCamera", t, false);
        gameplay.AddComponent<Vignetting>().intensity = 1f;
        gameplay.AddComponent<AudioSource>();
        manager.GameplayCamera = gameplay.transform;
        manager.LooseBackGround = Node("LooseBackGround", t, false);
        manager.TitanExplosion = Node("TitanExplosion", t, false);
        manager.GodRays = Node("GodRays", t);
        manager.EndLevelMusicSource = Node<AudioSource>("EndLevelMusic", t);
        manager.WinGame = EngineHost.AudioClip("win_game", 5f);
        manager.LooseGame = EngineHost.AudioClip("loose_game", 5f);
        return manager;
    }

    static TitanDialog Speaker(Animator body, DialogManager.Actors actor, int line)
    {
        TitanDialog dialog = Node<TitanDialog>(actor + "Dialog", body.transform);
        dialog.Actor = actor;
        dialog.NPCanimController = body;
        dialog.DialogLineID = line;
        return dialog;
    }

    // The hero walking in from the left.
    static CharController Walker()
    {
        GameObject hero = Node("Perseo_Walker", null);
        hero.transform.position = new Vector3(0f, 1f, 0f);
        hero.AddComponent<BoxCollider>();
        hero.AddComponent<Rigidbody>().useGravity = false;
        hero.AddComponent<FxEmitter>();
        CharController c = hero.AddComponent<CharController>();
        c.AttackBox = Node("AttackBox", hero.transform);
        hero.AddComponent<PlatformerPhysics>();
        AnimationController a = hero.AddComponent<AnimationController>();
        a.animatedPlayerModel = Node<Animator>("Model", hero.transform).transform;
        Node("Bip01", a.animatedPlayerModel);
        a.GetHitEffect = Node("GetHitEffect", hero.transform, false);
        a.GroundedParticles = Node("GroundedParticles", hero.transform, false);
        c.aController = a;
        return c;
    }

    /// <summary>
    /// The older touch battle: Perseo, the Titan and their funkometer plates far off the board, the cameras, and the
    /// board "Tablero" with pieces 1 to 8 in a row before the camera, played as one sequence over all of them.
    /// </summary>
    public static TitanGameplayManager TouchBattle()
    {
        Node<LevelManager>("LevelManager", null);
        GameObject root = Node("TouchBattle", null);
        Transform t = root.transform;
        root.AddComponent<FxEmitter>();
        TitanGameplayManager g = root.AddComponent<TitanGameplayManager>();
        g.Style = new GUISkin();
        g.FunkoMeterTexture = new Texture2D(400, 130);
        g.FunkoIconTexture = new Texture2D(64, 64);
        g.Perseo = Solid("Perseo", t, new Vector3(-30f, 50f, 0f));
        Node<Animator>("PerseoModel", g.Perseo);
        g.Titan = Solid("Titan", t, new Vector3(30f, 50f, 0f));
        g.Titan.gameObject.AddComponent<Animator>();
        g.Barra_Maquina_Perseo = Solid("PerseoPlate", t, new Vector3(-30f, 60f, 0f));
        g.Barra_Maquina_Titan = Solid("TitanPlate", t, new Vector3(30f, 60f, 0f));
        GameObject main = Camera("Camara", t);
        main.tag = "MainCamera";
        g.Camara = main.transform;
        g.Camara_titan = Camera("Camara_titan", t).transform;
        g.Camara_perseo = Camera("Camara_perseo", t).transform;
        g.Camara_perseo_select = Camera("Camara_perseo_select", t).transform;
        g.Camara_titan.position = g.Camara_perseo.position = g.Camara_perseo_select.position = new Vector3(0f, 0f, -10f);
        g.DanceParticles = Node("DanceParticles", t, false);
        g.TouchParticles = Node("TouchParticles", t, false);
        g.BaseRayo1 = Node("BaseRayo1", t).transform;
        g.BaseRayo2 = Node("BaseRayo2", t).transform;
        g.Tablero = Node("Tablero", t).transform;
        int[] pieces = new int[8];
        for (int i = 0; i < pieces.Length; i++)
        {
            pieces[i] = i + 1;
            Piece(g.Tablero, pieces[i].ToString(), new Vector3(2f * i - 7f, 0f, 0f), false);
        }
        g.help = Piece(t, "Help", new Vector3(0f, -3f, 0f), true).transform;
        g.Lista_tramos = new[] { new Tramo { lista_piezas = pieces } };
        return g;
    }

    static Transform Solid(string name, Transform parent, Vector3 position)
    {
        Transform solid = Node<BoxCollider>(name, parent).transform;
        solid.position = position;
        return solid;
    }

    // A piece: its rings with their ticks, and the collider a touch hits.
    static TitanTouch Piece(Transform parent, string name, Vector3 position, bool helper)
    {
        TitanTouch piece = Node<TitanTouch>(name, parent);
        piece.transform.position = position;
        piece.gameObject.AddComponent<FxEmitter>();
        piece.Helper = helper;
        piece.InternalSphere = Node<MeshRenderer>("Internal", piece.transform).gameObject;
        piece.ExternalSphere = Node<MeshRenderer>("External", piece.transform).gameObject;
        Node<MeshRenderer>("Tick", piece.InternalSphere.transform);
        Node<MeshRenderer>("Tick", piece.ExternalSphere.transform);
        Node<BoxCollider>("Hit", piece.transform);
        return piece;
    }

    // ---- a player's way through the menu and the fights ----

    // Runs frames until the condition holds, at most the given game seconds.
    public static void RunUntil(Func<bool> condition, float seconds = 30f)
    {
        for (int i = 0; i < seconds * 60f && !condition(); i++)
        {
            EngineHost.Frame();
        }
        Assert.True(condition(), "waited " + seconds + " s");
    }

    /// <summary>
    /// The way to a boss level: every level before it done, and every reign before it, with each reign's first line
    /// seen; the reign's map opened from the start on that level, and A. The host builds the level's scene.
    /// </summary>
    public static MainMenuManager PlayLevel(int reign, int level, string scene, Action build)
    {
        GameWorld.Fresh();
        TestScenes.FreshProgress(0, 9, 18);
        for (int r = 1; r <= reign; r++)
        {
            TestScenes.Complete(r, Enumerable.Range(1, r < reign ? 15 : level - 1).ToArray());
        }
        GameManager.Instance.LastPlayedLevel[reign - 1] = level;
        EngineHost.RegisterScene(scene, build);
        MainMenuManager menu = TestScenes.ToMap(reign);
        EngineHost.TapButton("A");
        RunUntil(() => Application.loadedLevelName == scene && !menu.LoadingLevelPanel.gameObject.activeSelf);
        Assert.Empty(EngineHost.Errors);
        return menu;
    }

    /// <summary>
    /// Waits for the button to show on its beat, then presses it: its pad button, its arrow key, or a touch on it.
    /// A button that is not Fast is held until it scores and goes; NGUI sends no release to a hidden button.
    /// </summary>
    public static void Hit(TapButton button, int way = 0)
    {
        RunUntil(() => button.gameObject.activeSelf);
        KeyCode key = Arrows[(int)button.boton - 1];
        if (way == 1)
        {
            EngineHost.PressKey(key);
        }
        else if (way == 2)
        {
            button.transform.Find("Touch").SendMessage("OnPress", true);
        }
        else
        {
            EngineHost.PressButton(button.boton.ToString());
        }
        EngineHost.Frame();
        if (!button.Fast)
        {
            RunUntil(() => !button.gameObject.activeSelf);
        }
        if (way == 1)
        {
            EngineHost.ReleaseKey(key);
        }
        else if (way == 0)
        {
            EngineHost.ReleaseButton(button.boton.ToString());
        }
        EngineHost.Frame();
    }

    public static void Play(TapButton[] sequence)
    {
        foreach (TapButton button in sequence)
        {
            Hit(button);
        }
    }
}
