/*
 * Drives a Play session with text commands to check the title screen. The first launch saves
 * starter toys, aid kits, foods and use times set one day back, and a restart leaves them as they
 * were. The Start button fades before the scene changes from Title to Room.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class TitleTests
{
    [Fact]
    public void FirstLaunchSavesTheStarterDataOnce()
    {
        using var play = new Play();
        play.Run("wait 1");
        Assert.Equal(new[] { (int)ItemManager.ItemID.Item01 }, SaveDataManager.ItemData.GetOwnToys());
        Assert.Equal(3, SaveDataManager.PlayerData.GetCurrentAidKit());
        Assert.Equal(5, SaveDataManager.FoodData.GetOwnFoods().Length);
        Assert.Contains("[analytics] startGame", play.Output);
        // dayAgo is read after the save is written, so each stored time must fall within the
        // minute before it.
        long dayAgo = System.DateTime.Now.AddDays(-1).Ticks;
        foreach (long used in new[] { SaveDataManager.ItemData.GetLastUseItemTime(0), SaveDataManager.FoodData.GetLastFoodItemTime(4), SaveDataManager.FoodData.GetLastFoodItemTime((int)DisplayItem.eContents.Pizza), SaveDataManager.ItemData.GetLastUseItemTime(6) })
            Assert.InRange(used, dayAgo - System.TimeSpan.TicksPerMinute, dayAgo);

        // The same kit and toy counts after a restart show the starter data is not written a
        // second time.
        play.Restart();
        play.Run("wait 1");
        Assert.Equal(3, SaveDataManager.PlayerData.GetCurrentAidKit());
        Assert.Single(SaveDataManager.ItemData.GetOwnToys());
    }

    [Fact]
    public void StartButtonFadesOutAndLoadsTheRoom()
    {
        using var play = new Play();
        Assert.Contains("[sound] Breath", play.Run("wait 2"));
        // Half a second into the fade the scene is still Title.
        play.Run("click Start", "wait 0.5");
        Assert.Equal("Title", Engine.CurrentScene);
        play.Run("wait 2");
        Assert.Equal("Room", Engine.CurrentScene);
    }
}
