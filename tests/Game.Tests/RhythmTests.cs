using System;
using System.Linq;
using UnityEngine;
using Xunit;

// The rhythm game (OuendanManager and its buttons) on the grunt's level, started and subscribed to as a fight does.
[Collection("Game")]
public class RhythmTests : IDisposable
{
    public void Dispose()
    {
        TestScenes.FreshProgress();
    }

    // A fight listening to the rhythm game.
    class Subscriber : MonoBehaviour
    {
        public int finished;

        void OuendanSequenceFinished(OuendanManager.OuendanFighters fighter)
        {
            finished++;
        }
    }

    static OuendanManager Started(out Subscriber subscriber)
    {
        GruntController grunt = null;
        BossScenes.PlayLevel(1, 14, "GRUNT", () => grunt = BossScenes.Grunt());
        subscriber = new GameObject("Fight").AddComponent<Subscriber>();
        grunt.ouendanManager.ActivatePerseo1();
        grunt.ouendanManager.StartGame(subscriber.gameObject, true);
        return grunt.ouendanManager;
    }

    [Fact]
    public void StartGameShowsEachButtonOnItsBeatAndRightPressesScoreAPerfectHundred()
    {
        OuendanManager m = Started(out Subscriber subscriber);
        Assert.Same(GameManager.Instance.MenuManager.transform.parent, m.transform.parent);

        // Pad buttons, arrow keys and touches all hit, and the last, held on its arrow key, scores; each button shows
        // on its own tick, the next ones wait.
        TapButton[] buttons = m.ouendanButtonsP1;
        for (int i = 0; i < buttons.Length; i++)
        {
            BossScenes.RunUntil(() => buttons[i].gameObject.activeSelf);
            Assert.Equal((m.start_tick_P1 + i).ToString(), m.label.text);
            Assert.DoesNotContain(buttons.Skip(i + 1), b => b.gameObject.activeSelf);
            BossScenes.Hit(buttons[i], i % 3);
            Assert.Equal(60f + 10 * i, m.GetPerseoScore());
        }

        Assert.True(OuendanManager.SequencePerfet);
        Assert.Equal(1, subscriber.finished);
        EngineHost.RunSeconds(1);
        Assert.DoesNotContain(buttons, b => b.gameObject.activeSelf);
        Assert.Equal("100 / 50", m.scorelabel.text);
        Assert.Empty(EngineHost.Errors);
    }
    [Fact]
    public void AMissOrAPressWithNoTargetCostsAPointAndKeepsTheSequenceAtMostNinetyEight()
    {
        OuendanManager m = Started(out Subscriber subscriber);
        BossScenes.Play(m.ouendanButtonsP1);
        // The second shows its buttons in pairs, played by touch: the held one scores too.
        m.TimeScaleP2 = new[] { 0, 0, 2, 2, 4 };
        m.ActivatePerseo2();
        BossScenes.RunUntil(() => m.ouendanButtonsP2[0].gameObject.activeSelf);
        Assert.True(m.ouendanButtonsP2[1].gameObject.activeSelf);
        foreach (TapButton button in m.ouendanButtonsP2)
        {
            BossScenes.Hit(button, 2);
        }
        Assert.Equal(100f, m.GetPerseoScore());
        Assert.True(OuendanManager.SequencePerfet);

        // B with only A on screen, then A (with no arrows) left to pass its beats: one point each, and the cap drops to 98.
        m.ActivatePerseo3();
        TapButton[] third = m.ouendanButtonsP3;
        BossScenes.RunUntil(() => third[0].gameObject.activeSelf);
        EngineHost.TapButton("B");
        Assert.Equal(98f, m.GetPerseoScore());
        BossScenes.RunUntil(() => !third[0].gameObject.activeSelf);
        Assert.Equal(97f, m.GetPerseoScore());
        foreach (TapButton button in third.Skip(1).Take(3))
        {
            BossScenes.Hit(button);
        }
        Assert.Equal(98f, m.GetPerseoScore());

        // The held one, let go by touch before its beats are up, costs a point.
        TapButton held = third[4];
        BossScenes.RunUntil(() => held.gameObject.activeSelf);
        Transform touch = held.transform.Find("Touch");
        touch.SendMessage("OnPress", true);
        EngineHost.RunSeconds(0.5f);
        Assert.True(held.gameObject.activeSelf);
        touch.SendMessage("OnPress", false);
        EngineHost.RunFrames(2);
        Assert.False(held.gameObject.activeSelf);
        Assert.Equal(97f, m.GetPerseoScore());
        Assert.False(OuendanManager.SequencePerfet);
        Assert.Equal(3, subscriber.finished);
    }

    [Fact]
    public void WithoutAMenuTheRoundStartsByItselfAndAPressWithNoTargetStillCostsAPoint()
    {
        GameWorld.Fresh();
        OuendanManager m = null;
        EngineHost.Construct(() => m = BossScenes.Rhythm(false, new[] { 2, 2, 2 }, null));
        m.ActivatePerseo1();
        BossScenes.RunUntil(() => m.ouendanButtonsP1[0].gameObject.activeSelf);
        EngineHost.TapButton("B");
        Assert.Equal(49f, m.GetPerseoScore());
        BossScenes.Play(m.ouendanButtonsP1);
        Assert.Equal(98f, m.GetPerseoScore());
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void StartPausesTheBeatAndTheMusicAndStartAgainResumesThem()
    {
        OuendanManager m = Started(out Subscriber subscriber);
        MainMenuManager menu = GameManager.Instance.MenuManager;
        AudioSource music = m.GetComponent<AudioSource>();
        BossScenes.RunUntil(() => m.ouendanButtonsP1[0].gameObject.activeSelf);
        Assert.True(music.isPlaying);

        EngineHost.TapButton("Start");
        EngineHost.Frame();
        Assert.True(menu.PausePanelOuendan.IsActive);
        Assert.False(music.isPlaying);
        string tick = m.label.text;
        float at = music.time;
        EngineHost.RunSeconds(2);
        Assert.Equal(tick, m.label.text);
        Assert.True(m.ouendanButtonsP1[0].gameObject.activeSelf);

        EngineHost.TapButton("Start");
        EngineHost.RunFrames(2);
        Assert.False(menu.PausePanelOuendan.IsActive);
        Assert.True(music.isPlaying);
        Assert.Equal(at, music.time, 1);
        BossScenes.Play(m.ouendanButtonsP1);
        Assert.Equal(100f, m.GetPerseoScore());
    }
}
