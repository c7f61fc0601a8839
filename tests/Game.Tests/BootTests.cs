using System.IO;
using UnityEngine;
using Xunit;

[Collection("Game")]
public class BootTests
{
    [Fact]
    public void FirstUseWritesTheSaveAndLoadDataReadsBackWhatSaveGameWrote()
    {
        GameManager game = GameManager.Instance;
        Assert.True(File.Exists(GameWorld.SaveFile));

        int vinyls = game.VinylsCollected;
        HelmetTypes helmet = game.CurrentHelmet;
        game.VinylsCollected = 123;
        game.CurrentHelmet = HelmetTypes.Spartan;
        game.SaveGame();
        game.VinylsCollected = 0;
        game.CurrentHelmet = HelmetTypes.Standard;

        PlayerProgression.LoadData();

        Assert.Equal(123, game.VinylsCollected);
        Assert.Equal(HelmetTypes.Spartan, game.CurrentHelmet);
        game.VinylsCollected = vinyls;
        game.CurrentHelmet = helmet;
        game.SaveGame();
    }
}
