/*
 * Tests the main menu, mostly without Play, so the scripts act on the menu itself. Prefs written
 * by one run stay in the Game's file, so later runs of the same Game see what earlier runs saved.
 */
using System.IO;
using System.Linq;
using Xunit;
using static Game;

public class MenuTests
{
    [Fact]
    public void PlayStartsANewGameOnceTheMenuIsIdle()
    {
        using var game = new Game(Veteran);
        // The first click comes at time 0 and is ignored, which leaves the first status at
        // MainMenu. After 1.5 s, the same click starts a game.
        string output = game.Run("click PlayButton\nstatus\nwait 1.5\nclick PlayButton\nstatus\n");
        Assert.StartsWith("state=MainMenu", output.Split('\n').First(l => l.StartsWith("state=")));
        Assert.Contains("EnterState_NewGame", output);
        Assert.Contains("state=InGame", output.Split('\n').Last(l => l.StartsWith("state=")));
    }

    [Fact]
    public void AirplaneStartsANewGameToo()
    {
        using var game = new Game(Veteran);
        Assert.Contains("state=InGame", game.Run("wait 1.5\nclick AirplaneButton\nstatus\n"));
    }

    [Fact]
    public void SoundAndVibrationTogglesPersistAcrossStarts()
    {
        using var game = new Game(Veteran);
        string first = game.Run("wait 1.5\nclick SoundButton\nclick VibrationButton\nclick VibrationButton\n");
        Assert.Contains("OptionsSound=0", game.PrefsText);
        Assert.Equal(1, first.Split('\n').Count(l => l == "Handheld.Vibrate"));
        // This restart reads OptionsSound=0 from the prefs file, so starting a game plays no
        // sound.
        string second = game.Run("wait 1.5\nclick PlayButton\nframes 5\n");
        Assert.DoesNotContain("AudioSource.Play", second);
        Assert.Contains("state=MainMenu", game.Run("wait 1.5\nclick SoundButton\nstatus\n"));
        Assert.Contains("OptionsSound=1", game.PrefsText);
    }

    [Fact]
    public void GiftPaysTheTierOnceTheCountdownIsOver()
    {
        // A past LastGiftTime means the countdown is over. Tier 3 pays 3 candy, taking 5 to 8, and
        // moves the tier to 4.
        using var game = new Game(Veteran + "Candy=5\nGiftTier=3\nLastGiftTime=01/01/2020 00:00:00\n");
        string output = game.Run("wait 2.5\nclick GiftButton\nframes 2\nstatus\nwait 1.5\n");
        Assert.Contains("MainMenu_GiftClick GiftTier=3", output);
        Assert.Contains("candy=8", output);
        Assert.Contains("GiftTier=4", game.PrefsText);
        // The first label printed after the click starts with "1:5", which shows a new countdown.
        Assert.Contains("GUI.Label: \"1:5", output.Split("MainMenu_GiftClick")[1]);
    }

    [Fact]
    public void GiftCannotBeTakenDuringTheCountdownAndPastTierTenAsksForTheBanner()
    {
        using var early = new Game(Veteran + "Candy=5\n");
        // With no LastGiftTime stored, the click pays nothing and candy stays at 5.
        Assert.Contains("candy=5", early.Run("wait 2.5\nclick GiftButton\nstatus\n"));
        using var late = new Game(Veteran + "GiftTier=10\nLastGiftTime=01/01/2020 00:00:00\n");
        Assert.Contains("UnityAds stand-in: showed a video ad", late.Run("wait 2.5\nclick GiftButton\nframes 2\n").Split("MainMenu_GiftClick")[1]);
    }

    [Fact]
    public void LeaderboardEscapeAndScreenshot()
    {
        using var game = new Game(Veteran + "GameCenter_Highscore_ToyBomber_FlightDistance_1=321\nGameCenter_Highscore_ToyBomber_Highscore_1=55\n");
        // Escape in the menu quits the program, so the status command prints no state line, as the
        // last assertion checks.
        string output = game.Run("click GameCenterButton\nrightclick\nkey escape\nstatus\n");
        Assert.Contains("MainMenu_GameCenterClick", output);
        Assert.Contains("ToyBomber_FlightDistance_1: 321\n", output);
        Assert.Contains("ToyBomber_Highscore_1: 55\n", output);
        string shot = output.Split('\n').First(l => l.StartsWith("Application.CaptureScreenshot")).Split(' ')[1];
        // The screenshot file is deleted before its name is checked, so a failed match still
        // leaves no file behind.
        File.Delete(shot);
        Assert.Matches(@"^2048_[0-9.]+\.png$", shot);
        Assert.Contains("Application.Quit", output);
        Assert.DoesNotContain("state=", output);
    }
}
