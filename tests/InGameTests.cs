/*
 * Tests the flight phase through the status lines the game prints. Each line begins "state=Name"
 * and continues with space-separated key=value words. Last picks the final status line of an
 * output, and Value pulls one number from it. A test therefore compares numbers taken at the
 * points where its script asked for status.
 */
using System.Linq;
using Xunit;
using static Game;

public class InGameTests
{
    /// <summary>
    /// After Play, 12.5 s of flight brings the plane into a cannon hit, so commands appended here
    /// meet the repair offer.
    /// </summary>
    const string UntilHit = Play + "wait 12.5\nstatus\n";

    /// <summary>
    /// Throws if the script printed no status line, which fails the test.
    /// </summary>
    static string Last(string output) => output.Split('\n').Last(l => l.StartsWith("state="));

    /// <summary>
    /// Matching on the key plus "=" keeps a key from matching a longer key that starts with it. The
    /// value is parsed with the invariant culture and truncated, so "distance=57.9" gives 57. A
    /// missing key throws.
    /// </summary>
    static int Value(string status, string key) =>
        (int)float.Parse(status.Split(' ').First(w => w.StartsWith(key + "=")).Split('=')[1], System.Globalization.CultureInfo.InvariantCulture);

    [Fact]
    public void ThePlaneFliesOverAnEndlessCity()
    {
        using var game = new Game(Veteran);
        string output = game.Run(Play + "wait 10\nstatus\n");
        Assert.True(Value(Last(output), "distance") > 50);
        Assert.True(Value(Last(output), "buildings") > 0);
    }

    [Fact]
    public void ABombOnABuildingScoresCandyAndCoinDrops()
    {
        using var game = new Game(Veteran);
        // The second status comes a second after the tap, which gives the bomb time to land; Last
        // reads that status.
        string status = Last(game.Run(Play + "wait 1\ntap\nstatus\nwait 1\nstatus\n"));
        Assert.True(Value(status, "candy") > 0);
        Assert.True(Value(status, "coinDrops") > 0);
        Assert.True(Value(status, "score") > 50);
    }

    [Fact]
    public void TiltSteersTheBombsAwayFromTheCityLine()
    {
        using var game = new Game(Veteran);
        // Tilting 0.4 before the tap moves the plane off the city line, so the bomb earns no
        // candy.
        Assert.Equal(0, Value(Last(game.Run(Play + "tilt 0.4\nwait 2\ntap\nwait 1\nstatus\n")), "candy"));
    }

    [Fact]
    public void BombsRunOutAndRecharge()
    {
        using var game = new Game(Veteran);
        // Five taps print only four bombFall lines, so the fifth tap found no bomb. Three seconds
        // later, at least one bomb has come back.
        string output = game.Run(Play + "wait 1\ntap\ntap\ntap\ntap\ntap\nstatus\nwait 3\nstatus\n");
        Assert.Equal(4, output.Split('\n').Count(l => l.Contains("bombFall")));
        Assert.Equal(0, Value(output.Split('\n').First(l => l.StartsWith("state=InGame")), "bombs"));
        Assert.True(Value(Last(output), "bombs") >= 1);
    }

    [Fact]
    public void TheCoinDoublerDoublesTheCandy()
    {
        using var plain = new Game(Veteran);
        using var doubled = new Game(Veteran + "ToyUnlocked_CoinDoubler=1\n");
        const string bomb = Play + "wait 1\ntap\nwait 1\nstatus\n";
        Assert.Equal(2 * Value(Last(plain.Run(bomb)), "candy"), Value(Last(doubled.Run(bomb)), "candy"));
    }

    [Fact]
    public void ACannonHitOffersARepairThatCostsCandy()
    {
        using var game = new Game(Veteran + "Candy=150\n");
        string output = game.Run(UntilHit + "click RepairButton\nstatus\nwait 2\nstatus\n");
        Assert.Contains("cannonShot", output);
        // The trailing space keeps this from matching a longer state name that starts with Repair.
        Assert.Contains("state=Repair ", output);
        Assert.Contains("RepairView_Repaired RepairCost=200", output);
        Assert.Contains("candy=50", Last(output));
        Assert.Contains("alive=True", Last(output));
        Assert.Contains("state=InGame", Last(output));
    }

    [Fact]
    public void WithoutEnoughCandyTheRepairClickDropsABombAndTheGameEnds()
    {
        using var game = new Game(Veteran + "Candy=20\n");
        string output = game.Run(UntilHit + "click RepairButton\nwait 4\nstatus\n");
        Assert.Contains("RepairView_WithoutCandies", output);
        Assert.DoesNotContain("RepairView_Repaired", output);
        Assert.Contains("state=EndOfGame", Last(output));
    }

    [Fact]
    public void ABombedCannonPaysTheFirstChallengeTierAndPassingTheBestDistancePaysTheRecordOnce()
    {
        // A stored best distance of 115 is one this flight is expected to pass.
        using var game = new Game(Veteran + "GameCenter_Highscore_ToyBomber_FlightDistance_1=115\n");
        // The plane swerves off the city line past both cannons' shots, then comes back over the first cannon.
        string output = game.Run(Play + "wait 10.9\ntilt 0.4\nwait 2.2\ntilt 0\nwait 1.3\ntap\nwait 0.5\nstatus\nwait 1\nstatus\n");
        // states[0] is the status half a second after the tap, and states[1] is the one a second
        // later.
        var states = output.Split('\n').Where(l => l.StartsWith("state=InGame")).ToArray();
        Assert.Equal(2, Value(states[0], "candy"));
        Assert.Contains("tierComplete", output);
        // Tier 0 pays 10; the record pays the 2 candy collected when the best was passed.
        Assert.Equal(2 + 10 + 2, Value(states[1], "candy"));
        Assert.Equal(1, output.Split('\n').Count(l => l.Contains("InGame_Highscore")));
    }

    [Fact]
    public void PauseStopsTimeAndContinueResumesTheFlight()
    {
        using var game = new Game(Veteran);
        // The statuses come in this order: paused, still paused a second later, resumed after
        // Continue, paused by Escape, and still paused after the PauseButton click.
        string output = game.Run(Play + "wait 2\npause\nstatus\nwait 1\nstatus\nclick ContinueButton\nwait 1\nstatus\nkey escape\nstatus\nclick PauseButton\nstatus\n");
        var states = output.Split('\n').Where(l => l.StartsWith("state=")).ToArray();
        Assert.StartsWith("state=PauseMenu", states[0]);
        Assert.Equal(Value(states[0], "distance"), Value(states[1], "distance"));
        Assert.StartsWith("state=InGame", states[2]);
        Assert.True(Value(states[2], "distance") > Value(states[1], "distance"));
        Assert.StartsWith("state=PauseMenu", states[3]);
        Assert.StartsWith("state=PauseMenu", states[4]);
    }

    [Fact]
    public void TheEndOfAGameReportsScoresSavesTotalsAndReturnsToTheMenu()
    {
        using var game = new Game(Veteran);
        // After the hit, four idle seconds end the game. The tap and four more seconds then bring
        // the final status to the menu.
        string output = game.Run(UntilHit + "wait 4\nstatus\ntap\nwait 4\nstatus\n");
        Assert.Contains("state=EndOfGame", output);
        Assert.Contains("GameCenter_Highscore_ToyBomber_FlightDistance_1=", game.PrefsText);
        Assert.Contains("TotalFlightDistance=", game.PrefsText);
        // Only the text after the last EnterState_MainMenu is searched, so the video ad must come
        // after the menu is entered.
        Assert.Contains("UnityAds stand-in: showed a video ad", output.Split("EnterState_MainMenu").Last());
        Assert.StartsWith("state=MainMenu", Last(output));
        Assert.True(Value(Last(output), "highscore") > 0);
    }
}
