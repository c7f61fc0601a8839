/*
 * Checks the events the game sends to FlurryAgent.Instance. Each test notes how many events were
 * logged before it acts and reads only the ones after, so events from earlier tests don't count.
 * Scenes are built inside EngineHost.Construct and then run frame by frame.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

[Collection("Game")]
public class AnalyticsTests
{
    static List<FlurryAgent.LoggedEvent> EventsSince(int first)
    {
        // Skips the events logged before the given count and keeps the rest in order.
        return FlurryAgent.Instance.Events.Skip(first).ToList();
    }

    [Fact]
    public void LevelLoadsPausesAndResumesReachFlurryInTheSessionTheGameStarted()
    {
        GameWorld.Fresh();
        FlurryAgent flurry = FlurryAgent.Instance;
        GameManager game = GameManager.Instance;
        Assert.True(flurry.SessionOpen && flurry.debug_mode);
        Assert.Equal("XXXXXXXXXXXXXXXXXXXXXXX", flurry.ApiKey);
        int first = flurry.Events.Count;
        NGUITEST_UIButtonGhangeLevel button = null;
        EngineHost.Construct(() =>
        {
            button = new GameObject("Level5").AddComponent<NGUITEST_UIButtonGhangeLevel>();
            button.reign = 2;
            button.level = 5;
        });

        // Pausing stops time. The button's OnClick then resumes and loads R2L5, and the retry load
        // of R2L6 follows, giving the six events in the order asserted below.
        game.PauseGame();
        Assert.Equal(0f, Time.timeScale);
        button.SendMessage("OnClick");
        game.retry = true;
        game.LoadLevel(2, 6);

        List<FlurryAgent.LoggedEvent> events = EventsSince(first);
        Assert.Equal(new[] { "Game Paused", "Game Resumed", "load level: R2L5", "LEVEL LOAD", "load level: R2L6", "LEVEL LOAD" },
            events.Select(e => e.Name));
        Assert.All(events, e => Assert.True(e.InSession));
        Assert.Equal(1f, Time.timeScale);
        // Each load's details ride on the LEVEL LOAD event after its name event: index 3 belongs
        // to R2L5 and index 5 to the retry.
        Assert.Equal("5", events[3].Parameters["Level"]);
        Assert.Equal("2", events[3].Parameters["World"]);
        Assert.Equal("False", events[3].Parameters["Retry"]);
        Assert.Equal("6", events[5].Parameters["Level"]);
        Assert.Equal("True", events[5].Parameters["Retry"]);
        // The retry flag is cleared once the retried load is logged.
        Assert.False(game.retry);
        // Resets the current level so later tests start from reign 1, level 1.
        game.CurrentReign = 1;
        game.CurrentLevel = 1;
    }

    [Fact]
    public void APlayerHitByAHazardIsSentWithTheHazardItsPlaceAndNotKilledWhileArmoured()
    {
        GameWorld.Fresh();
        int first = FlurryAgent.Instance.Events.Count;
        Vector3 place = new Vector3(2f, 1f, 0f);
        EngineHost.Construct(() =>
        {
            new GameObject("Level").AddComponent<LevelManager>();
            GameObject player = new GameObject("Player");
            player.tag = "Player";
            player.transform.position = place;
            player.AddComponent<BoxCollider>();
            // Without gravity the player stays at the spikes' place, so the trigger keeps
            // overlapping and the logged Position equals place.
            player.AddComponent<Rigidbody>().useGravity = false;
            player.AddComponent<FxEmitter>();
            player.AddComponent<PlatformerPhysics>();
            AnimationController animation = player.AddComponent<AnimationController>();
            animation.animatedPlayerModel = Child("Model", player).transform;
            animation.animatedPlayerModel.gameObject.AddComponent<Animator>();
            Child("Bip01", animation.animatedPlayerModel.gameObject);
            animation.GetHitEffect = Child("HitEffect", player);
            CharController controller = player.AddComponent<CharController>();
            // The armour is in place, which is why the hit is logged with Killed as false.
            controller.armor = Child("Armor", player).transform;
            controller.armorBreakable = Child("ArmorPieces", player).transform;
            controller.armorEffect = Child("ArmorEffect", player).transform;

            GameObject spikes = new GameObject("Spikes");
            spikes.transform.position = place;
            // The trigger sits on a child, yet the event names the parent, Spikes, as the actor.
            GameObject hurt = Child("Hurt", spikes);
            hurt.AddComponent<BoxCollider>().isTrigger = true;
            hurt.AddComponent<PlayerImpact>();
        });

        EngineHost.RunFrames(3);

        FlurryAgent.LoggedEvent hit = Assert.Single(EventsSince(first));
        Assert.Equal("PLAYER HITTED", hit.Name);
        Assert.Equal("Spikes", hit.Parameters["Actor"]);
        Assert.Equal(place.ToString(), hit.Parameters["Position"]);
        Assert.Equal("false", hit.Parameters["Killed"]);
        Assert.True(hit.InSession);
    }

    /// <summary>
    /// Parents the new object and zeroes its local position so it starts at its parent's place;
    /// this is what puts the Hurt trigger on the player.
    /// </summary>
    static GameObject Child(string name, GameObject parent)
    {
        GameObject child = new GameObject(name);
        child.transform.parent = parent.transform;
        child.transform.localPosition = Vector3.zero;
        return child;
    }
}
