/*
 * Tests the toy shop: each test opens it with the Shop script and checks prices, candy, unlocks
 * and tutorial flags in the output and the prefs. This class's Veteran leaves CoinsTutorialEnabled
 * out, so the coins tutorial starts enabled. Tests that need the full veteran prefs name
 * Game.Veteran instead.
 */
using System.Linq;
using Xunit;

public class ShopTests
{
    const string Veteran = "TutorialEnabled=0\nGemsTutorialEnabled=0\n";
    const string Shop = "wait 1.5\nclick ToyShopButton\nframes 5\n";

    [Fact]
    public void BuyingAToyUnlocksItForGoodAndEndsTheCoinsTutorial()
    {
        // 60 candy buys the Tank at 20, leaving 40. The unlock is saved, so the next run's
        // BuyButton click reports it as already bought.
        using var game = new Game(Veteran + "Candy=60\n");
        string output = game.Run(Shop + "click BuyButton\nframes 2\nstatus\nkey escape\nstatus\n");
        Assert.Contains("ToyShop_BuyToy ToyName=Tank ToyPrice=20", output);
        Assert.Contains("candy=40", output);
        Assert.Contains("state=MainMenu", output.Split('\n').Last(l => l.StartsWith("state=")));
        Assert.Contains("ToyUnlocked_Tank=1", game.PrefsText);
        Assert.Contains("CoinsTutorialEnabled=0", game.PrefsText);
        Assert.Contains("ToyShop_BuyToyClick_AlreadyBought ToyName=Tank", game.Run(Shop + "click BuyButton\n"));
    }

    [Fact]
    public void AToyTooDearIsRefused()
    {
        using var game = new Game(Veteran + "Candy=60\n");
        // After the CoinDoubler is selected and 30 frames pass, 60 candy is not enough to buy it,
        // so nothing is bought and candy stays at 60.
        string output = game.Run(Shop + "click ButtonCoinDoubler\nframes 30\nclick BuyButton\nstatus\nclick CloseButton\nstatus\n");
        Assert.Contains("ToyShop_OnSliderClick", output);
        Assert.Contains("notEnoughCoins", output);
        Assert.DoesNotContain("ToyShop_BuyToy ", output);
        Assert.Contains("candy=60", output);
        Assert.DoesNotContain("ToyUnlocked_CoinDoubler=1", game.PrefsText);
        Assert.Contains("state=MainMenu", output.Split('\n').Last(l => l.StartsWith("state=")));
    }

    [Fact]
    public void DraggingTheSliderSelectsAnotherToyAndTheLabelsPrint()
    {
        using var game = new Game(Veteran + "Candy=60\n");
        // Dragging the slider 100 moves the selection from the Tank to the Balloon, priced at 50.
        string output = game.Run(Shop + "drag SliderArea 100\nframes 30\nclick BuyButton\nframes 2\n");
        Assert.Contains("ToyShop_OnSliderDrag", output);
        Assert.Contains("ToyShop_BuyToy ToyName=Balloon ToyPrice=50", output);
        Assert.Contains("GUI.Label: \"60\"", output);
        Assert.Contains("GUI.Label: \"20\"", output);
    }

    [Fact]
    public void TheMenuBadgeCountsToysToBuyExceptDuringTheGemsTutorial()
    {
        using var game = new Game(Veteran + "Candy=60\n");
        Assert.Contains("GUI.Label: \"2\"", game.Run("frames 3\n"));
        // This Game leaves GemsTutorialEnabled out, so the gems tutorial is on and the three menu
        // frames draw no badge of 2.
        using var gems = new Game("TutorialEnabled=0\nCandy=60\n");
        Assert.DoesNotContain("GUI.Label: \"2\"", gems.Run("frames 3\n"));
    }

    [Fact]
    public void ARewardedVideoPaysCandyThroughTheUnityAdsFallback()
    {
        using var game = new Game(Veteran + "Candy=10\n");
        // The rewarded video pays 250, so 10 candy becomes 260.
        string output = game.Run(Shop + "click GetCoinsButton\nframes 2\nstatus\n");
        Assert.Contains("ChartboosDidFailToCachRewardedVideoEvent", output);
        // The fallback line is searched only after ToyShop_ShowVideoAd, so it must follow the
        // click.
        Assert.Contains("UnityAds stand-in: showed a video ad, finished", output.Split("ToyShop_ShowVideoAd")[1]);
        Assert.Contains("candy=260", output);
    }

    [Fact]
    public void ANewPlayerFliesTheTutorialOnceThenTheDefaultTerrain()
    {
        // Empty prefs make a new player. The first flight is the tutorial, still in game at 12.5
        // s, and it saves TutorialEnabled=0. The second run then flies the default terrain into
        // the cannon hit.
        using var game = new Game();
        string first = game.Run("wait 1.5\nclick PlayButton\nwait 12.5\nstatus\n");
        Assert.Contains("state=InGame", first.Split('\n').Last(l => l.StartsWith("state=")));
        Assert.Contains("TutorialEnabled=0", game.PrefsText);
        Assert.Contains("state=Repair", game.Run("wait 1.5\nclick PlayButton\nwait 12.5\nstatus\n"));
    }

    [Fact]
    public void OnlyABoughtTankAndBalloonAreStreamedIntoTheGame()
    {
        // This class has no using static Game, so Play and Veteran are qualified; Veteran alone
        // would name the class's own constant.
        const string fly = Game.Play + "wait 3\n";
        using var locked = new Game(Game.Veteran);
        locked.Run(fly);
        Assert.DoesNotContain(locked.Find("Building"), b => b.name == "Tank");
        Assert.Empty(locked.Find("Baloon"));
        using var bought = new Game(Game.Veteran + "ToyUnlocked_Tank=1\nToyUnlocked_Balloon=1\n");
        bought.Run(fly);
        Assert.Contains(bought.Find("Building"), b => b.name == "Tank");
        Assert.NotEmpty(bought.Find("Baloon"));
    }

    [Fact]
    public void TheFirstRepairEndsTheGemsTutorial()
    {
        // GemsTutorialEnabled is left out of the prefs, so the file only holds it as 0 if the
        // repair wrote it.
        using var game = new Game("TutorialEnabled=0\nCandy=150\n");
        game.Run("wait 1.5\nclick PlayButton\nwait 12.5\nclick RepairButton\n");
        Assert.Contains("GemsTutorialEnabled=0", game.PrefsText);
    }
}
