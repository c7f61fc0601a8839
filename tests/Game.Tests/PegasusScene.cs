using UnityEngine;

/// <summary>
/// "NEW PEGASUS SCENE" as the level design holds it: the Pegasus level's LevelManager; the Pegasus (tag "Player")
/// with its rigidbody, box, sounds, launcher, "Pegaso" model and rockets; the camera with pegasus_camera_limit; the
/// "Emiters"; and the TramoManager with two segment prefabs. Segment A: floor, marker "1" (its emitter fires above
/// the flight line) and a vinyl at x 9, y 1. Segment B: floor, marker "2" (its emitter fires at the flight line)
/// and a column built of a front and a back half, both of which a crash touches.
/// </summary>
public static class PegasusScene
{
    public const string Name = "NEW PEGASUS SCENE";

    public static void Register()
    {
        EngineHost.RegisterScene(Name, Build);
        EngineHost.RegisterResource("Pegasus/Explosion", () => new GameObject("Explosion"));
        EngineHost.RegisterResource("Pegasus/Projectile", MakeProjectile);
        EngineHost.RegisterResource("Pegasus/TramoA", () => MakeTramo("TramoA", "1", 6f, new Vector3(9f, 1f, 0f)));
        EngineHost.RegisterResource("Pegasus/TramoB", () => MakeTramo("TramoB", "2", -4f, null));
    }

    static GameObject Prefab(string path)
    {
        return (GameObject)Resources.Load(path);
    }

    static GameObject Child(GameObject parent, string name, Vector3 position)
    {
        GameObject child = new GameObject(name);
        child.transform.parent = parent.transform;
        child.transform.localPosition = position;
        return child;
    }

    static BoxCollider Box(GameObject go, Vector3 size, bool trigger)
    {
        BoxCollider box = go.AddComponent<BoxCollider>();
        box.size = size;
        box.isTrigger = trigger;
        return box;
    }

    static FxEmitter Sounds(GameObject go, params string[] loopsThenOnce)
    {
        FxEmitter emitter = go.AddComponent<FxEmitter>();
        emitter.sounds = new FXSoundList { SoundList = new System.Collections.Generic.List<FxSound>() };
        foreach (string name in loopsThenOnce)
        {
            bool loop = name.StartsWith("~");
            string clip = loop ? name.Substring(1) : name;
            emitter.sounds.SoundList.Add(new FxSound { Name = clip, Clip = EngineHost.AudioClip(clip, 1f), Loop = loop });
        }
        return emitter;
    }

    static GameObject MakeProjectile()
    {
        GameObject shot = new GameObject("Projectile");
        Box(shot, Vector3.one * 0.5f, true);
        Sounds(shot, "~Fly");
        shot.AddComponent<ProjectilePegasus>().ExplosionEffect = Prefab("Pegasus/Explosion").transform;
        return shot;
    }

    // A segment 20 wide: its size marker, a floor at y -5, a launcher marker, and a vinyl or a column.
    static GameObject MakeTramo(string name, string marker, float markerX, Vector3? vinylAt)
    {
        GameObject tramo = new GameObject(name);
        TramoPegaso script = tramo.AddComponent<TramoPegaso>();
        script.tamanyo_tramo = Child(tramo, "Tamanyo", Vector3.zero).transform;
        script.tamanyo_tramo.localScale = new Vector3(20f, 1f, 1f);
        Box(Child(tramo, "Floor", new Vector3(0f, -5f, 0f)), new Vector3(20f, 1f, 10f), false);
        GameObject launch = Child(tramo, marker, new Vector3(markerX, 0f, 0f));
        launch.tag = "PegasusProyectileLauncher";
        Box(launch, new Vector3(0.5f, 20f, 10f), true);
        if (vinylAt == null)
        {
            GameObject column = Child(tramo, "Column", new Vector3(5f, 0f, 0f));
            Box(Child(column, "Front", new Vector3(0f, 0f, -2.5f)), new Vector3(1f, 40f, 5f), false);
            Box(Child(column, "Back", new Vector3(0f, 0f, 2.5f)), new Vector3(1f, 40f, 5f), false);
            return tramo;
        }
        GameObject holder = Child(tramo, "Vinyl", vinylAt.Value);
        holder.AddComponent<LogicCulling>();
        GameObject disc = Child(holder, "Disc", Vector3.zero);
        Box(disc, Vector3.one, true);
        Sounds(disc, "Collected");
        Vinyl vinyl = disc.AddComponent<Vinyl>();
        vinyl.particleSystem = Child(disc, "Particles", Vector3.zero).transform;
        vinyl.particleSystem.gameObject.AddComponent<ParticleSystem>();
        vinyl.particleCatched = Child(disc, "Catched", Vector3.zero).transform;
        return tramo;
    }

    static void Build()
    {
        new GameObject("LevelManager").AddComponent<LevelManager>().CurrentLevelType = GameManager.LevelType.Pegasus;

        GameObject pegasus = new GameObject("Pegasus");
        pegasus.tag = "Player";
        pegasus.AddComponent<Rigidbody>().useGravity = false;
        Box(pegasus, Vector3.one, false);
        Sounds(pegasus, "~Boost", "Explode");
        Child(pegasus, "Pegaso", Vector3.zero).AddComponent<Animator>();
        PegasusController controller = pegasus.AddComponent<PegasusController>();
        controller.rockets = Child(pegasus, "Rockets", new Vector3(-0.5f, 0f, 0f)).transform;
        controller.IntroTime = 2f;
        controller.MegaExplosion = Prefab("Pegasus/Explosion").transform;
        controller.MinPitch = 1f;
        controller.MaxPitch = 1.5f;
        controller.PitchSpeed = 1f;
        ProjectileLauncherPegasus launcher = pegasus.AddComponent<ProjectileLauncherPegasus>();
        launcher.ProjectileBase = Prefab("Pegasus/Projectile");
        launcher.ProjectileVelocity = -12f;

        // pegasus_camera_limit keeps the emitters' x at its start's distance from the camera: 12 ahead of it.
        GameObject emiters = new GameObject("Emiters");
        emiters.transform.position = new Vector3(12f, 0f, 0f);
        float[] heights = { 30f, 0f, 3f, -3f };
        for (int i = 0; i < 4; i++)
        {
            Child(emiters, "Emmiter" + i, new Vector3(0f, heights[i], 0f));
        }

        GameObject camera = new GameObject("Main Camera");
        camera.tag = "MainCamera";
        camera.AddComponent<Camera>();
        pegasus_camera_limit limit = camera.AddComponent<pegasus_camera_limit>();
        limit.pegasus_transform = pegasus.transform;
        limit.proyectiles_emiters = emiters.transform;

        TramoManager tramos = new GameObject("TramoManager").AddComponent<TramoManager>();
        tramos.Pegasus = pegasus.transform;
        tramos.tramos_Tipo_A = new[] { Prefab("Pegasus/TramoA") };
        tramos.tramos_Tipo_B = new[] { Prefab("Pegasus/TramoB") };
        tramos.tramos_Tipo_C = new[] { Prefab("Pegasus/TramoA"), Prefab("Pegasus/TramoB") };
        tramos.number_A_tramos_before_change = 1;
        tramos.number_B_tramos_before_change = 1;
    }
}
