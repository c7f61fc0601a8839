/*
 * Tests the hero's moves and the level's movement objects, each in a level built by TestLevel with
 * a start point and the mission types whose counters should count. Extra objects are made inside
 * EngineHost.Construct. The tests drive the hero with DoJump, DoAttack, JumpAt or the button taps,
 * and move the Animator on by hand with CrossFade. Simulated time advances through RunSeconds,
 * RunFrames or RunUntil, which waits for a condition within a time limit. The checks then read
 * physics states, positions, the camera and the mission counters. Disposing the level ends each
 * test.
 */
using UnityEngine;
using Xunit;
using static MissionCategories.MissionType;

// The hero's moves and the level's movement objects, each from the start of a level built with the game's
// classes. The tests play the Animator states and animation events the controller and the clips would.
[Collection("Game")]
public class MovementTests
{
    [Fact]
    public void HeroRunsOnTheGroundAndTheCameraFollowsHim()
    {
        // Starts at x 1 with the run mission current, so run meters are counted.
        using (TestLevel level = new TestLevel(new Vector3(1f, 0f, 0f), Run_over_X_meters).Play())
        {
            level.Animator.CrossFade("Running", 0.1f);
            EngineHost.RunSeconds(2f);

            Assert.True(level.Physics.IsOnGround());
            Assert.InRange(level.HeroAt.y, -0.05f, 0.05f);
            // Two seconds of running from x 1 end between 9 and 11.5.
            Assert.InRange(level.HeroAt.x, 9f, 11.5f);
            // The camera's x stays within half a metre of the hero's.
            Assert.InRange(level.Camera.transform.position.x - level.HeroAt.x, -0.5f, 0.5f);

            // The run is counted when the controller leaves Running.
            level.Animator.CrossFade("Jumping", 0.1f);
            EngineHost.Frame();
            // Between 8 and 11 m are counted, about the distance run.
            Assert.InRange(level.Counters.total_meters_run_mission, 8f, 11f);
        }
    }

    [Fact]
    public void JumpLeavesTheGroundAndLandsAgain()
    {
        // Both jump missions are current, so one jump counts once in each counter.
        using (TestLevel level = new TestLevel(Vector3.zero, Jump_X_times, Jump_X_times_over_a_level).Play())
        {
            // Half a second on the ground before the jump is asked for.
            EngineHost.RunSeconds(0.5f);
            level.Hero.DoJump = true;
            float top = 0f;
            // The first wait proves take-off within 0.2 s, so the second wait's IsOnGround means
            // landing; the lambda keeps the highest y seen each frame.
            Assert.True(TestLevel.RunUntil(() => !level.Physics.IsOnGround(), 0.2f));
            Assert.True(TestLevel.RunUntil(() => (top = Mathf.Max(top, level.HeroAt.y)) > 0f && level.Physics.IsOnGround(), 2f));

            // The peak of the jump lies between 0.7 and 2.
            Assert.InRange(top, 0.7f, 2f);
            Assert.InRange(level.HeroAt.y, -0.05f, 0.05f);
            Assert.Equal(1, level.Counters.total_jumps_for_mission);
            Assert.Equal(1, level.Counters.total_jumps_in_level_for_mission);
        }
    }

    [Fact]
    public void HeroSlidesDownAWallAndWallJumpsOffIt()
    {
        using (TestLevel level = new TestLevel(Vector3.zero, Perform_X_wall_jumps, Slide_over_X_meters).Play())
        {
            // The wall is centred at x 6 and 2 wide, so its face is at x 5 and rises 10 from the
            // ground; a jump from x 3 carries the hero into it.
            EngineHost.Construct(() => TestLevel.Box("Wall", new Vector3(6f, 5f, 0f), new Vector3(2f, 10f, 4f)));
            level.JumpAt(3f);
            Assert.True(TestLevel.RunUntil(() => level.Physics.IsWallSliding(), 1f));
            Assert.True(level.Animator.GetBool("OnWall"));
            // While sliding on the wall, his horizontal speed is zero.
            Assert.Equal(0f, level.Hero.rigidbody.velocity.x);

            // Leaving the wall slide counts a third of the way slid down the wall as slide meters.
            level.Animator.CrossFade("WallSliding", 0.1f);
            EngineHost.RunSeconds(0.1f);
            // The height is taken 0.1 s into WallSliding, and the drop is measured over the next
            // 0.3 s.
            float top = level.HeroAt.y;
            EngineHost.RunSeconds(0.3f);
            level.Animator.CrossFade("Jumping", 0.1f);
            EngineHost.Frame();
            float slid = top - level.HeroAt.y;
            // Three times the counter must match the drop within 0.05; for example, a 0.9 drop
            // gives a counter near 0.3.
            Assert.InRange(level.Counters.total_meters_slide_mission * 3f, slid - 0.05f, slid + 0.05f);
            // Counting the slide leaves him still sliding on the wall.
            Assert.True(level.Physics.IsWallSliding());

            level.Hero.DoJump = true;
            // The wall jump takes effect within three frames.
            EngineHost.RunFrames(3);

            Assert.False(level.Physics.IsOnWall());
            // The wall jump turns his walk direction to -1 and pushes him left faster than 2 and
            // upwards.
            Assert.Equal(-1f, level.Hero.GetWalkDirection());
            Assert.True(level.Hero.rigidbody.velocity.x < -2f && level.Hero.rigidbody.velocity.y > 0f);
            Assert.Equal(1, level.Counters.total_wall_jumps_for_mission);
        }
    }

    [Fact]
    public void HeroSlidesDownASlideableSlope()
    {
        // Play comes after the slope is built, so the slope is there when the hero starts at y 2.
        using (TestLevel level = new TestLevel(new Vector3(0f, 2f, 0f), Slide_over_X_meters))
        {
            TestLevel.SlideableSlope();
            level.Play();
            Assert.True(TestLevel.RunUntil(() => level.Animator.GetBool("Slide"), 2f));
            Assert.True(level.Physics.IsSliding());
            level.Animator.CrossFade("Slide", 0.1f);
            EngineHost.RunSeconds(0.4f);
            // Going down the slope he falls faster than 2 per second.
            Assert.True(level.Physics.IsSliding() && level.Hero.rigidbody.velocity.y < -2f);

            // On the flat ground at the slope's foot the slide ends, the controller runs again, the slide's meters
            // are counted and an attack is accepted.
            Assert.True(TestLevel.RunUntil(() => !level.Physics.IsSliding(), 2f));
            Assert.False(level.Animator.GetBool("Slide"));
            // He ends past x 5, on the flat ground.
            Assert.True(level.HeroAt.x > 5f);
            level.Animator.CrossFade("Running", 0.1f);
            EngineHost.Frame();
            // Between 0.5 and 3 m of slide are counted.
            Assert.InRange(level.Counters.total_meters_slide_mission, 0.5f, 3f);
            level.Hero.DoAttack = true;
            EngineHost.Frame();
            Assert.True(level.Animator.GetBool("Attack"));
        }
    }

    [Fact]
    public void HeroClimbsALedgeHeJumpsAgainst()
    {
        using (TestLevel level = new TestLevel(Vector3.zero).Play())
        {
            // The step is centred at x 7 and 4 wide, so its front face is at x 5 and its top at
            // 2.5.
            EngineHost.Construct(() => TestLevel.Box("Step", new Vector3(7f, 1.25f, 0f), new Vector3(4f, 2.5f, 4f)));
            level.JumpAt(3f);
            Assert.True(TestLevel.RunUntil(() => level.Physics.IsClimbing(), 1f));
            // Control is taken (capado) while the Climb state is set.
            Assert.True(level.Hero.capado && level.Animator.GetBool("Climb"));

            // Plays the climb clip's animation event that starts the climb.
            level.Events.StartClimb();
            Assert.True(TestLevel.RunUntil(() => !level.Physics.IsClimbing(), 1f));
            EngineHost.RunSeconds(0.5f);

            Assert.False(level.Hero.capado);
            Assert.True(level.Physics.IsOnGround());
            // He stands on the step's top near 2.5, past its front edge at x 5.
            Assert.InRange(level.HeroAt.y, 2.45f, 2.6f);
            Assert.True(level.HeroAt.x > 5.5f);
        }
    }

    [Fact]
    public void HeroSwingsOnAHangerAndJumpsOffIt()
    {
        using (TestLevel level = new TestLevel(Vector3.zero, Swing_over_X_hangers).Play())
        {
            Hanger hanger = null;
            HangerEventsHandler events = null;
            EngineHost.Construct(() =>
            {
                // The kinematic pivot at (5, 5) stays in place; the grab point is 1 below it, at
                // (5, 4).
                Transform pivot = new GameObject("Pivot").transform;
                pivot.position = new Vector3(5f, 5f, 0f);
                pivot.gameObject.AddComponent<Rigidbody>().isKinematic = true;
                pivot.gameObject.AddComponent<Animation>();
                // The bar spans y 2 to 5 at x 5 and hangs under the pivot's Arm child.
                GameObject bar = TestLevel.Box("Hanger", new Vector3(5f, 3.5f, 0f), new Vector3(1.5f, 3f, 2f), "Untagged", true);
                bar.transform.parent = TestLevel.Child(pivot, "Arm", Vector3.zero);
                hanger = bar.AddComponent<Hanger>();
                hanger.GrabPoint = TestLevel.Child(pivot, "GrabPoint", new Vector3(0f, -1f, 0f));
                Transform sign = TestLevel.Child(bar.transform, "Sign", Vector3.zero);
                sign.gameObject.AddComponent<Animation>();
                TestLevel.Fill(hanger, level.Fx, sign);
                events = pivot.gameObject.AddComponent<HangerEventsHandler>();
                events.HangerController = hanger;
            });
            // A jump from x 2.5 carries the hero into the bar.
            level.JumpAt(2.5f);
            Assert.True(TestLevel.RunUntil(() => level.Physics.IsHanging(), 1f));
            Assert.True(level.Hero.capado);
            // The swing is counted at the grab, while control is still taken.
            Assert.Equal(1, level.Counters.total_swinger_for_mission);

            // Control comes back once the hero hangs from the grab point.
            Assert.True(TestLevel.RunUntil(() => !level.Hero.capado, 3f));
            Assert.InRange(level.HeroAt.y, 1.5f, 2.5f);
            // Gives the events handler a value of 30 before the jump, as the swing would.
            events.UpdateJumpInfo(30f);
            level.Hero.DoJump = true;
            EngineHost.RunFrames(2);

            Assert.False(level.Physics.IsHanging());
            // Leaving the hanger makes his rigidbody non-kinematic again.
            Assert.False(level.Hero.rigidbody.isKinematic);
            Assert.True(level.Hero.rigidbody.velocity.x > 0f && level.Hero.rigidbody.velocity.y > 0f);
            Assert.True(TestLevel.RunUntil(() => level.Physics.IsOnGround(), 3f));
        }
    }

    [Fact]
    public void JumperSpringboardLaunchesTheHero()
    {
        using (TestLevel level = new TestLevel(Vector3.zero).Play())
        {
            EngineHost.Construct(() =>
            {
                Transform root = new GameObject("Springboard").transform;
                TestLevel.Child(root, "Culling", Vector3.zero).gameObject.AddComponent<LogicCulling>();
                // The pad is centred at x 4 with its top at 0.5, and its Spawn child sits 0.5
                // above the centre.
                GameObject pad = TestLevel.Box("Jumper", new Vector3(4f, 0.25f, 0f), new Vector3(1.5f, 0.5f, 2f), "Untagged", true);
                pad.transform.parent = root;
                TestLevel.Child(pad.transform, "Spawn", new Vector3(0f, 0.5f, 0f));
                Jumper jumper = pad.AddComponent<Jumper>();
                jumper.force = 30f;
                jumper.Model = TestLevel.Child(pad.transform, "Model", Vector3.zero);
                // A 0.5 s clip for the pad model's Animation.
                jumper.Model.gameObject.AddComponent<Animation>().clip = EngineHost.AnimationClip("Jumper-ANIMATION", 0.5f);
                TestLevel.Fill(jumper, level.Fx, TestLevel.Child(pad.transform, "vFX", Vector3.zero));
            });
            // The pad lifts the hero above 0.5 while control is taken, holding him at the pad's x.
            Assert.True(TestLevel.RunUntil(() => level.HeroAt.y > 0.5f, 2f));
            Assert.True(level.Hero.capado);
            Assert.InRange(level.HeroAt.x, 3.9f, 4.1f);

            float top = 0f;
            Assert.True(TestLevel.RunUntil(() => !level.Physics.IsOnGround(), 0.2f));
            Assert.True(TestLevel.RunUntil(() => (top = Mathf.Max(top, level.HeroAt.y)) > 0f && level.Physics.IsOnGround(), 3f));
            // The launch peaks above 6, and control returns on landing.
            Assert.True(top > 6f);
            Assert.False(level.Hero.capado);
        }
    }

    [Fact]
    public void BootsPlatformTeleportsTheHeroToTheNextPad()
    {
        using (TestLevel level = new TestLevel(Vector3.zero).Play())
        {
            EngineHost.Construct(() =>
            {
                // Three pads at x 4, 15 and 30, chained by nextPlatform from first to middle to
                // end; only the end pad is marked End_Platform.
                Transform end = new GameObject("EndPad").transform;
                end.position = new Vector3(30f, 0f, 0f);
                BootsPlatform last = Pad(level, end, new Vector3(30f, 0.25f, 0f));
                last.End_Platform = true;
                Transform middle = new GameObject("MiddlePad").transform;
                middle.position = new Vector3(15f, 0f, 0f);
                Pad(level, middle, new Vector3(15f, 0.25f, 0f)).nextPlatform = end;
                // The first pad has no parent.
                Pad(level, null, new Vector3(4f, 0.25f, 0f)).nextPlatform = middle;
            });
            // Stepping on the first pad stops his walk, and its direction reads 0.
            Assert.True(TestLevel.RunUntil(() => level.Hero.GetWalkDirection() == 0f, 2f));
            Assert.True(TestLevel.RunUntil(() => level.HeroAt.x > 14f, 1.5f));
            // The middle pad sends him on a second later, without a step of his own.
            Assert.True(TestLevel.RunUntil(() => level.HeroAt.x > 29f, 1.5f));
            // The camera follows the teleports to between x 29 and 31.
            Assert.InRange(level.Camera.transform.position.x, 29f, 31f);
            Assert.Equal(0f, level.Hero.GetWalkDirection());

            // On the end pad, a second later he gets his direction back.
            Assert.True(TestLevel.RunUntil(() => level.Hero.GetWalkDirection() == 1f, 1.5f));
            EngineHost.RunSeconds(1f);
            // Once his direction is back, a second of walking takes him past x 32.
            Assert.True(level.HeroAt.x > 32f);
        }
    }

    static BootsPlatform Pad(TestLevel level, Transform parent, Vector3 at)
    {
        // Each pad gets the two particle children and the FxEmitter.
        GameObject pad = TestLevel.Box("Logic", at, new Vector3(1.5f, 0.5f, 2f), "Untagged", true);
        pad.transform.parent = parent;
        TestLevel.Child(pad.transform, "BasicParticles", Vector3.zero);
        TestLevel.Child(pad.transform, "TeletransportParticles", Vector3.zero).gameObject.AddComponent<ParticleSystem>();
        BootsPlatform boots = pad.AddComponent<BootsPlatform>();
        pad.AddComponent<FxEmitter>();
        return boots;
    }

    [Fact]
    public void StopTriggerHoldsTheHeroUntilAButton()
    {
        using (TestLevel level = new TestLevel(Vector3.zero).Play())
        {
            GameObject sign = null;
            EngineHost.Construct(() =>
            {
                sign = new GameObject("PressSign");
                TestLevel.Box("Stop", new Vector3(4f, 1f, 0f), new Vector3(1f, 2f, 2f), "Untagged", true).AddComponent<StopTrigger>().animation_object = sign;
            });
            // He loses control within 2 s, on reaching the trigger at x 4.
            Assert.True(TestLevel.RunUntil(() => !level.Hero.HasControl(), 2f));
            float held = level.HeroAt.x;
            EngineHost.RunSeconds(1f);
            // His x doesn't change, to 2 decimals, over a whole second.
            Assert.Equal(held, level.HeroAt.x, 2);
            Assert.False(level.Hero.HasControl());

            // The Jump button releases him: the sign is hidden and he moves more than 3 m within a
            // second.
            EngineHost.TapButton("Jump");
            EngineHost.RunSeconds(1f);
            Assert.True(level.Hero.HasControl());
            Assert.False(sign.activeSelf);
            Assert.True(level.HeroAt.x > held + 3f);
        }
    }

    [Fact]
    public void ChangeDirectionTurnsTheHero()
    {
        using (TestLevel level = new TestLevel(Vector3.zero).Play())
        {
            // The zone at x 4 turns him left.
            EngineHost.Construct(() => TestLevel.Box("Turn", new Vector3(4f, 1f, 0f), new Vector3(1f, 2f, 2f), "Untagged", true)
                .AddComponent<ChangeDirection>().direction = ChangeDirection._direction.left);
            Assert.True(TestLevel.RunUntil(() => level.Hero.GetWalkDirection() < 0f, 2f));
            float turned = level.HeroAt.x;
            EngineHost.RunSeconds(1f);
            // Once turned, he walks more than 2 m left in a second.
            Assert.True(level.HeroAt.x < turned - 2f);

            // The Turn clip turns the model on the ground; a turn while a ground attack blends out turns it at once.
            Transform model = level.Anim.animatedPlayerModel;
            level.Animator.CrossFade("Turn", 0.1f);
            EngineHost.RunFrames(2);
            Assert.True(model.localScale.z < 0f);
            level.Animator.CrossFade("Running", 0.1f);
            EngineHost.RunSeconds(0.3f);
            // He walks left, so a zone 1.5 to his left lies in his path and turns him right.
            EngineHost.Construct(() => TestLevel.Box("TurnBack", level.HeroAt + new Vector3(-1.5f, 1f, 0f), new Vector3(1f, 2f, 2f), "Untagged", true)
                .AddComponent<ChangeDirection>().direction = ChangeDirection._direction.right);
            level.Attack();
            EngineHost.RunSeconds(0.5f);
            // Half a second after the attack, his direction is still -1.
            Assert.Equal(-1f, level.Hero.GetWalkDirection());
            level.Animator.CrossFade("Running", 0.1f);
            // Back in Running, his direction turns positive within 0.2 s, and the model flips a
            // frame later with no Turn clip played.
            Assert.True(TestLevel.RunUntil(() => level.Hero.GetWalkDirection() > 0f, 0.2f));
            EngineHost.Frame();
            Assert.True(model.localScale.z > 0f);
        }
    }

    [Fact]
    public void CameraTriggerChangesTheFraming()
    {
        using (TestLevel level = new TestLevel(Vector3.zero).Play())
        {
            CameraTrigger trigger = null;
            EngineHost.Construct(() =>
            {
                GameObject zone = TestLevel.Box("CameraZone", new Vector3(4f, 1f, 0f), new Vector3(1f, 2f, 2f), "Untagged", true);
                trigger = zone.AddComponent<CameraTrigger>();
                // UseDefaultCamera is off, so the zone's own camera gives the framing: offset (0,
                // 4, -16) and field of view 30.
                trigger.UseDefaultCamera = false;
                trigger.Target = TestLevel.Child(zone.transform, "Target", Vector3.zero);
                trigger.NewCamera = TestLevel.Child(zone.transform, "NewCamera", new Vector3(0f, 4f, -16f)).gameObject.AddComponent<Camera>();
                trigger.NewCamera.fieldOfView = 30f;
            });
            // The trigger's camera only holds the framing; the level camera alone shows the level.
            Assert.False(trigger.NewCamera.enabled);
            // The level camera takes the zone's field of view of 30 and its offset as the distance
            // to its target.
            Assert.True(TestLevel.RunUntil(() => level.Camera.GetFOV() == 30f, 2f));
            Assert.Equal(new Vector3(0f, 4f, -16f), level.Camera.GetDistanceToTarget());

            EngineHost.RunSeconds(3f);
            // Three seconds on, the field of view has eased below 50, and the camera sits behind z
            // -11.
            Assert.True(level.Camera.camera.fieldOfView < 50f);
            Assert.True(level.Camera.transform.position.z < -11f);
            Assert.InRange(level.Camera.transform.position.x - level.HeroAt.x, -0.5f, 0.5f);

            // A manual zone's left angle turns the view sideways, without tilting it.
            EngineHost.Construct(() =>
            {
                // A manual zone 3 ahead of the hero.
                CameraTrigger manual = CameraZone(level.HeroAt + new Vector3(3f, 1f, 0f));
                manual.UseManualCamera = true;
                manual.option_angle_x = AngleX.Left;
            });
            // The manual view has a field of view of 45, though this test sets none.
            Assert.True(TestLevel.RunUntil(() => level.Camera.GetFOV() == 45f, 1f));
            // The forward vector leans 0.1 to 0.15 along x and keeps y at 0.
            Assert.InRange(level.Camera.GetForward().x, 0.1f, 0.15f);
            Assert.Equal(0f, level.Camera.GetForward().y, 3);
        }
    }

    [Fact]
    public void CameraFindsTheHeroBelowTheScreenWhenAFixedViewEnds()
    {
        // Starts at y 6, on the ledge's top (centre 5, height 2).
        using (TestLevel level = new TestLevel(new Vector3(0f, 6f, 0f)))
        {
            // A fixed view over a ledge keeps its height while the hero drops to the ground; the next zone's view
            // brings him back above the lower margin at once, though its ray meets the cliff behind him.
            EngineHost.Construct(() =>
            {
                // The ledge spans x -10 to 3.
                TestLevel.Box("Ledge", new Vector3(-3.5f, 5f, 0f), new Vector3(13f, 2f, 4f));
                // The cliff is a thin wall at z 3.5, behind the hero as seen from the camera's
                // negative z, spanning x -20 to 200.
                TestLevel.Box("Cliff", new Vector3(90f, 10f, 3.5f), new Vector3(220f, 20f, 1f));
                // A fixed zone at (1, 7) on the ledge, then a normal zone at (9, 1) on the ground
                // below.
                CameraZone(new Vector3(1f, 7f, 0f)).make_this_camera_fixed = true;
                CameraZone(new Vector3(9f, 1f, 0f));
            });
            level.Play();
            // The first zone fixes the camera, and the second zone ends it.
            Assert.True(TestLevel.RunUntil(() => level.Camera.isFixed, 1f));
            Assert.True(TestLevel.RunUntil(() => !level.Camera.isFixed, 3f));
            EngineHost.RunFrames(2);
            // A viewport y of 0.08 to 0.3 puts him low on the screen but in view.
            Assert.InRange(level.Camera.camera.WorldToViewportPoint(level.HeroAt).y, 0.08f, 0.3f);
        }
    }

    // A camera zone at center whose view sits 2 above and 10 before it, as the level's own camera does.
    static CameraTrigger CameraZone(Vector3 center)
    {
        GameObject zone = TestLevel.Box("CameraZone", center, new Vector3(1f, 2f, 2f), "Untagged", true);
        CameraTrigger trigger = zone.AddComponent<CameraTrigger>();
        trigger.UseDefaultCamera = false;
        trigger.Target = TestLevel.Child(zone.transform, "Target", Vector3.zero);
        // The camera's field of view is left unset.
        trigger.NewCamera = TestLevel.Child(zone.transform, "NewCamera", new Vector3(0f, 2f, -10f)).gameObject.AddComponent<Camera>();
        return trigger;
    }
}
