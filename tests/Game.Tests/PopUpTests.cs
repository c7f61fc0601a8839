/*
 * Tests the menu's pop-up queue and the in-level key hints. Jump_X_times missions are completed
 * and messages sent one after another. Each card shows, hides, and the next waits while the one
 * before is hidden but still queued. IsShowingPopUps stays true until the queue is empty. A second
 * test builds two IngameKeyTutorial hints and checks they show the bound keys after a keyboard
 * press and hide after a pad button.
 */
using UnityEngine;
using Xunit;

[Collection("Game")]
public class PopUpTests
{
    [Fact]
    public void CompletedMissionsAndMessagesPopUpOneAfterAnother()
    {
        GameWorld.Fresh();
        // The run's missions object is kept outside KeepingTheSave and put back after it, so the
        // test missions never stay in the game.
        MissionsProgresionData missions = MissionsManager.Instance.missionsData;
        SaveTests.KeepingTheSave(() =>
        {
            EngineHost.LoadScene(GameHost.MenuScene);
            EngineHost.RunSeconds(1f);
            MainMenuManager menu = GameManager.Instance.MenuManager;
            // The card's UIWindow sits two levels above MissionPopUp, and its activeSelf tells
            // whether the card is on screen.
            UIWindow popUp = menu.MissionPopUp.transform.parent.parent.GetComponent<UIWindow>();
            MissionsManager.Instance.missionsData = new MissionsProgresionData { missionPack = new MissionPack() };
            string[] names = { "FIRST JUMP", "ONE MORE JUMP", "TWO JUMPS" };
            for (int i = 0; i < 3; i++)
            {
                Mission mission = MissionsManager.Instance.missionsData.missionPack.Missions[i];
                mission.mission_type = MissionCategories.MissionType.Jump_X_times;
                // The values 1, 1 and 2 mean one jump completes the first two missions and a
                // second jump completes the third.
                mission.value = i < 2 ? 1 : 2;
                mission.ID_Description = names[i];
            }

            // One jump completes two missions: the first pop-up shows, the second waits for it.
            MissionsManager.Instance.Setter_Jump_X_times();
            EngineHost.Frame();
            Assert.True(popUp.IsActive);
            Assert.Equal("FIRST JUMP", menu.MissionPopUp.MissionName.text);
            // After 3.5 seconds the first card has hidden, but the waiting second mission keeps
            // the queue busy.
            EngineHost.RunSeconds(3.5f);
            Assert.False(popUp.gameObject.activeSelf);
            Assert.True(menu.IsShowingPopUps());

            // A mission completed while the first card is hidden but still queued waits its turn too.
            MissionsManager.Instance.Setter_Jump_X_times();
            EngineHost.Frame();
            Assert.False(popUp.gameObject.activeSelf);
            // The second card appears after 3.6 more seconds. Each later card then takes 7
            // seconds, and 7 more empty the queue.
            EngineHost.RunSeconds(3.6f);
            Assert.True(popUp.IsActive);
            Assert.Equal("ONE MORE JUMP", menu.MissionPopUp.MissionName.text);
            EngineHost.RunSeconds(7f);
            Assert.True(popUp.IsActive);
            Assert.Equal("TWO JUMPS", menu.MissionPopUp.MissionName.text);
            EngineHost.RunSeconds(7f);
            Assert.False(popUp.gameObject.activeSelf);
            Assert.False(menu.IsShowingPopUps());

            // So does a message sent while the one before it is hidden but still queued.
            menu.ShowMessagePopUp("FIRST MESSAGE");
            EngineHost.RunSeconds(3.5f);
            Assert.False(menu.NotificationWindow.gameObject.activeSelf);
            // NEXT MESSAGE arrives while FIRST MESSAGE is hidden but still queued, so the window
            // stays closed this frame and opens 3.6 seconds later.
            menu.ShowMessagePopUp("NEXT MESSAGE");
            EngineHost.Frame();
            Assert.False(menu.NotificationWindow.gameObject.activeSelf);
            EngineHost.RunSeconds(3.6f);
            Assert.True(menu.NotificationWindow.IsActive);
            Assert.Equal("NEXT MESSAGE", menu.NotificationWindow.Message.text);
            EngineHost.RunSeconds(7f);
            Assert.False(menu.IsShowingPopUps());
            Assert.Empty(EngineHost.Errors);
        });
        MissionsManager.Instance.missionsData = missions;
    }

    [Fact]
    public void TheKeyHintsShowTheBoundKeysWhileTheLastInputIsTheKeyboard()
    {
        // PauseTests.InLevel puts the game in a level. FreshProgress at the end resets the
        // progress used there.
        PauseTests.InLevel();
        IngameKeyTutorial jump = null, attack = null;
        EngineHost.Construct(() =>
        {
            jump = Hint("JumpHint", true);
            attack = Hint("AttackHint", false);
        });
        EngineHost.Frame();
        // Before any input, neither hint shows its key.
        Assert.False(jump.label.enabled || jump.sprite.enabled || attack.label.enabled);

        // A keyboard key makes the keyboard the last input. Each hint then shows the key bound to
        // its action: Space for jump, LeftControl for attack.
        EngineHost.TapKey(KeyCode.Space);
        EngineHost.Frame();
        Assert.True(jump.label.enabled && jump.sprite.enabled && attack.label.enabled && attack.sprite.enabled);
        Assert.Equal("Space", jump.label.text);
        Assert.Equal("LeftControl", attack.label.text);

        // A pad button moves the last input away from the keyboard and hides both hints again.
        EngineHost.TapButton("Jump");
        EngineHost.Frame();
        Assert.False(jump.label.enabled || jump.sprite.enabled || attack.label.enabled);
        Assert.Empty(EngineHost.Errors);
        TestScenes.FreshProgress();
    }

    // A tutorial prompt of the level with the key beside it.
    static IngameKeyTutorial Hint(string name, bool jump)
    {
        IngameKeyTutorial hint = new GameObject(name).AddComponent<IngameKeyTutorial>();
        // jumpButton picks which bound key the label shows; false gives the attack key.
        hint.jumpButton = jump;
        hint.label = new GameObject("Key").AddComponent<UILabel>();
        hint.sprite = new GameObject("KeyFrame").AddComponent<UISprite>();
        // The label and its frame are parented under the hint object.
        hint.label.transform.parent = hint.sprite.transform.parent = hint.transform;
        return hint;
    }
}
