/*
 * The hero walks toward positive x, so each mechanism is placed a few units ahead of the start and
 * the tests advance the engine with TestLevel.RunUntil or EngineHost.RunSeconds until the hero
 * reaches it. Results are read from the hero's position and parent, from animations playing on the
 * targets, and from the mission counters in level.Counters. The helpers at the end build the
 * objects inside EngineHost.Construct and keep the child names "Culling", "Logic" and "Piece" that
 * levers, switches and elevators look up. Targets that the hero should not touch sit between x =
 * 30 and x = 40.
 */
using UnityEngine;
using Xunit;
using static MissionCategories.MissionType;

// Doors, magic doors, levers, floor switches, bridges and elevators, each from the start of a level built with
// the game's classes.
[Collection("Game")]
public class MechanismTests
{
    [Fact]
    public void DoorBreaksWhenTheHeroHitsIt()
    {
        // The two mission types match the two break counters asserted after the door breaks.
        using (TestLevel level = new TestLevel(Vector3.zero, Break_X_objects, Break_X_objects_over_a_level).Play())
        {
            GameObject door = Door(WeaponTypes.Standard, false);
            BoxCollider extra = TestLevel.Box("Extra", new Vector3(6f, 1.5f, 0f), new Vector3(0.5f, 3f, 2f)).GetComponent<BoxCollider>();
            extra.transform.parent = door.transform;
            // The extra collider, parented under the door and registered as its collider_box, is
            // what the restart below must enable again.
            door.GetComponent<Barrier>().collider_box = extra;
            Assert.True(TestLevel.RunUntil(() => level.Physics.IsOnWall(), 2f));
            EngineHost.RunSeconds(0.5f);
            // The solid model is 0.5 wide at x = 6, so its near face is at 5.75 and the hero is
            // held just short of it.
            Assert.InRange(level.HeroAt.x, 5.2f, 5.3f);

            level.Attack();
            // The break clip lasts 0.5 seconds, so the door is expected to be gone well within 1.5
            // seconds.
            Assert.True(TestLevel.RunUntil(() => !door.activeSelf, 1.5f));
            Assert.Equal(1, level.Counters.total_breaks_for_mission);
            Assert.Equal(1, level.Counters.total_breaks_in_level_for_mission);
            EngineHost.RunSeconds(0.5f);
            // The broken door no longer blocks, so the hero walks past x = 6.5.
            Assert.True(level.HeroAt.x > 6.5f);

            // The next start puts the door back with its colliders.
            level.Manager.PrepareStartLevel();
            Assert.True(door.activeSelf && door.transform.Find("Model").collider.enabled && extra.enabled);
        }
    }

    [Theory]
    [InlineData(WeaponTypes.LightSaber, WeaponTypes.Standard, false)]
    [InlineData(WeaponTypes.Fish, WeaponTypes.Fish, true)]
    [InlineData(WeaponTypes.LightSaber_Maul, WeaponTypes.LightSaber, true)]
    public void MagicDoorBreaksOnlyForItsWeaponAndShowsTheWeaponOnceOtherwise(WeaponTypes needed, WeaponTypes held, bool breaks)
    {
        // Only the magic-door mission type is passed, so burst_X_magic_doors is the counter to
        // watch.
        using (TestLevel level = new TestLevel(Vector3.zero, true, Burst_X_magic_doors).Play())
        {
            GameManager.Instance.CurrentWeapon = held;
            NotificationPopUp popUp = GameManager.Instance.MenuManager.NotificationWindow;
            GameObject door = Door(needed, true);
            Assert.True(TestLevel.RunUntil(() => level.Physics.IsOnWall(), 2f));
            // The pop-up shows the needed weapon's entry, indexed by its enum value, only when the
            // held weapon cannot break the door. The third row shows that a held LightSaber still
            // breaks a door asking for LightSaber_Maul.
            Assert.Equal(!breaks, popUp.IsActive && popUp.WeaponsToShow[(int)needed].activeSelf);

            // Closed, as a pause closes it, the pop-up stays closed while the hero stays at the door, hitting it.
            GameManager.Instance.MenuManager.HideWeaponPupUp();
            level.Attack();
            EngineHost.RunSeconds(1f);
            Assert.False(popUp.IsActive);
            Assert.Equal(breaks, !door.activeSelf);
            // The counter goes up only when the magic door actually breaks.
            Assert.Equal(breaks ? 1 : 0, level.Counters.burst_X_magic_doors);
        }
    }

    [Fact]
    public void LeverOpensItsDoorAndStartsItsElevatorAndBridge()
    {
        using (TestLevel level = new TestLevel(Vector3.zero).Play())
        {
            Transform pivot = null;
            Transform[] targets = null;
            EngineHost.Construct(() =>
            {
                targets = Targets();
                Transform root = new GameObject("LeverRoot").transform;
                TestLevel.Child(root, "Culling", Vector3.zero).gameObject.AddComponent<LogicCulling>();
                TestLevel.Child(root, "HitVFX", Vector3.zero);
                GameObject handle = TestLevel.Box("Lever", new Vector3(5f, 1f, 0f), new Vector3(1f, 2f, 2f), "Untagged", true);
                handle.transform.parent = root;
                pivot = TestLevel.Child(handle.transform, "Pivot", Vector3.zero);
                pivot.gameObject.AddComponent<Animation>();
                Lever lever = handle.AddComponent<Lever>();
                lever.Target = targets;
                TestLevel.Fill(lever, new GameObject("Sparks"), pivot);
            });
            // The piece's height is read before the lever acts, so the rise of more than 0.3 can
            // be measured against it.
            Vector3 piece = targets[1].Find("Logic/Piece").position;
            // The lever stands at x = 5, and the attack is made once the hero is within reach at
            // 3.5.
            Assert.True(TestLevel.RunUntil(() => level.HeroAt.x >= 3.5f, 2f));
            level.Attack();
            Assert.True(TestLevel.RunUntil(() => pivot.animation.IsPlaying("LeverForw"), 1f));
            EngineHost.RunSeconds(0.5f);

            // One pull reaches all three targets: the door's "Logic" plays "TargetActivate", the
            // elevator's piece rises, and the bridge turns away from identity.
            Assert.True(targets[0].Find("Logic").animation.IsPlaying("TargetActivate"));
            Assert.True(targets[1].Find("Logic/Piece").position.y > piece.y + 0.3f);
            Assert.NotEqual(Quaternion.identity, targets[2].Find("Logic").rotation);
        }
    }

    [Fact]
    public void FloorSwitchOpensItsDoorAndStartsItsBridge()
    {
        using (TestLevel level = new TestLevel(Vector3.zero).Play())
        {
            Transform[] targets = null;
            EngineHost.Construct(() =>
            {
                targets = Targets();
                // The switch is a trigger box at x = 5 aimed at the door and the bridge only; the
                // hero sets it off by walking onto it, without an attack.
                TestLevel.Box("Switch", new Vector3(5f, 0.5f, 0f), new Vector3(1f, 1f, 2f), "Untagged", true).AddComponent<Activador>().Target = new[] { targets[0], targets[2] };
            });
            Assert.True(TestLevel.RunUntil(() => level.HeroAt.x >= 5f, 2f));
            EngineHost.RunSeconds(0.5f);

            Assert.True(targets[0].Find("Logic").animation.IsPlaying("TargetActivate"));
            Assert.NotEqual(Quaternion.identity, targets[2].Find("Logic").rotation);
        }
    }

    [Fact]
    public void ElevatorCarriesTheHeroAndReturnsWhenHeJumpsOff()
    {
        using (TestLevel level = new TestLevel(Vector3.zero).Play())
        {
            Elevator lift = null;
            EngineHost.Construct(() =>
            {
                lift = Lift(new Vector3(6.5f, 0f, 0f));
                // The switch box is 3 wide around x = 6 and covers the lift at 6.5; TargetPlatform
                // ties it to the piece the hero stands against.
                Activador floor = TestLevel.Box("Switch", new Vector3(6f, 1f, 0f), new Vector3(3f, 2f, 2f), "Untagged", true).AddComponent<Activador>();
                floor.Target = new[] { lift.transform.parent };
                floor.TargetPlatform = lift.Piece.collider;
                foreach (bool up in new[] { true, false })
                {
                    // Two limits stop the piece at y = 5 going up and at -0.6 coming down.
                    ElevatorLimits limit = TestLevel.Box("Limit", new Vector3(6.5f, up ? 5f : -0.6f, 0f), new Vector3(1f, 0.4f, 2f), "Untagged", true).AddComponent<ElevatorLimits>();
                    limit.Piece = lift.Piece;
                    limit.is_up = up;
                }
            });
            Vector3 start = lift.Piece.position;
            // The hero first sticks to the piece and becomes its child, and is then carried above
            // y = 2 while the lift is moving.
            Assert.True(TestLevel.RunUntil(() => level.Hero.transform.parent == lift.Piece, 2f));
            Assert.True(TestLevel.RunUntil(() => level.HeroAt.y > 2f, 2f));
            Assert.False(lift.is_stooped);

            // A jump unparents the hero, returns him to physics, and turns his walk direction to
            // -1; the lift then goes back to its exact start and stops.
            level.Hero.DoJump = true;
            EngineHost.Frame();
            Assert.Null(level.Hero.transform.parent);
            Assert.False(level.Hero.rigidbody.isKinematic);
            Assert.Equal(-1f, level.Hero.GetWalkDirection());
            Assert.True(TestLevel.RunUntil(() => lift.is_stooped, 4f));
            Assert.Equal(start, lift.Piece.position);
        }
    }

    // A door as its prefab holds it: a trigger around the solid model at x = 6, which breaks with its clip.
    static GameObject Door(WeaponTypes weapon, bool magical)
    {
        GameObject door = null;
        EngineHost.Construct(() =>
        {
            door = TestLevel.Box("Door", new Vector3(6f, 1.5f, 0f), new Vector3(2f, 3f, 2f), "Untagged", true);
            GameObject model = TestLevel.Box("Model", new Vector3(6f, 1.5f, 0f), new Vector3(0.5f, 3f, 2f));
            model.transform.parent = door.transform;
            model.AddComponent<Animation>().clip = EngineHost.AnimationClip("Break", 0.5f);
            TestLevel.Child(model.transform, "vFX", Vector3.zero).gameObject.AddComponent<ParticleSystem>();
            Barrier barrier = door.AddComponent<Barrier>();
            barrier.model = model;
            barrier.magical = magical;
            barrier.weapon = weapon;
            door.AddComponent<FxEmitter>();
        });
        return door;
    }

    // A mechanic door, an elevator and a bridge, away from the hero, as their prefabs hold them.
    static Transform[] Targets()
    {
        Transform door = Target("MechanicDoor", new Vector3(30f, 0f, 0f));
        door.Find("Logic").gameObject.AddComponent<Animation>();
        Transform bridge = Target("Bridge", new Vector3(40f, 3f, 0f));
        bridge.Find("Logic").gameObject.AddComponent<Bridge>().is_stooped = true;
        return new[] { door, Lift(new Vector3(35f, 0f, 0f)).transform.parent, bridge };
    }

    // An elevator that waits: its Piece, a sticky wall the hero holds on to, under the "Logic" child.
    static Elevator Lift(Vector3 at)
    {
        Transform logic = Target("Elevator", at).Find("Logic");
        GameObject piece = TestLevel.Box("Piece", at + new Vector3(0f, 0.92f, 0f), new Vector3(1f, 1.84f, 2f), "StickyWall");
        piece.transform.parent = logic;
        piece.AddComponent<Rigidbody>().isKinematic = true;
        piece.AddComponent<FxEmitter>();
        Elevator lift = logic.gameObject.AddComponent<Elevator>();
        lift.Piece = piece.transform;
        lift.is_stooped = true;
        lift.speed = 2f;
        return lift;
    }

    // A target's root, tagged with its kind, with the "Culling" and "Logic" children levers and switches look for.
    static Transform Target(string tag, Vector3 at)
    {
        Transform root = new GameObject(tag).transform;
        root.gameObject.tag = tag;
        root.position = at;
        TestLevel.Child(root, "Culling", Vector3.zero).gameObject.AddComponent<LogicCulling>();
        TestLevel.Child(root, "Logic", Vector3.zero);
        return root;
    }
}
