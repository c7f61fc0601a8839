using System;
using System.Reflection;
using UnityEngine;

/// <summary>
/// An adventure level as its scene would hold it: the LevelManager, the hero with what his scripts look up, the
/// camera that follows him, and boxes for ground, walls and the objects of a test. Play() starts the run as the menu
/// does once the level is loaded. Dispose puts back the mission progress, armour and weapon a run changes, and fails
/// when the game threw.
/// </summary>
public class TestLevel : IDisposable
{
    public LevelManager Manager;
    public CharController Hero;
    public PlatformerPhysics Physics;
    public AnimationController Anim;
    public Animator Animator;
    public PerseoEventHandler Events;
    public CameraController Camera;
    public UIPhraseManager Phrases;
    public GameObject Fx;

    readonly MissionsProgresionData missions = MissionsManager.Instance.missionsData;
    readonly WeaponTypes weapon = GameManager.Instance.CurrentWeapon;
    readonly bool armored = GameManager.Instance.Armored;

    public TestLevel(Vector3 heroAt, params MissionCategories.MissionType[] counted) : this(heroAt, false, counted)
    {
    }

    /// <summary>
    /// The level with the hero's feet at heroAt, facing right, and ground under y = 0 from x = -20 to 200; with
    /// menu, the start's menu root is loaded first, as it stays through the levels, and loads the level as reign 1's
    /// level 1. Counted missions get targets no run reaches, so their counters show every count.
    /// </summary>
    public TestLevel(Vector3 heroAt, bool menu, params MissionCategories.MissionType[] counted)
    {
        GameWorld.Fresh();
        if (menu)
        {
            EngineHost.LoadScene(GameHost.MenuScene);
            EngineHost.Frame();
        }
        MissionsManager.Instance.missionsData = new MissionsProgresionData { missionPack = new MissionPack() };
        for (int i = 0; i < counted.Length; i++)
        {
            MissionsManager.Instance.missionsData.missionPack.Missions[i].mission_type = counted[i];
            MissionsManager.Instance.missionsData.missionPack.Missions[i].value = 100000;
        }
        Action build = () =>
        {
            Manager = new GameObject("LevelManager").AddComponent<LevelManager>();
            Fx = new GameObject("Fx");
            Fx.AddComponent<ParticleSystem>();
            Fx.SetActive(false);
            Box("Ground", new Vector3(90f, -1f, 0f), new Vector3(220f, 2f, 4f));
            BuildHero(heroAt);
            GameObject view = new GameObject("Main Camera");
            view.tag = "MainCamera";
            view.transform.position = heroAt + new Vector3(0f, 2f, -10f);
            view.AddComponent<Camera>();
            Camera = view.AddComponent<CameraController>();
            Camera.Target = Hero.transform;
            Phrases = new GameObject("Phrases").AddComponent<UIPhraseManager>();
            Phrases.PhraseTweens = new UITweener[3];
            for (int i = 0; i < 3; i++)
            {
                Phrases.PhraseTweens[i] = Child(Phrases.transform, "Phrase" + (i + 1), Vector3.zero).gameObject.AddComponent<TweenScale>();
                Phrases.PhraseTweens[i].enabled = false;
                Phrases.PhraseTweens[i].gameObject.SetActive(false);
            }
        };
        if (menu)
        {
            // The menu loads reign 1, level 1: the scene "R1L1", which a retry builds again.
            EngineHost.RegisterScene("R1L1", build);
            GameManager.Instance.LoadLevelAsync(1, 1);
            EngineHost.Frame();
        }
        else
        {
            EngineHost.Construct(build);
        }
    }

    void BuildHero(Vector3 at)
    {
        GameObject hero = new GameObject("Perseo");
        hero.tag = "Player";
        hero.transform.position = at;
        hero.AddComponent<Rigidbody>().useGravity = false;
        BoxCollider body = hero.AddComponent<BoxCollider>();
        body.center = new Vector3(0f, 1f, 0f);
        body.size = new Vector3(1f, 2f, 1f);
        hero.AddComponent<FxEmitter>();
        hero.AddComponent<PhraseManager>();
        Anim = hero.AddComponent<AnimationController>();
        Physics = hero.AddComponent<PlatformerPhysics>();
        Physics._airAttackCooldown = 0.5f;
        Hero = hero.AddComponent<CharController>();

        Transform model = Child(hero.transform, "Model", Vector3.zero);
        Child(model, "Bip01", Vector3.zero);
        Animator = model.gameObject.AddComponent<Animator>();
        model.gameObject.AddComponent<Animation>();
        Events = model.gameObject.AddComponent<PerseoEventHandler>();
        Events.animController = Anim;
        Anim.animatedPlayerModel = model;
        Anim.lHand = Child(model, "LHand", new Vector3(0f, 2f, 0f));
        Fill(Anim, Fx, model);
        Fill(Events, Fx, model);

        Hero.AttackBox = Box("AttackBox", at + new Vector3(0.75f, 1f, 0f), new Vector3(1.5f, 1.5f, 1f), "Attack", true);
        Hero.AttackBox.transform.parent = hero.transform;
        Hero.armor = Child(hero.transform, "Armor", Vector3.zero);
        Hero.armorBreakable = Child(hero.transform, "ArmorBroken", Vector3.zero);
        Hero.armorEffect = Child(hero.transform, "ArmorEffect", Vector3.zero);
    }

    /// <summary>
    /// A box collider at center with size, solid unless trigger.
    /// </summary>
    public static GameObject Box(string name, Vector3 center, Vector3 size, string tag = "Untagged", bool trigger = false)
    {
        GameObject go = new GameObject(name);
        go.tag = tag;
        go.transform.position = center;
        BoxCollider box = go.AddComponent<BoxCollider>();
        box.size = size;
        box.isTrigger = trigger;
        return go;
    }

    public static Transform Child(Transform parent, string name, Vector3 local)
    {
        Transform child = new GameObject(name).transform;
        child.parent = parent;
        child.localPosition = local;
        return child;
    }

    /// <summary>
    /// Every public GameObject or Transform field still empty gets the effect or the spot, as a scene's prefab
    /// links and placement points would; an FxEmitter is added where the scripts play sounds.
    /// </summary>
    public static void Fill(Component script, GameObject fx, Transform spot)
    {
        foreach (FieldInfo field in script.GetType().GetFields())
        {
            if (field.GetValue(script) != null) continue;
            if (field.FieldType == typeof(GameObject)) field.SetValue(script, fx);
            else if (field.FieldType == typeof(Transform)) field.SetValue(script, spot);
        }
        if (script.GetComponent<FxEmitter>() == null) script.gameObject.AddComponent<FxEmitter>();
    }

    /// <summary>
    /// The level starts as the menu starts it after the load (FinishedLoadingLevel, or PrepareStartLevel without the
    /// menu), then hands the hero control.
    /// </summary>
    public TestLevel Play()
    {
        EngineHost.Frame();
        if (GameManager.Instance.MenuManager)
        {
            GameManager.Instance.MenuManager.FinishedLoadingLevel();
        }
        else
        {
            Manager.PrepareStartLevel();
        }
        Hero.GiveControl();
        return this;
    }

    /// <summary>
    /// Runs until the hero reaches x, then jumps as the Jump button does.
    /// </summary>
    public void JumpAt(float x)
    {
        Xunit.Assert.True(RunUntil(() => HeroAt.x >= x, 3f));
        Hero.DoJump = true;
    }

    /// <summary>
    /// The Attack button, then the attack as the controller and the clip play it: the Attack state, hurting and
    /// lunging forward.
    /// </summary>
    public void Attack()
    {
        Hero.DoAttack = true;
        EngineHost.Frame();
        Animator.CrossFade("Attack", 0.1f);
        Animator.SetFloat("IsHitting", 1f);
        Animator.SetFloat("AttackVelocity", 1f);
    }

    /// <summary>
    /// A ledge under the hero's start at (0, 2) and a "Slideable" slope down from it to the ground at x = 5.5.
    /// </summary>
    public static void SlideableSlope()
    {
        EngineHost.Construct(() =>
        {
            Box("Ledge", new Vector3(0f, 1.5f, 0f), new Vector3(4f, 1f, 4f));
            Box("Ramp", new Vector3(5.46f, -0.1f, 0f), new Vector3(8f, 0.2f, 4f), "Slideable").transform.rotation = Quaternion.Euler(0f, 0f, -30f);
        });
    }

    public Vector3 HeroAt
    {
        get { return Hero.transform.position; }
    }

    public MissionsProgresionData Counters
    {
        get { return MissionsManager.Instance.missionsData; }
    }

    /// <summary>
    /// Runs frames until the condition holds, at most the given seconds; tells whether it came.
    /// </summary>
    public static bool RunUntil(Func<bool> condition, float seconds)
    {
        for (int frames = Mathf.CeilToInt(seconds * 60f); frames > 0; frames--)
        {
            if (condition()) return true;
            EngineHost.Frame();
        }
        return condition();
    }

    public void Dispose()
    {
        MissionsManager.Instance.missionsData = missions;
        GameManager.Instance.CurrentWeapon = weapon;
        GameManager.Instance.Armored = armored;
        Xunit.Assert.Empty(EngineHost.Errors);
    }
}
