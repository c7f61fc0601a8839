/*
 * Builds small levels from the game's own components, runs the hero through them and checks what
 * the level manager, GameManager and the in-game menu record. Covered are collected vinyls and
 * pickups, hits, death and the retry or exit that follows, resets when the level starts again, and
 * the end-level window and saved best score. The static helpers at the bottom build level objects
 * inside EngineHost.Construct, placed along x ahead of the hero, who starts at the origin.
 * GameManager is a process-wide singleton, so tests that change its totals or the save put them
 * back, either directly or through KeepingTheSave.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// The level manager at work: collecting, hits and death, the level objects' reset and the finish, each from its
// start in a level built with the game's classes.
[Collection("Game")]
public class LevelTests
{
    [Fact]
    public void HeroCollectsVinylsTheVesselsVinylTheIdolAndAConsumable()
    {
        // The global vinyl total and magnet count outlive each test, so they are read here and
        // written back after the level is disposed.
        int total = GameManager.Instance.VinylsCollected;
        int magnets = GameManager.Instance.C_MagnetLeft;
        using (TestLevel level = new TestLevel(Vector3.zero, true))
        {
            MainMenuManager menu = GameManager.Instance.MenuManager;
            EngineHost.Construct(() =>
            {
                // Loose vinyls sit at 2 and 3, the vessel holding the third vinyl at 5, the idol
                // at 7 and a Magnet consumable at 8. At Play the level counts 3 vinyls.
                Vinyl(level, 2f);
                Vinyl(level, 3f);
                Vessel(level, 5f);
                Pickup<PegasusIdol>(level, 7f);
                Pickup<CollectableConsumable>(level, 8f).consumableType = CollectableConsumable.ConsumableType.Magnet;
            });
            level.Play();
            // The idol medal's sprite before pickup is kept, to check that the next start restores
            // it.
            string idol = menu.InGameMedals[2].spriteName;
            Assert.Equal(3, level.Manager.Score.VinylsInLevel);

            Assert.True(TestLevel.RunUntil(() => level.Manager.Score.VinylsCollected == 2, 2f));
            EngineHost.Frame();
            // The HUD is read a frame after the second vinyl and shows the count padded to two
            // digits.
            Assert.Equal("02", menu.currentTotalVinyls.text);
            Assert.False(level.Manager.Score.AllVinyls);

            // The vessel breaks under the attack and its vinyl, the last one, is collected.
            Assert.True(TestLevel.RunUntil(() => level.HeroAt.x >= 4.2f, 1f));
            level.Attack();
            Assert.True(TestLevel.RunUntil(() => level.Manager.Score.VinylsCollected == 3, 1f));
            Assert.True(level.Manager.Score.AllVinyls);
            Assert.Equal(total + 3, GameManager.Instance.VinylsCollected);

            // Running to x = 9 passes both the idol and the consumable, and the Magnet pickup
            // raises C_MagnetLeft by one.
            Assert.True(TestLevel.RunUntil(() => level.HeroAt.x >= 9f, 2f));
            Assert.True(level.Manager.Score.PegasusFound);
            Assert.Equal("medalla-caballo", menu.InGameMedals[2].spriteName);
            Assert.True(menu.InGameMedalsFx[2].activeSelf);
            Assert.Equal(magnets + 1, GameManager.Instance.C_MagnetLeft);
            Assert.Equal("03", menu.currentTotalVinyls.text);

            // The next start shows the idol's medal as before it was found.
            level.Manager.PrepareStartLevel();
            Assert.Equal(idol, menu.InGameMedals[2].spriteName);
            Assert.False(menu.InGameMedalsFx[2].activeSelf);
        }
        GameManager.Instance.VinylsCollected = total;
        GameManager.Instance.C_MagnetLeft = magnets;
    }

    [Fact]
    public void AVinylTouchedByTheMagnetAndThenByTheHeroCountsOnce()
    {
        int total = GameManager.Instance.VinylsCollected;
        using (TestLevel level = new TestLevel(Vector3.zero))
        {
            EngineHost.Construct(() => Vinyl(level, 2f));
            level.Play();
            // The magnet is a kinematic trigger built on the vinyl's spot after Play, so one frame
            // collects the vinyl through it. When the hero passes x = 2 later, the vinyl must not
            // count again, either in the level or in the global total.
            EngineHost.Construct(() => TestLevel.Box("VinylMagnet", new Vector3(2f, 1f, 0f), Vector3.one, "Untagged", true).AddComponent<Rigidbody>().isKinematic = true);
            EngineHost.Frame();
            Assert.Equal(1, level.Manager.Score.VinylsCollected);

            Assert.True(TestLevel.RunUntil(() => level.HeroAt.x >= 3f, 1f));
            Assert.Equal(1, level.Manager.Score.VinylsCollected);
            Assert.Equal(total + 1, GameManager.Instance.VinylsCollected);
        }
        GameManager.Instance.VinylsCollected = total;
    }

    [Fact]
    public void ArmouredHitCostsTheIntactMedalAndTheArmourTheNextHitKillsAndRetryReloadsTheLevel()
    {
        using (TestLevel level = new TestLevel(Vector3.zero, true))
        {
            MainMenuManager menu = GameManager.Instance.MenuManager;
            // Spikes at x = 3 lie on the hero's path, so he runs into them without any input.
            EngineHost.Construct(() => Spikes(3f));
            level.Play();
            string heart = menu.InGameMedals[0].spriteName;
            Assert.True(TestLevel.RunUntil(() => !GameManager.Instance.Armored, 2f));
            Assert.False(level.Manager.Score.Intact);
            Assert.Equal("medalla-corazon-black", menu.InGameMedals[0].spriteName);
            Assert.True(menu.InGameMedalsFx[0].activeSelf);
            // The last analytics event is the hit, logged with Killed = false because the armour
            // absorbed it.
            FlurryAgent.LoggedEvent hit = FlurryAgent.Instance.Events.Last();
            Assert.Equal("PLAYER HITTED", hit.Name);
            Assert.Equal("false", hit.Parameters["Killed"]);
            Assert.True(level.Manager.IsPlayerAlive());

            // The 0.6 s pause lets the next hit count; the invulnerability test shows that a
            // second hit right after the first is ignored.
            EngineHost.RunSeconds(0.6f);
            // The killing hit knocks him back into a wall, which gives a hit hero control back, but not a dying one.
            EngineHost.Construct(() => TestLevel.Box("Wall", level.HeroAt + new Vector3(-2.5f, 5f, 0f), new Vector3(1f, 10f, 4f)));
            level.Hero.HitPlayer("Minion", level.HeroAt);
            Assert.False(level.Manager.IsPlayerAlive());
            Assert.Equal("true", FlurryAgent.Instance.Events.Last().Parameters["Killed"]);
            level.Animator.CrossFade("Hit", 0.1f);
            Assert.True(TestLevel.RunUntil(() => level.Physics.IsOnWall(), 1f));
            Assert.False(level.Hero.HasControl());

            PauseWindow retry = (PauseWindow)menu.RetryPanel;
            // The panel counts as ready once it is active and its first tween has finished, so
            // TryRetry is called only on a fully opened window.
            Assert.True(TestLevel.RunUntil(() => retry.IsActive && !retry.tweens[0].enabled, 5f));
            Assert.True(level.Hero.IsDead());
            LevelManager first = level.Manager;
            int events = FlurryAgent.Instance.Events.Count;
            // Retry must load a fresh LevelManager and log LEVEL LOAD with Retry = True. It must
            // also restore the armour, the intact medal and the heart sprite.
            retry.TryRetry();
            Assert.True(TestLevel.RunUntil(() => menu.InGamePanel.IsActive, 3f));
            Assert.Equal("True", FlurryAgent.Instance.Events.Skip(events).Single(e => e.Name == "LEVEL LOAD").Parameters["Retry"]);
            Assert.NotSame(first, level.Manager);
            Assert.Same(level.Manager, GameManager.Instance.LevelManager);
            Assert.True(GameManager.Instance.Armored && level.Manager.Score.Intact && level.Manager.IsPlayerAlive());
            Assert.False(retry.gameObject.activeSelf);
            Assert.Equal(heart, menu.InGameMedals[0].spriteName);
            Assert.False(menu.InGameMedalsFx[0].activeSelf);
        }
    }

    [Fact]
    public void APitKillsEvenWithArmourAndExitReturnsToTheMap()
    {
        using (TestLevel level = new TestLevel(Vector3.zero, true))
        {
            MainMenuManager menu = GameManager.Instance.MenuManager;
            // The Void trigger at x = 3 must kill outright even with armour on: the armour goes
            // and death follows within 0.6 s.
            EngineHost.Construct(() => TestLevel.Box("Pit", new Vector3(3f, 1f, 0f), new Vector3(1f, 2f, 2f), "Untagged", true).AddComponent<Void>());
            level.Play();
            Assert.True(TestLevel.RunUntil(() => !GameManager.Instance.Armored, 2f));
            Assert.True(TestLevel.RunUntil(() => level.Hero.IsDead(), 0.6f));
            Assert.False(level.Manager.IsPlayerAlive());

            PauseWindow retry = (PauseWindow)menu.RetryPanel;
            Assert.True(TestLevel.RunUntil(() => retry.IsActive && !retry.tweens[0].enabled, 3f));
            // Exit must return to the map scene mundo-1 and clear GameManager's LevelManager.
            retry.TryExit();
            Assert.True(TestLevel.RunUntil(() => menu.SelectLevelPanel.IsActive, 4f));
            Assert.Equal("mundo-1", Application.loadedLevelName);
            Assert.Null(GameManager.Instance.LevelManager);
        }
    }

    [Fact]
    public void ALauncherFiresTheRowsOfItsActiveEmittersOnceAndItsRockHitsTheHero()
    {
        using (TestLevel level = new TestLevel(Vector3.zero).Play())
        {
            ProjectileLauncherAdventure launcher = null;
            EngineHost.Construct(() =>
            {
                // The launcher at x = 2 gets two emitters, Emmiter0 switched off and Emmiter1 10
                // units further on, and a two-entry emmiters array.
                launcher = TestLevel.Box("Launcher", new Vector3(2f, 1f, 0f), new Vector3(1f, 2f, 2f), "Untagged", true).AddComponent<ProjectileLauncherAdventure>();
                launcher.emiters_parent = TestLevel.Child(launcher.transform, "Emiters", Vector3.zero);
                TestLevel.Child(launcher.emiters_parent, "Emmiter0", Vector3.zero).gameObject.SetActive(false);
                TestLevel.Child(launcher.emiters_parent, "Emmiter1", new Vector3(10f, 0f, 0f));
                launcher.emmiters = new[] { new Vector2(1f, 0.2f), new Vector2(2f, 0.2f) };
                launcher.ProjectileVelocity = -10f;
                launcher.emitter = launcher.gameObject.AddComponent<FxEmitter>();
                // The projectile is registered as a resource, so ProjectileBase is the object
                // Resources.Load returns for Test/Rock.
                EngineHost.RegisterResource("Test/Rock", () =>
                {
                    ProjectileAdventure rock = TestLevel.Box("Rock", Vector3.zero, Vector3.one * 0.5f, "Untagged", true).AddComponent<ProjectileAdventure>();
                    rock.roca = TestLevel.Child(rock.transform, "Roca", Vector3.zero).gameObject;
                    rock.roca.AddComponent<MeshRenderer>();
                    TestLevel.Fill(rock, level.Fx, rock.transform);
                    return rock.gameObject;
                });
                launcher.ProjectileBase = Resources.Load("Test/Rock") as GameObject;
            });
            // The launcher must disable itself after firing. Two ProjectileAdventure objects then
            // exist even though Emmiter0 is inactive, and the hero loses his armour within 2 s.
            Assert.True(TestLevel.RunUntil(() => !launcher.enabled, 1f));
            Assert.Equal(2, UnityEngine.Object.FindObjectsOfType(typeof(ProjectileAdventure)).Length);
            Assert.True(TestLevel.RunUntil(() => !GameManager.Instance.Armored, 2f));
        }
    }

    [Fact]
    public void HitsInsideTheInvulnerabilityOrAfterTheLevelEndedAreIgnored()
    {
        using (TestLevel level = new TestLevel(Vector3.zero).Play())
        {
            // Facing left, the hero runs toward negative x, so the positive x velocity checked
            // below is the knockback acting against his facing.
            level.Hero.ForceDirection(-1f);
            EngineHost.RunSeconds(0.3f);
            // The first hit takes the armour. The second, in the same frame, is ignored, so he
            // stays alive.
            level.Hero.HitPlayer("Minion", level.HeroAt);
            Assert.False(GameManager.Instance.Armored);
            level.Hero.HitPlayer("Minion", level.HeroAt);
            Assert.True(level.Manager.IsPlayerAlive());

            // The knockback throws him up and back; the hit clip ending in the air sends him on to the left again.
            EngineHost.RunSeconds(0.1f);
            Assert.True(level.Physics.IsOnAir() && level.Hero.rigidbody.velocity.x > 0f);
            level.Events.OnHittedEnd();
            EngineHost.Frame();
            Assert.True(level.Hero.rigidbody.velocity.x < 0f);

            EngineHost.RunSeconds(0.6f);
            // After PrepareEndLevel, a hit on the unarmoured hero is ignored and he stays alive.
            level.Manager.PrepareEndLevel();
            level.Hero.HitPlayer("Minion", level.HeroAt);
            Assert.True(level.Manager.IsPlayerAlive());
        }
    }

    [Fact]
    public void RegisteredObjectsAndTheLevelsMissionCountersAreResetEachTimeTheLevelStartsAgain()
    {
        using (TestLevel level = new TestLevel(Vector3.zero, MissionCategories.MissionType.Jump_X_times_over_a_level).Play())
        {
            // The counter is set to 4 by hand so that PrepareStartLevel can be seen to zero it.
            level.Counters.total_jumps_in_level_for_mission = 4;
            level.Manager.PrepareStartLevel();
            Assert.Equal(0, level.Counters.total_jumps_in_level_for_mission);

            Vessel vessel = null;
            // The vessel is built after Play at x = 3 and broken from x = 2.2. PrepareStartLevel
            // must reactivate it with its static model showing and Pieces hidden.
            EngineHost.Construct(() => vessel = Vessel(level, 3f).GetComponent<Vessel>());
            Assert.True(TestLevel.RunUntil(() => level.HeroAt.x >= 2.2f, 1f));
            level.Attack();
            Assert.True(TestLevel.RunUntil(() => !vessel.gameObject.activeSelf, 1f));
            level.Manager.PrepareStartLevel();
            Assert.True(vessel.gameObject.activeSelf);
            Assert.True(vessel.StaticModel.activeSelf);
            Assert.False(vessel.transform.Find("Pieces").gameObject.activeSelf);

            // Its reset registered it again, so the next start puts it back again.
            vessel.transform.position = Vector3.zero;
            vessel.gameObject.SetActive(false);
            level.Manager.PrepareStartLevel();
            Assert.True(vessel.gameObject.activeSelf);
            Assert.Equal(new Vector3(3f, 1f, 0f), vessel.transform.position);
        }
    }

    [Fact]
    public void TheGoalCompletesTheLevelSavesItAndTheWindowCountsTheVinylsShowsTheMedalsAndLeadsToPegasus()
    {
        // KeepingTheSave puts back reign 1 level 1's score, the vinyl total and the save file
        // afterwards, because this run writes all three.
        KeepingTheSave(() =>
        {
            GameManager game = GameManager.Instance;
            using (TestLevel level = new TestLevel(Vector3.zero, true))
            {
                EndLevelWindow window = (EndLevelWindow)game.MenuManager.EndLevelPanel;
                EngineHost.Construct(() =>
                {
                    Vinyl(level, 2f);
                    Pickup<PegasusIdol>(level, 4f);
                    Goal(6f);
                });
                level.Play();
                // The goal at 6 comes after the vinyl at 2 and the idol at 4, so the run ends with
                // every vinyl, the idol and no hit. The best score saved for reign 1 level 1 then
                // shows all four flags and one vinyl in the level.
                Assert.True(TestLevel.RunUntil(() => level.Manager.EndLevel, 3f));
                Assert.True(level.Manager.Score.Completed && level.Hero.capado);
                LevelScore best = game.GetLevelScore(1, 1);
                Assert.True(best.Completed && best.AllVinyls && best.Intact && best.PegasusFound);
                Assert.Equal(1, best.VinylsInLevel);

                // The window opens 2 s later, counts the vinyl, shows the three medals and offers Pegasus.
                Assert.True(TestLevel.RunUntil(() => window.IsActive && window.EndLevelPlayPegasusButton.activeSelf, 6f));
                Assert.Equal("01", window.EndLevelVinilusCollectedText.text);
                Assert.True(window.EndLevelVinilusON.gameObject.activeSelf && window.EndLevelIntactusON.gameObject.activeSelf && window.EndLevelPegasusON.gameObject.activeSelf);
                Assert.False(window.EndLevelGoToMenuButton.activeSelf);
                // With the Pegasus button shown, Jump chooses it and loads the Pegasus scene.
                EngineHost.TapButton("Jump");
                Assert.True(TestLevel.RunUntil(() => Application.loadedLevelName == "NEW PEGASUS SCENE", 2f));

                // A new run of the game loads the level completed, so the map opens level 2.
                game.GameLevelProgression[0, 0] = new LevelScore();
                game.LoadGame();
                Assert.True(game.GetLevelScore(1, 1).Completed);
                Assert.Equal(2, game.GetLastLevelUnlocked(1));
            }
        });
    }

    [Theory]
    [InlineData("Jump", false)]
    [InlineData("Attack", true)]
    public void WithoutTheIdolTheEndLevelWindowLeadsToTheMapOrARetry(string button, bool retries)
    {
        KeepingTheSave(() =>
        {
            using (TestLevel level = new TestLevel(Vector3.zero, true))
            {
                MainMenuManager menu = GameManager.Instance.MenuManager;
                EndLevelWindow window = (EndLevelWindow)menu.EndLevelPanel;
                EngineHost.Construct(() => Goal(3f));
                level.Play();
                LevelManager first = level.Manager;
                // The goal is at 3 with no idol, so the window shows the intact medal but neither
                // Pegasus control, and its default is the go-to-map button.
                Assert.True(TestLevel.RunUntil(() => window.IsActive && window.EndLevelIntactusON.gameObject.activeSelf, 6f));
                Assert.False(window.EndLevelPlayPegasusButton.activeSelf || window.EndLevelPegasusON.gameObject.activeSelf);
                Assert.Same(window.EndLevelGoToMenuButton, window.DefaultButton);

                // Jump takes the default and loads the map scene mundo-1. Attack retries,
                // reloading R1L1 with a new LevelManager whose player is alive.
                EngineHost.TapButton(button);
                Assert.True(TestLevel.RunUntil(() => retries ? menu.InGamePanel.IsActive : menu.SelectLevelPanel.IsActive, 5f));
                Assert.Equal(retries ? "R1L1" : "mundo-1", Application.loadedLevelName);
                Assert.Equal(retries, first != level.Manager && level.Manager.IsPlayerAlive());
            }
        });
    }

    [Fact]
    public void TheBestScoreOnlyImprovesAndAnUnfinishedRunKeepsNothing()
    {
        KeepingTheSave(() =>
        {
            GameManager game = GameManager.Instance;
            game.CurrentReign = 1;
            game.CurrentLevel = 1;
            // The stored best has Completed, AllVinyls and PegasusFound set and 3 vinyls, with
            // Intact left unset, so the merge can be seen to add one flag without losing the
            // others.
            game.GameLevelProgression[0, 0] = new LevelScore { Completed = true, AllVinyls = true, PegasusFound = true, VinylsCollected = 3 };
            using (TestLevel level = new TestLevel(Vector3.zero).Play())
            {
                // A run with fewer vinyls, but intact: the medal is added, nothing is taken away.
                level.Manager.Score.VinylsCollected = 1;
                level.Manager.Score.Completed = true;
                level.Manager.PrepareEndLevel();
                LevelScore best = game.GetLevelScore(1, 1);
                Assert.True(best.Completed && best.AllVinyls && best.PegasusFound && best.Intact);
                Assert.Equal(3, best.VinylsCollected);

                // A run that ends unfinished, as a boss's win or a Pegasus flight ends it here, keeps nothing.
                level.Manager.PrepareStartLevel();
                level.Manager.Score.VinylsCollected = 5;
                // PrepareStartLevel begins a run that is never marked Completed, so ending it with
                // 5 vinyls leaves the stored 3.
                level.Manager.PrepareEndLevel();
                Assert.Equal(3, game.GetLevelScore(1, 1).VinylsCollected);
            }
        });
    }

    // Runs a test that saves reign 1's level 1, then puts back its score, the vinyl total and the save file.
    static void KeepingTheSave(Action test)
    {
        GameManager game = GameManager.Instance;
        // The score for reign 1 level 1, the vinyl total and the raw save bytes are taken before
        // the test. The finally block writes all three back even when an assertion throws.
        LevelScore kept = game.GetLevelScore(1, 1);
        int total = game.VinylsCollected;
        byte[] save = File.ReadAllBytes(GameWorld.SaveFile);
        try
        {
            test();
        }
        finally
        {
            File.WriteAllBytes(GameWorld.SaveFile, save);
            game.GameLevelProgression[0, 0] = kept;
            game.VinylsCollected = total;
        }
    }

    // ---- the level's objects, as their prefabs hold them ----

    // A vinyl: the record under a root that carries its culling.
    static GameObject Vinyl(TestLevel level, float x)
    {
        // The root carries LogicCulling at (x, 1, 0), and the collectible Vinyl trigger built by
        // Pickup is its child at the same spot.
        GameObject root = new GameObject("Vinyl");
        root.transform.position = new Vector3(x, 1f, 0f);
        root.AddComponent<LogicCulling>();
        Pickup<Vinyl>(level, x).transform.parent = root.transform;
        return root;
    }

    // A trigger the hero collects, with its effect, its place and its "Collected" sound.
    static T Pickup<T>(TestLevel level, float x) where T : Component
    {
        // After TestLevel.Fill with the level's Fx object, the pickup's FxEmitter is given a
        // one-entry sound list holding Collected.
        T pickup = TestLevel.Box("Pickup", new Vector3(x, 1f, 0f), Vector3.one, "Untagged", true).AddComponent<T>();
        TestLevel.Fill(pickup, level.Fx, level.Fx.transform);
        pickup.GetComponent<FxEmitter>().sounds = Sounds("Collected");
        return pickup;
    }

    // A vessel: the jar with its model, its broken pieces, dust and break, next to the "Culling" spot its vinyl rises
    // from; the vinyl is a prefab.
    static GameObject Vessel(TestLevel level, float x)
    {
        Transform root = new GameObject("VesselRoot").transform;
        // The Culling child sits at the jar's own spot, (x, 1, 0).
        TestLevel.Child(root, "Culling", new Vector3(x, 1f, 0f));
        GameObject jar = TestLevel.Box("Vessel", new Vector3(x, 1f, 0f), new Vector3(1f, 2f, 1f), "Untagged", true);
        jar.transform.parent = root;
        // The jar gets a 0.3 s Break clip, a Dust particle system, its Model as StaticModel and a
        // hidden Pieces child. The reset test finds Pieces by that name.
        jar.AddComponent<Animation>().clip = EngineHost.AnimationClip("Break", 0.3f);
        TestLevel.Child(jar.transform, "Dust", Vector3.zero).gameObject.AddComponent<ParticleSystem>();
        Vessel vessel = jar.AddComponent<Vessel>();
        vessel.HasVinyl = true;
        vessel.StaticModel = TestLevel.Child(jar.transform, "Model", Vector3.zero).gameObject;
        TestLevel.Child(jar.transform, "Pieces", Vector3.zero).gameObject.SetActive(false);
        jar.AddComponent<FxEmitter>().sounds = Sounds("Break1");
        // The vinyl prefab is registered under Test/Vinyl, built at x = 0 and loaded back as
        // prefabVinyl.
        EngineHost.RegisterResource("Test/Vinyl", () => Vinyl(level, 0f));
        vessel.prefabVinyl = Resources.Load("Test/Vinyl") as GameObject;
        return jar;
    }

    // Spikes whose hurting trigger hits the hero.
    static void Spikes(float x)
    {
        Transform spikes = new GameObject("Spikes").transform;
        spikes.position = new Vector3(x, 0f, 0f);
        // The Hurt trigger, 2 units tall at x, carries PlayerImpact and is parented under the
        // Spikes root.
        TestLevel.Box("Hurt", new Vector3(x, 1f, 0f), new Vector3(0.5f, 2f, 2f), "Untagged", true).AddComponent<PlayerImpact>().transform.parent = spikes;
    }

    // The goal: its trigger, the finish animation and the fireworks.
    static void Goal(float x)
    {
        EndLevel goal = TestLevel.Box("EndLevel", new Vector3(x, 1f, 0f), new Vector3(1f, 2f, 2f), "Untagged", true).AddComponent<EndLevel>();
        // The finish animation and fuegos are children of the trigger, and fuegos starts hidden.
        goal.anim = TestLevel.Child(goal.transform, "Finish", Vector3.zero).gameObject.AddComponent<Animation>();
        goal.fuegos = TestLevel.Child(goal.transform, "Fireworks", Vector3.zero).gameObject;
        goal.fuegos.SetActive(false);
    }

    static FXSoundList Sounds(string name)
    {
        // Each list holds one FxSound with a 0.5 s clip of the given name.
        return new FXSoundList { SoundList = new List<FxSound> { new FxSound { Name = name, Clip = EngineHost.AudioClip(name, 0.5f) } } };
    }
}
