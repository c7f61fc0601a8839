/*
 * Drives the hero's attacks and the minions' death rules through short simulated runs. Each test
 * builds a level with TestLevel, advances time with EngineHost frames or seconds, and enters
 * Animator states or fires clip events by hand. Its assertions read the hero's Animator bools,
 * AnimationController's attack ID, the physics flags and the GameManager singleton, so the order
 * of a press, the next Frame and the cross-fade matters. Minion builds an enemy hierarchy and sets
 * its public fields by reflection. All tests share the "Game" collection, so they run one at a
 * time against the same singletons.
 */
using System.Reflection;
using UnityEngine;
using Xunit;
using static MissionCategories.MissionType;

// The hero's attacks, the minions and the breakable prop, each from the start of a level built with the game's
// classes. The tests play the Animator states, curves and events the controller and the clips would.
[Collection("Game")]
public class EnemyTests
{
    [Fact]
    public void TheThirdAttackSpeaksAVoiceLineAndShowsItsPhraseForAWhile()
    {
        // Each pass checks for silence before it attacks, which shows the first two attacks do not
        // speak. The 0.3 s after each attack and after each return to Running lets the states
        // settle before the next press.
        using (TestLevel level = new TestLevel(Vector3.zero).Play())
        {
            PhraseManager voice = level.Hero.GetComponent<PhraseManager>();
            EngineHost.RunSeconds(0.3f);
            for (int i = 1; i <= 3; i++)
            {
                Assert.False(voice.IsPlayingSound);
                level.Attack();
                EngineHost.RunSeconds(0.3f);
                level.Animator.CrossFade("Running", 0.1f);
                EngineHost.RunSeconds(0.3f);
            }
            // After three attack-and-run cycles (1.8 s in all) the line is playing. It must have
            // ended 1.2 s later.
            Assert.True(voice.IsPlayingSound);
            EngineHost.RunSeconds(1.2f);
            Assert.False(voice.IsPlayingSound);
        }
    }

    [Fact]
    public void GroundComboChainsTheSecondAttack()
    {
        using (TestLevel level = new TestLevel(Vector3.zero).Play())
        {
            EngineHost.RunSeconds(0.3f);
            // A press is read on the next Frame and raises the Animator's Attack bool. The test
            // then enters the Attack state itself, after which the bool must be cleared and the
            // first attack must be hitting.
            level.Hero.DoAttack = true;
            EngineHost.Frame();
            Assert.True(level.Animator.GetBool("Attack"));
            level.Animator.CrossFade("Attack", 0.1f);
            EngineHost.Frame();
            Assert.Equal(AnimationController.AttackID.FirstAttack, level.Anim.getAttackID());
            Assert.True(level.Anim.getHitting());
            Assert.False(level.Animator.GetBool("Attack"));

            // The first clip's event opens the link, and a second press chains the second attack.
            EngineHost.RunSeconds(0.2f);
            level.Events.OnSecondAttack(1);
            level.Hero.DoAttack = true;
            EngineHost.Frame();
            Assert.True(level.Animator.GetBool("LinkAttack") && level.Animator.GetBool("Attack"));
            level.Animator.CrossFade("Attack 2", 0.1f);
            EngineHost.RunSeconds(0.2f);
            Assert.Equal(AnimationController.AttackID.SecondAttack, level.Anim.getAttackID());
            Assert.True(level.Anim.getHitting());

            // Leaving for Running must reset the attack ID to None and clear the hitting flag, so
            // a finished combo leaves nothing armed.
            level.Animator.CrossFade("Running", 0.1f);
            EngineHost.RunSeconds(0.2f);
            Assert.Equal(AnimationController.AttackID.None, level.Anim.getAttackID());
            Assert.False(level.Anim.getHitting());
        }
    }

    [Fact]
    public void AirAttackIsRefusedDuringItsCooldownUntilTheHeroLands()
    {
        using (TestLevel level = new TestLevel(Vector3.zero).Play())
        {
            EngineHost.RunSeconds(0.3f);
            // The hero gets four frames after the jump press before the air attack is pressed.
            level.Hero.DoJump = true;
            EngineHost.RunFrames(4);
            level.Hero.DoAttack = true;
            EngineHost.Frame();
            Assert.True(level.Animator.GetBool("aAttack"));
            // The first air attack sets activate_air_cooldown at once. The second press below must
            // then be swallowed: DoAttack goes back to false and aAttack stays false.
            Assert.True(level.Physics.activate_air_cooldown);
            level.Animator.CrossFade("Air Attack", 0.1f);
            EngineHost.Frame();
            Assert.Equal(AnimationController.AttackID.AirAttack, level.Anim.getAttackID());

            level.Hero.DoAttack = true;
            EngineHost.Frame();
            Assert.False(level.Animator.GetBool("aAttack"));
            Assert.False(level.Hero.DoAttack);

            // Landing within 2 s, then two frames of Running, must clear the cooldown, so a fresh
            // jump and press raise aAttack again.
            Assert.True(TestLevel.RunUntil(() => level.Physics.IsOnGround(), 2f));
            level.Animator.CrossFade("Running", 0.1f);
            EngineHost.RunFrames(2);
            Assert.False(level.Physics.activate_air_cooldown);
            level.Hero.DoJump = true;
            EngineHost.RunFrames(4);
            level.Hero.DoAttack = true;
            EngineHost.Frame();
            Assert.True(level.Animator.GetBool("aAttack"));
        }
    }

    [Fact]
    public void AttackIsRefusedWhileSliding()
    {
        // The hero starts 2 units up, and SlideableSlope is built before Play, so the level starts
        // with the slope in place and he ends up sliding.
        using (TestLevel level = new TestLevel(new Vector3(0f, 2f, 0f)))
        {
            TestLevel.SlideableSlope();
            level.Play();
            Assert.True(TestLevel.RunUntil(() => level.Physics.IsSliding(), 2f));
            level.Hero.DoAttack = true;
            EngineHost.Frame();
            // A refused press is consumed, not left pending: DoAttack returns to false and neither
            // attack bool is raised.
            Assert.False(level.Hero.DoAttack);
            Assert.False(level.Animator.GetBool("Attack") || level.Animator.GetBool("aAttack"));
        }
    }

    /// <summary>
    /// Rows read as kind, stomp, dies. WimpyEnemy dies to either blow, HelmetEnemy only to the
    /// ground attack, and ShieldEnemy only to the stomp.
    /// </summary>
    [Theory]
    [InlineData(typeof(WimpyEnemy), false, true)]
    [InlineData(typeof(WimpyEnemy), true, true)]
    [InlineData(typeof(HelmetEnemy), false, true)]
    [InlineData(typeof(HelmetEnemy), true, false)]
    [InlineData(typeof(ShieldEnemy), false, false)]
    [InlineData(typeof(ShieldEnemy), true, true)]
    public void EachMinionDiesOnlyToItsBlowAndCountsForItsMission(System.Type kind, bool stomp, bool dies)
    {
        // All three mission types are passed, so the wimpy, helmet and cart counters read at the
        // end are tracked in this level.
        using (TestLevel level = new TestLevel(Vector3.zero, Beat_X_wimpy_minions, Beat_X_helmet_minions, Jump_Over_X_cart_minions).Play())
        {
            // The minion stands at x = 6. The stomp jumps at x = 3, and the ground attack waits
            // until the hero reaches 3.5, which is 2.5 units short of it.
            Animator minion = Minion(level, kind, 6f);
            if (stomp)
            {
                level.JumpAt(3f);
            }
            else
            {
                Assert.True(TestLevel.RunUntil(() => level.HeroAt.x >= 3.5f, 2f));
                level.Attack();
            }
            bool dead = false;
            // The wait ends on any death bool, or when the hero loses his armour, which is what a
            // surviving minion does when it reaches him. The assignment inside the lambda keeps
            // the result of the last check. Example: for HelmetEnemy with a stomp, the minion
            // survives and hits him, so dead stays false and Armored turns false, matching dies =
            // false.
            TestLevel.RunUntil(() => (dead = minion.GetBool("Dead Front") || minion.GetBool("Dead Back") || minion.GetBool("Dead Jump")) || !GameManager.Instance.Armored, 2f);

            Assert.Equal(dies, dead);
            Assert.Equal(dies, GameManager.Instance.Armored);
            Assert.Equal(dies, level.Manager.Score.Intact);
            Assert.Equal(dies && stomp, level.Animator.GetBool("JumpOnEmemy"));
            if (dies && stomp)
            {
                // The stomp bounces him off as a jump would.
                Assert.InRange(level.Hero.rigidbody.velocity.x, 5f, 10f);
                Assert.InRange(level.Hero.rigidbody.velocity.y, 5f, 10f);
            }
            MissionsProgresionData counted = level.Counters;
            // Any kind that is neither WimpyEnemy nor HelmetEnemy reads the cart-jump counter, so
            // the ShieldEnemy rows check total_cart_jumps_for_mission.
            int count = kind == typeof(WimpyEnemy) ? counted.total_wimpies_for_mission : kind == typeof(HelmetEnemy) ? counted.total_helmet_for_mission : counted.total_cart_jumps_for_mission;
            Assert.Equal(dies ? 1 : 0, count);
        }
    }

    [Fact]
    public void TheCartMinionCanBeStompedAgainAfterTheLevelStartsAgain()
    {
        using (TestLevel level = new TestLevel(Vector3.zero, Jump_Over_X_cart_minions).Play())
        {
            Animator minion = Minion(level, typeof(ShieldEnemy), 6f);
            // The counter reads 1 after the first stomp and 2 after the second. PrepareStartLevel
            // brings the minion back but leaves total_cart_jumps_for_mission counting, and the
            // hero is put back at the origin by hand.
            for (int run = 1; run <= 2; run++)
            {
                level.JumpAt(3f);
                Assert.True(TestLevel.RunUntil(() => minion.GetBool("Dead Jump"), 2f));
                Assert.Equal(run, level.Counters.total_cart_jumps_for_mission);
                EngineHost.RunSeconds(0.5f);
                level.Manager.PrepareStartLevel();
                level.Hero.transform.position = Vector3.zero;
            }
        }
    }

    [Fact]
    public void MinionThatReachesTheHeroTakesHisArmourThenHisLife()
    {
        // Get_naked_X_times is passed so total_get_naked_for_mission is tracked. The wimpy minion
        // at 6 meets the hero without any blow being thrown.
        using (TestLevel level = new TestLevel(Vector3.zero, Get_naked_X_times).Play())
        {
            Minion(level, typeof(WimpyEnemy), 6f);
            Assert.True(TestLevel.RunUntil(() => !GameManager.Instance.Armored, 2f));
            float hitAt = level.HeroAt.x;
            EngineHost.RunSeconds(0.3f);
            // The hit pushes him back from where it landed, takes his control away and swaps the
            // armor object for armorBreakable.
            Assert.True(level.HeroAt.x < hitAt);
            Assert.False(level.Hero.HasControl());
            Assert.False(level.Hero.armor.gameObject.activeSelf);
            Assert.True(level.Hero.armorBreakable.gameObject.activeSelf);
            Assert.False(level.Manager.Score.Intact);
            Assert.Equal(1, level.Counters.total_get_naked_for_mission);

            // The hit clip's end gives control back, and the hero runs into the minion again once it can attack again
            // (a second after its first), without armour.
            Assert.True(TestLevel.RunUntil(() => level.Physics.IsOnGround(), 2f));
            EngineHost.RunSeconds(0.5f);
            level.Events.OnHittedEnd();
            // The second contact has no armour to take, so the manager reports him dead and the
            // Dead bool is set. Within 2.5 s both the hero and the camera report the death.
            Assert.True(TestLevel.RunUntil(() => !level.Manager.IsPlayerAlive(), 3f));
            Assert.True(level.Animator.GetBool("Dead"));
            Assert.True(TestLevel.RunUntil(() => level.Hero.IsDead(), 2.5f));
            Assert.True(level.Camera.GetPerseus_is_dead());
        }
    }

    [Fact]
    public void BreakablePropShattersUnderAnAttack()
    {
        using (TestLevel level = new TestLevel(Vector3.zero).Play())
        {
            GameObject prop = null;
            GameObject pieces = null;
            // The prop is built with gravity off so it stays at y = 0.5 on the hero's path. Its
            // Pieces child starts hidden and is handed to Chiken as HitMesh.
            EngineHost.Construct(() =>
            {
                prop = TestLevel.Box("Chiken", new Vector3(5f, 0.5f, 0f), Vector3.one, "Untagged", true);
                prop.AddComponent<Rigidbody>().useGravity = false;
                prop.AddComponent<Animation>();
                Chiken chiken = prop.AddComponent<Chiken>();
                chiken.meshRenderers = new[] { prop.AddComponent<MeshRenderer>() };
                pieces = TestLevel.Child(prop.transform, "Pieces", Vector3.zero).gameObject;
                pieces.SetActive(false);
                chiken.HitMesh = pieces;
                TestLevel.Fill(chiken, level.Fx, prop.transform);
            });
            // The attack is thrown from x = 2.5, which is 2.5 units before the prop at 5.
            Assert.True(TestLevel.RunUntil(() => level.HeroAt.x >= 2.5f, 2f));
            level.Attack();
            Assert.True(TestLevel.RunUntil(() => pieces.activeSelf, 1f));
            // Once shattered, the collider stays solid rather than becoming a trigger, and the
            // renderer is off while the pieces show.
            Assert.False(prop.collider.isTrigger);
            Assert.False(prop.renderer.enabled);

            // After 3.1 s the prop has been destroyed, which Unity's overloaded equality reports
            // as == null.
            EngineHost.RunSeconds(3.1f);
            Assert.True(prop == null);
        }
    }

    // A minion as its prefab holds it: a parent, the script's object with body and weak-spot boxes, the culling
    // child, the animated model and the effect spots. It faces right at x.
    static Animator Minion(TestLevel level, System.Type kind, float x)
    {
        // The model's Animator is captured out of the Construct callback and returned, so tests
        // can read the minion's death bools.
        Animator model = null;
        EngineHost.Construct(() =>
        {
            Transform root = new GameObject("Minion").transform;
            root.position = new Vector3(x, 0f, 0f);
            Transform logic = TestLevel.Child(root, "Logic", Vector3.zero);
            TestLevel.Child(logic, "vFX", Vector3.zero).gameObject.AddComponent<ParticleSystem>();
            model = TestLevel.Child(logic, "Model", Vector3.zero).gameObject.AddComponent<Animator>();
            model.gameObject.AddComponent<Animation>();
            // Body and WeakSpot are placed in world space at x before they are parented. The weak
            // spot sits above the body at y = 1.2 and is twice as wide, and only Body carries the
            // Enemy tag.
            GameObject body = TestLevel.Box("Body", new Vector3(x, 0.5f, 0f), new Vector3(0.8f, 1f, 1f), "Enemy", true);
            body.transform.parent = logic;
            GameObject weakSpot = TestLevel.Box("WeakSpot", new Vector3(x, 1.2f, 0f), new Vector3(1.6f, 0.4f, 1f), "Untagged", true);
            weakSpot.transform.parent = logic;
            GameObject culling = TestLevel.Child(logic, "Culling", Vector3.zero).gameObject;
            culling.AddComponent<LogicCulling>();
            Component enemy = logic.gameObject.AddComponent(kind);
            // Fields are matched by name among the kind's public fields, so each enemy class
            // receives only the references it declares. MinionModel and CarroModel both receive
            // the model's transform.
            foreach (FieldInfo field in kind.GetFields())
            {
                if (field.Name == "Body") field.SetValue(enemy, body.transform);
                if (field.Name == "WeakSpot") field.SetValue(enemy, weakSpot.transform);
                if (field.Name == "Culling") field.SetValue(enemy, culling);
                if (field.Name == "MinionModel" || field.Name == "CarroModel") field.SetValue(enemy, model.transform);
            }
            TestLevel.Fill(enemy, level.Fx, TestLevel.Child(logic, "Effect", Vector3.zero));
        });
        return model;
    }
}
