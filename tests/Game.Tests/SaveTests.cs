/*
 * Tests the save file, a BinaryFormatter-serialized SaveStruct. It covers a full save and load, a
 * first run with no file, a save missing the keys of later versions, an achievements list of the
 * wrong length, and erasing progress from the options prompt. Every test runs inside
 * KeepingTheSave, which restores the run's save bytes and keys in a finally block. Saved reads the
 * file back for the asserts. WriteSave writes a SaveStruct through the OlderSave surrogate, which
 * drops named keys to build an older save.
 */
#pragma warning disable SYSLIB0050 // the save is written with BinaryFormatter, as the game writes it
using System;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;
using Xunit;

[Collection("Game")]
public class SaveTests
{
    [Fact]
    public void SaveGameWritesTheFileAndANewRunLoadsBackTheGameTheMissionsAndTheAchievements()
    {
        GameWorld.Fresh();
        KeepingTheSave(() =>
        {
            GameManager game = GameManager.Instance;
            game.VinylsCollected = 77;
            game.HeroLevel = 4;
            game.PegasusRecordForce = 321;
            game.CurrentLanguaje = Languajes.French;
            game.GetLevelScore(2, 3).Completed = true;
            MissionsManager.Instance.missionsData.total_jumps_for_mission = 9;
            MissionsManager.Instance.missionsData.total_pegasus_for_mission = 2;
            AchievementManager.GetAchivements()[(int)AchievementTypes.WIN_GRUNT].iCounter = 5;
            game.SaveGame();
            // The bytes are kept so they can be written back after EraseSave, giving LoadGame
            // exactly the file this run saved.
            byte[] written = File.ReadAllBytes(GameWorld.SaveFile);

            // Start again from a fresh state, as a new run does, and load the file.
            PlayerProgression.EraseSave();
            // A zero here shows EraseSave reset the missions data, so the 9 below can only come
            // from the file.
            Assert.Equal(0, MissionsManager.Instance.missionsData.total_jumps_for_mission);
            File.WriteAllBytes(GameWorld.SaveFile, written);
            game.LoadGame();

            Assert.Equal(77, game.VinylsCollected);
            Assert.Equal(4, game.HeroLevel);
            // The value set as PegasusRecordForce is read back through PegasusRecord.
            Assert.Equal(321, game.PegasusRecord);
            Assert.Equal(Languajes.French, game.CurrentLanguaje);
            Assert.True(game.GetLevelScore(2, 3).Completed);
            Assert.Equal(9, MissionsManager.Instance.missionsData.total_jumps_for_mission);
            Assert.Equal(2, MissionsManager.Instance.missionsData.total_pegasus_for_mission);
            Assert.Equal(5, AchievementManager.GetAchivements()[(int)AchievementTypes.WIN_GRUNT].iCounter);
        });
    }

    [Fact]
    public void WithoutASaveFileTheFirstRunPathStartsAfreshAndWritesOne()
    {
        GameWorld.Fresh();
        KeepingTheSave(() =>
        {
            GameManager.Instance.VinylsCollected = 50;
            GameManager.Instance.HeroLevel = 6;
            // With the file gone, LoadData takes the first-run path. It resets to no vinyls, hero
            // level 1, the first weapon owned and mission pack 0, and writes a new file.
            File.Delete(GameWorld.SaveFile);

            PlayerProgression.LoadData();

            Assert.True(File.Exists(GameWorld.SaveFile));
            Assert.Equal(0, GameManager.Instance.VinylsCollected);
            Assert.Equal(1, GameManager.Instance.HeroLevel);
            Assert.True(GameManager.Instance.WeaponStatus[0]);
            Assert.Equal(0, MissionsManager.Instance.missionsData.actual_pack_id);
        });
    }

    [Fact]
    public void ASaveFromBeforeVersion2LoadsWithPegasusRecord0AndNoVersion1MissionCounters()
    {
        GameWorld.Fresh();
        KeepingTheSave(() =>
        {
            SaveStruct old = new SaveStruct();
            old.TotalVynils = 40;
            old.PegasusRecord = 900;
            old.missions = new MissionsProgresionData();
            old.missions.total_jumps_for_mission = 3;
            old.missions.total_pegasus_for_mission = 7;
            // The four named keys are left out of the file. LoadData must then fall back to 0 for
            // PegasusRecord and total_pegasus_for_mission, while the 40 vinyls and 3 jumps still
            // load.
            WriteSave(old, "SaveVersion", "PegasusRecord", "total_pegasus_for_mission", "total_swinger_for_mission");

            PlayerProgression.LoadData();

            Assert.Equal(40, GameManager.Instance.VinylsCollected);
            Assert.Equal(0, GameManager.Instance.PegasusRecord);
            Assert.Equal(3, MissionsManager.Instance.missionsData.total_jumps_for_mission);
            Assert.Equal(0, MissionsManager.Instance.missionsData.total_pegasus_for_mission);
        });
    }

    [Fact]
    public void ASaveWithAnotherAchievementsLengthGetsAFreshList()
    {
        GameWorld.Fresh();
        KeepingTheSave(() =>
        {
            // Two wrong lengths are tried: 5, shorter than the game's list, and TotalAchievements
            // + 4, longer.
            foreach (int length in new[] { 5, AchievementManager.TotalAchievements + 4 })
            {
                // The list is reset before each round so the first round cannot leave counters
                // behind for the second.
                AchievementManager.InitializeList(new Achievement[AchievementManager.TotalAchievements]);
                SaveStruct other = new SaveStruct();
                // The length also serves as the vinyl count, so the assert below proves the rest
                // of the save still loaded.
                other.TotalVynils = length;
                other.AchivementsList = new Achievement[length];
                // Every saved counter is 3, so all counters reading 0 after the load proves the
                // saved list was dropped rather than merged.
                for (int i = 0; i < length; i++) other.AchivementsList[i].iCounter = 3;
                WriteSave(other);

                PlayerProgression.LoadData();

                Assert.Equal(length, GameManager.Instance.VinylsCollected);
                Assert.Equal(AchievementManager.TotalAchievements, AchievementManager.GetAchivements().Length);
                Assert.All(AchievementManager.GetAchivements(), a => Assert.Equal(0, a.iCounter));
            }
        });
    }

    [Fact]
    public void DeleteProgressAfterItsPromptErasesTheProgressSavesItAndRestartsFromScene0()
    {
        GameWorld.Fresh();
        KeepingTheSave(() =>
        {
            MainMenuManager menu = OptionsTests.ToReignWindow();
            GameManager.Instance.VinylsCollected = 99;
            GameManager.Instance.HeroLevel = 5;
            GameManager.Instance.GetLevelScore(1, 1).Completed = true;
            GameManager.Instance.SaveGame();
            EngineHost.TapButton("Y");
            EngineHost.RunSeconds(0.5f);
            OptionsWindow options = (OptionsWindow)((SelectReignWindow)menu.SelectReignPanel).Options;

            // The erase row opens the prompt (a scene binding); its "Yes" erases.
            options.ConfirmationBox.SetActive(true);
            options.ConfirmationBox.transform.Find("Yes").gameObject.SendMessage("OnClick");

            Assert.Equal(0, GameManager.Instance.VinylsCollected);
            Assert.Equal(1, GameManager.Instance.HeroLevel);
            Assert.False(GameManager.Instance.GetLevelScore(1, 1).Completed);
            SaveStruct saved = Saved();
            Assert.Equal(0, saved.TotalVynils);
            Assert.Equal(1, saved.HeroLevel);
            // GetLevelScore counts reign and level from 1, so (1, 1) is GameLevelProgression[0,
            // 0].
            Assert.False(saved.GameLevelProgression[0, 0].Completed);
            // Erasing also loads scene 0, which destroys the old menu. Unity's overloaded ==
            // reports a destroyed object as null.
            Assert.Equal(0, Application.loadedLevel);
            Assert.True(menu == null);
            // One second covers the new menu's opening fade, after which it shows the splash
            // screen.
            EngineHost.RunSeconds(1);
            Assert.True(GameManager.Instance.MenuManager.SplashScreenPanel.IsActive);
            Assert.Empty(EngineHost.Errors);

            // A mission completed now pops up on the new menu, and the old one hears nothing of it.
            MissionsProgresionData missions = MissionsManager.Instance.missionsData;
            MissionsManager.Instance.missionsData = new MissionsProgresionData { missionPack = new MissionPack() };
            MissionsManager.Instance.missionsData.missionPack.Mission1.mission_type = MissionCategories.MissionType.Jump_X_times;
            MissionsManager.Instance.missionsData.missionPack.Mission1.value = 1;
            // The log is cleared so that any error raised by the jump, such as from a handler
            // still bound to the destroyed menu, would be the only one found.
            EngineHost.Log.Clear();
            MissionsManager.Instance.Setter_Jump_X_times();
            // The run's missions object goes back right after the jump. The pop-up it queued still
            // shows on the next frame.
            MissionsManager.Instance.missionsData = missions;
            EngineHost.Frame();
            Assert.True(GameManager.Instance.MenuManager.MissionPopUp.transform.parent.parent.gameObject.activeSelf);
            Assert.DoesNotContain(EngineHost.Log, line => line.StartsWith("Error"));
        });
    }

    /// <summary>
    /// Runs a test that writes its own save, then puts the run's save back and loads it again, with the keys the
    /// run had (the game sets its default keys after loading).
    /// </summary>
    internal static void KeepingTheSave(Action test)
    {
        // The bytes are read before test() runs, so the finally block can restore them even if the
        // test throws or deletes the file.
        byte[] save = File.ReadAllBytes(GameWorld.SaveFile);
        KeyCode jump = GameManager.Instance.jumpKey, attack = GameManager.Instance.attackKey;
        try
        {
            test();
        }
        finally
        {
            File.WriteAllBytes(GameWorld.SaveFile, save);
            // LoadData after the write puts the run's progress back in memory as well as on disk.
            PlayerProgression.LoadData();
            GameManager.Instance.jumpKey = jump;
            GameManager.Instance.attackKey = attack;
        }
    }

    /// <summary>
    /// What the save file holds, read as the game reads it.
    /// </summary>
    internal static SaveStruct Saved()
    {
        // The stream is disposed after deserializing, so the game can write the file again
        // afterwards.
        using (FileStream file = File.OpenRead(GameWorld.SaveFile)) return (SaveStruct)new BinaryFormatter().Deserialize(file);
    }

    /// <summary>
    /// Writes the game's SaveStruct as the game does, without the keys an older version did not write.
    /// </summary>
    static void WriteSave(SaveStruct save, params string[] omitted)
    {
        // The surrogate is registered for SaveStruct in every streaming context, so the formatter
        // asks OlderSave for the data instead of SaveStruct itself.
        SurrogateSelector selector = new SurrogateSelector();
        selector.AddSurrogate(typeof(SaveStruct), new StreamingContext(StreamingContextStates.All), new OlderSave { Omitted = omitted });
        BinaryFormatter formatter = new BinaryFormatter { SurrogateSelector = selector };
        using (FileStream file = File.Create(GameWorld.SaveFile)) formatter.Serialize(file, save);
    }

    /// <summary>
    /// Used only for writing. Saved reads with a plain formatter, and SetObjectData throws if the
    /// surrogate is ever asked to read.
    /// </summary>
    class OlderSave : ISerializationSurrogate
    {
        /// <summary>
        /// Names of the keys to leave out. WriteSave called with no names passes an empty array,
        /// and every key is written.
        /// </summary>
        public string[] Omitted;

        public void GetObjectData(object obj, SerializationInfo info, StreamingContext context)
        {
            // SaveStruct's own GetObjectData fills a complete SerializationInfo first, so the
            // written names and types match the game's. Any entry whose name is in Omitted is then
            // skipped: omitting PegasusRecord writes every key but that one.
            SerializationInfo all = new SerializationInfo(typeof(SaveStruct), new FormatterConverter());
            ((SaveStruct)obj).GetObjectData(all, context);
            foreach (SerializationEntry entry in all)
                if (Array.IndexOf(Omitted, entry.Name) < 0) info.AddValue(entry.Name, entry.Value, entry.ObjectType);
        }

        public object SetObjectData(object obj, SerializationInfo info, StreamingContext context, ISurrogateSelector selector)
        {
            throw new NotSupportedException();
        }
    }
}
