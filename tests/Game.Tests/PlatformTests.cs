/*
 * Tests how the game works with the console platform layer. The areas covered are the stats
 * singleton, bundle download through WWW, sign-in through the account picker, chunks that gate
 * levels, lost controllers and users, resume, FotXboxStorage and the plugin's storage and log
 * examples. Each test starts from GameWorld.Fresh() and moves time with EngineHost.Frame,
 * RunSeconds or RunFrames, because coroutines and platform events are handled only when frames
 * run. ChooseNewAccount sets up the answer of the next picker, and SignIn then launches that
 * picker through the game. Tests that change singleton state put the earlier values back before
 * they end.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Users;
using Utils;
using Xunit;

[Collection("Game")]
public class PlatformTests
{
    // An account on the console, chosen at the account picker that the next sign-in request shows.
    static int ChooseNewAccount(string gamertag)
    {
        int id = UsersManager.HostAddAccount(gamertag);
        // Choosing alone signs nobody in. A test that needs the user current must still launch the
        // picker or call RequestSignIn, as SignIn and the storage tests do.
        UsersManager.HostChooseAccount(id);
        return id;
    }

    // The game's Xbox session: a new account signed in through the game's account picker.
    static int SignIn(string gamertag)
    {
        int id = ChooseNewAccount(gamertag);
        // Going through FoTUsersManager means the game's own sign-in handling runs: the current
        // user, gamer tag, picture and a reload of the save, as the picker test checks.
        FoTUsersManager.Instance.LaunchAccountPicker();
        return id;
    }

    // Scene 0, past its opening fade.
    static MainMenuManager Menu()
    {
        EngineHost.LoadScene(GameHost.MenuScene);
        // One second covers the opening fade, after which GameManager.Instance.MenuManager is the
        // loaded menu.
        EngineHost.RunSeconds(1f);
        return GameManager.Instance.MenuManager;
    }

    [Fact]
    public void StatsManagerIsOneInstanceWhoseCountersKeepWhatTheyCount()
    {
        GameWorld.Fresh();
        StatsManager stats = StatsManager.Instance;
        // The starting counters are kept so they can be put back at the end, since the singleton
        // outlives this test.
        int jumps = stats.total_jumps, deaths = stats.total_deaths;

        // The counters are changed through Instance while the asserts read the local, so
        // Assert.Same below also shows both are one object. For example, jumps 10 and deaths 4
        // must come back from SaveStats then LoadStats as 11 and 6.
        StatsManager.Instance.total_jumps++;
        StatsManager.Instance.total_deaths += 2;
        stats.SaveStats();
        stats.LoadStats();

        Assert.Same(stats, StatsManager.Instance);
        Assert.Equal(jumps + 1, stats.total_jumps);
        Assert.Equal(deaths + 2, stats.total_deaths);
        stats.total_jumps = jumps;
        stats.total_deaths = deaths;
    }

    [Fact]
    public void DownloadAssetBundleRunsThroughWwwAndReportsProgress()
    {
        GameWorld.Fresh();
        string bundle = Path.Combine(GameWorld.DataPath, "reign1.unity3d");
        File.WriteAllBytes(bundle, new byte[] { 1, 2, 3 });
        // With www cleared, Progress reports -1, its value before any download has started.
        AssetBundleManager.www = null;
        Assert.Equal(-1f, AssetBundleManager.Progress());

        // A bare MonoBehaviour only hosts the coroutine. Starting it runs up to its first yield at
        // once, which is why Progress is already 0 before any frame.
        new GameObject("Bundles").AddComponent<MonoBehaviour>()
            .StartCoroutine(AssetBundleManager.downloadAssetBundle(new Uri(bundle).AbsoluteUri, 1));
        Assert.Equal(0f, AssetBundleManager.Progress());
        // One frame is enough for the file URI download of the three-byte file to end with
        // progress 1 and no error.
        EngineHost.Frame();

        Assert.Equal(1f, AssetBundleManager.Progress());
        Assert.Null(AssetBundleManager.www.error);
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void ADownloadErrorIsRethrownFromTheCoroutine()
    {
        GameWorld.Fresh();
        // AbsoluteUri turns the path into a file URI. The file is never written, so the download
        // cannot open it.
        string missing = new Uri(Path.Combine(GameWorld.DataPath, "missing.unity3d")).AbsoluteUri;
        new GameObject("Bundles").AddComponent<MonoBehaviour>().StartCoroutine(AssetBundleManager.downloadAssetBundle(missing, 1));
        // Nothing is reported before a frame runs. The coroutine rethrows the download error after
        // the WWW ends, and EngineHost gathers it in Errors.
        Assert.Empty(EngineHost.Errors);
        EngineHost.Frame();

        Assert.StartsWith("WWW download: Couldn't open file", Assert.Single(EngineHost.Errors).Message);
    }

    [Fact]
    public void SigningInThroughTheAccountPickerMakesTheUserCurrentAndReloadsTheSave()
    {
        GameWorld.Fresh();
        GameManager game = GameManager.Instance;
        game.SaveGame();
        int saved = game.VinylsCollected;
        int id = ChooseNewAccount("Perseus");
        // The 40 extra vinyls are never saved. Only a reload of the save made just above can bring
        // the count back to saved.
        game.VinylsCollected = saved + 40;

        FoTUsersManager.Instance.LaunchAccountPicker();

        FoTUsersManager users = FoTUsersManager.Instance;
        Assert.Equal(id, users.actualUser);
        Assert.Equal("Perseus", users.GamerTag());
        // The online id is made from the account id: account 3 would give xuid-3.
        Assert.Equal("xuid-" + id, users.actual_OnlineID);
        Assert.True(users.HavePic);
        Assert.Equal(saved, game.VinylsCollected);
    }

    [Fact]
    public void AnInstalledChunkMakesItsLevelAvailableAndTheLevelPanelTradesDownloadingForPlay()
    {
        GameWorld.Fresh();
        GameManager game = GameManager.Instance;
        SignIn("Perseus");
        // The chunk is first passed with false, which leaves reign 2 level 9 unavailable, so the
        // panel shows Downloading until the platform event for the same id arrives.
        game.ChunckInstalled(130, false);
        MainMenuManager menu = Menu();
        game.CurrentReign = 2;
        game.CurrentLevel = 9;
        menu.SelectLevelPanel.Show();
        // Half a second lets the panel finish showing before its buttons are read.
        EngineHost.RunSeconds(0.5f);
        Assert.True(menu.SelectLevelPanel.DownloadingButton.activeSelf);
        Assert.False(menu.SelectLevelPanel.PlayLevelButton.activeSelf);

        // The platform event is handled on the next frame, which both makes the level available
        // and refreshes the panel that is already open.
        PlatformEvents.HostChunkInstalled(130);
        EngineHost.Frame();

        Assert.True(game.IsLevelAvailable(2, 9));
        Assert.True(menu.SelectLevelPanel.PlayLevelButton.activeSelf);
        Assert.False(menu.SelectLevelPanel.DownloadingButton.activeSelf);
        // Reign and level go back to 1 and 1 so later tests do not start on the level chosen here.
        game.CurrentReign = 1;
        game.CurrentLevel = 1;
    }

    [Fact]
    public void ALostControllerAndThenALostUserReachTheMenusPrompts()
    {
        GameWorld.Fresh();
        MainMenuManager menu = Menu();
        int id = SignIn("Perseus");
        // Gamepad 2 becomes the active one, so only its loss should bring up the prompt.
        FoTUsersManager.Instance.SetActiveGamepad(2);

        // Gamepad 1 is not the active pad, so losing it leaves the prompt hidden.
        PlatformEvents.HostGamepadStateChange(1, false);
        EngineHost.Frame();
        Assert.False(menu.ControlerLost.gameObject.activeSelf);
        PlatformEvents.HostGamepadStateChange(2, false);
        EngineHost.Frame();
        Assert.True(menu.ControlerLost.gameObject.activeSelf);

        // Removing the signed-in user swaps the controller prompt for the user-lost prompt and
        // clears the gamer picture.
        UsersManager.HostRemoveUser(id);
        EngineHost.Frame();
        Assert.False(menu.ControlerLost.gameObject.activeSelf);
        Assert.True(menu.UserLost.gameObject.activeSelf);
        Assert.False(FoTUsersManager.Instance.HavePic);
    }

    [Fact]
    public void ResumingWithTheUserSignedInAsksAgainForTheFirstController()
    {
        GameWorld.Fresh();
        MainMenuManager menu = Menu();
        SignIn("Perseus");
        FoTUsersManager.Instance.SetActiveGamepad(1);

        // With a user still signed in, a resume brings up the controller prompt even though no pad
        // was lost, while the user-lost prompt stays hidden.
        PlatformEvents.HostResume(30.0);
        EngineHost.Frame();

        Assert.True(menu.ControlerLost.gameObject.activeSelf);
        Assert.False(menu.UserLost.gameObject.activeSelf);
    }

    [Fact]
    public void AnUnknownAccountAtThePickerShowsPressStartAgainAndKeepsTheUser()
    {
        GameWorld.Fresh();
        MainMenuManager menu = Menu();
        int id = SignIn("Perseus");
        // Once a user is signed in, the splash screen hides its start button.
        GameObject start = ((SplashScreenWindow)menu.SplashScreenPanel).StartButton;
        Assert.False(start.activeSelf);

        // No account was added with id 9999, so the picker returns an unknown account. The start
        // button shows again while actualUser keeps the earlier id.
        UsersManager.HostChooseAccount(9999);
        FoTUsersManager.Instance.LaunchAccountPicker();

        Assert.True(start.activeSelf);
        Assert.Equal(id, FoTUsersManager.Instance.actualUser);
    }

    [Fact]
    public void ChunkIdsMapOntoReignsAndLevelsWithOneIdSharedByEveryReignsLevel14()
    {
        GameWorld.Fresh();
        GameManager game = GameManager.Instance;
        // The five ids are installed here and passed again with true at the end, while 106 and 150
        // are passed once with false. The asserts check both the levels that become available and
        // neighbouring levels that stay unavailable.
        uint[] ids = { 107, 114, 121, 122, 149 };
        foreach (uint id in ids) game.ChunckInstalled(id, false);
        game.ChunckInstalled(106, false);
        game.ChunckInstalled(150, false);

        Assert.False(game.IsLevelAvailable(1, 1));
        Assert.False(game.IsLevelAvailable(1, 14) || game.IsLevelAvailable(2, 14) || game.IsLevelAvailable(3, 14));
        Assert.False(game.IsLevelAvailable(1, 15));
        Assert.False(game.IsLevelAvailable(2, 1));
        Assert.False(game.IsLevelAvailable(3, 15));
        Assert.True(game.IsLevelAvailable(1, 13) && game.IsLevelAvailable(2, 2) && game.IsLevelAvailable(3, 13));
        foreach (uint id in ids) game.ChunckInstalled(id, true);
    }

    [Fact]
    public void FotXboxStorageCopiesTheProgressionIntoItsSaveAndBackThroughTheGamesLoad()
    {
        GameWorld.Fresh();
        GameManager game = GameManager.Instance;
        int vinyls = game.VinylsCollected;
        HelmetTypes helmet = game.CurrentHelmet;
        game.VinylsCollected = 77;
        game.CurrentHelmet = HelmetTypes.Batfunk;
        // After SaveGame, PlayerProgression.dataInstance carries the new values that
        // AssignProgression copies below.
        game.SaveGame();

        // AssignProgression works both ways: given the game's data it fills GameProgress, and
        // given GameProgress it loads that back into the game.
        FotXboxStorage.Instance.AssignProgression(PlayerProgression.dataInstance);
        Assert.Equal(77, FotXboxStorage.GameProgress.TotalVynils);
        Assert.Equal((int)HelmetTypes.Batfunk, FotXboxStorage.GameProgress.CurrentHelmet);
        // The level progression is the same object on both sides, not a copy, so a change to one
        // shows in the other.
        Assert.Same(game.GameLevelProgression, FotXboxStorage.GameProgress.GameLevelProgression);
        game.VinylsCollected = 0;
        game.CurrentHelmet = HelmetTypes.Standard;

        // Vinyls and helmet were reset just above, so only this load can bring back 77 and
        // Batfunk.
        FotXboxStorage.Instance.AssignProgression(FotXboxStorage.GameProgress);

        Assert.Equal(77, game.VinylsCollected);
        Assert.Equal(HelmetTypes.Batfunk, game.CurrentHelmet);
        game.VinylsCollected = vinyls;
        game.CurrentHelmet = helmet;
        // Saving again is needed because the SaveGame above wrote 77 and Batfunk to the save file.
        game.SaveGame();
    }

    [Fact]
    public void StorageMainMenuRunsItsStorageExamplesForTheSignedInUser()
    {
        GameWorld.Fresh();
        ChooseNewAccount("Andromeda");
        UsersManager.RequestSignIn(AccountPickerOptions.None, ulong.MaxValue);
        // OnScreenLog keeps lines from earlier tests, so only lines after this count are searched.
        int first = OnScreenLog.Lines.Count;
        new GameObject("Storage").AddComponent<StorageMainMenu>();

        // Forty frames give the example's coroutine time to run all of its storage steps.
        EngineHost.RunFrames(40);

        string log = string.Concat(OnScreenLog.Lines.Skip(first));
        string user = "user-" + UsersManager.Users[0].Id;
        Assert.Contains("Starting up...", log);
        Assert.Contains("Connected storage example (machine, None)", log);
        Assert.Contains("Connected storage example (" + user + ", None)", log);
        Assert.Contains("Connected storage example (" + user + ", OnDemand)", log);
        Assert.Contains("Wrote and read back: title storage value for " + user, log);
        // The machine-wide example leaves a real file under persistentDataPath.
        Assert.True(File.Exists(Path.Combine(Application.persistentDataPath, "ConnectedStorage", "machine", "example.txt")));
    }

    [Fact]
    public void StorageMainMenuRunsNothingWhenNobodyIsSignedIn()
    {
        GameWorld.Fresh();
        // ToArray copies the list first, because HostRemoveUser changes UsersManager.Users while
        // it is walked.
        foreach (User user in UsersManager.Users.ToArray()) UsersManager.HostRemoveUser(user.Id);
        int first = OnScreenLog.Lines.Count;
        new GameObject("Storage").AddComponent<StorageMainMenu>();

        EngineHost.RunFrames(10);

        Assert.Contains("This demo requires someone be signed in to function properly.\n", OnScreenLog.Lines.Skip(first));
        // With nobody signed in, the example stops after its warning and logs no line starting
        // with Sleeping.
        Assert.DoesNotContain(OnScreenLog.Lines.Skip(first), l => l.StartsWith("Sleeping"));
    }

    [Fact]
    public void LogExampleLogsToThePluginLogAndCatchesTheExceptionItsSignInCallbackThrows()
    {
        GameWorld.Fresh();
        int id = ChooseNewAccount("Medusa");
        UsersManager.RequestSignIn(AccountPickerOptions.None, ulong.MaxValue);
        UsersManager.HostChooseAccount(id);
        GameObject example = new GameObject("LogExample");
        DisplayWindow window = example.AddComponent<DisplayWindow>();
        example.AddComponent<LogExample>();
        int first = OnScreenLog.Lines.Count;

        // Two frames let LogExample write its window text, log its message, ask for the
        // leaderboard and reach OnSignInComplete.
        EngineHost.RunFrames(2);

        Assert.StartsWith("Log Example", window.Text);
        Assert.Contains("This is a C# log message", OnScreenLog.Lines.Skip(first));
        Assert.Equal("myleaderboard", DataPlatform.LeaderboardManager.Requests.Last().LeaderboardName);
        // The plugin log holds both the error line and the stack of the exception thrown in
        // OnSignInComplete.
        string pluginLog = File.ReadAllText(UnityPluginLog.PluginLogManager.LogFilePath);
        Assert.Contains("[ERROR] This is a C# logerror message", pluginLog);
        Assert.Contains("at LogExample.OnSignInComplete", pluginLog);
    }
}
