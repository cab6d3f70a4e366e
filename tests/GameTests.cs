using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

// The engine's state is static: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each job runs through the example's scenes and commands, as a player types them.
public class GameTests : IDisposable
{
    /// <summary>
    /// xUnit makes a new instance for each test, so each test gets its own empty folder.
    /// </summary>
    readonly string data = Directory.CreateTempSubdirectory().FullName;
    string SaveFile => Path.Combine(data, "SaveData.bin");

    public void Dispose()
    {
        Environment.SetEnvironmentVariable("WEB_ORIGIN", null);
        Directory.Delete(data, true);
    }

    // Starts the example, with these preferences saved when given.
    void Start(string name = null, string number = "0000", int vehicle = 0, int best = 0)
    {
        // Reset removes the previous test's objects and state; the data folder is set before
        // Program.Start, whose first frame builds GameSplash and runs its scripts.
        EngineHost.Reset();
        Application.persistentDataPath = data;
        if (name != null)
            File.WriteAllText(SaveFile, $"{{\"vehicle\":{vehicle},\"playerName\":\"{name}\",\"playerNumber\":\"{number}\",\"UUID\":\"dev1\",\"highScoreClassic\":{best}}}");
        Program.Start();
    }

    static string Run(params string[] commands)
    {
        // Each command but wait is followed by one frame, and press adds one more, so Run("press
        // A", "press A") takes four frames.
        foreach (var command in commands) Program.Run(command);
        return Program.Screen();
    }

    static string Printed(Action action)
    {
        var output = new StringWriter();
        var console = Console.Out;
        Console.SetOut(output);
        // Console.Out is restored in finally, so a failing action does not leave later output
        // captured.
        try { action(); } finally { Console.SetOut(console); }
        return output.ToString();
    }

    static GameManager Manager => GameManager.Instance;
    static Player Player => Object.FindObjectOfType<Player>();
    static Transform Platform(int number) => GameObject.FindGameObjectWithTag("Platform" + number).transform;
    /// <summary>
    /// Counts the shown Health items among the 21 under child 12.
    /// </summary>
    static int Pickups(Transform platform) => Enumerable.Range(0, 21).Count(i => platform.GetChild(12).GetChild(i).gameObject.activeSelf);

    static int FreePort()
    {
        // Port 0 lets the system choose a free port; stopping the listener frees it for the
        // server, or leaves it unanswered for the unreachable test.
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        int port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        return port;
    }

    [Fact]
    public void StartUpOpensNameEntryAfterOneSecondWhenNoNameIsSaved()
    {
        Start();
        // At 60 frames a second, 0.9 s is 54 frames after the start frame, still before one
        // second; 0.2 s more passes it.
        Assert.StartsWith("scene: GameSplash", Run("wait 0.9"));
        Assert.StartsWith("scene: NameEntry", Run("wait 0.2"));
    }

    [Fact]
    public void StartUpLoadsSavedPreferencesAndSkipsNameEntry()
    {
        Start("Ann", "0007", vehicle: 2);
        Assert.StartsWith("scene: MainMenu", Run("wait 1.1"));
        Assert.Equal(("Ann", "0007", 2), (Manager.playerName, Manager.playerNumber, Manager.vehicle));
    }

    [Fact]
    public void NameEntryKeepsLettersAndDigitsShowsSubmitAndSaves()
    {
        Start();
        Run("wait 1.1");
        Assert.DoesNotContain("button Submit", Program.Screen());
        // Only letters and digits stay, so "Al ice!" shows as Alice, and a non-empty name shows
        // the Submit button.
        var screen = Run("type Al ice!");
        Assert.Contains("NameField: Alice", screen);
        Assert.Contains("button Submit", screen);
        // "type" with no argument sets an empty text, which hides Submit again.
        Assert.DoesNotContain("button Submit", Run("type"));
        Run("type " + new string('x', 30));
        Assert.Equal(25, Manager.playerName.Length);
        Assert.StartsWith("scene: MainMenu", Run("click Submit"));
        Assert.Contains("\"playerName\":\"" + new string('x', 25) + "\",\"playerNumber\":\"0000\"", File.ReadAllText(SaveFile));
    }

    [Fact]
    public void MainMenuQuitsAndStartsAMode()
    {
        Start("Ann");
        // Printed hides the "Application quit" line; quitting only sets the host's flag, so the
        // commands after it still run.
        Printed(() => Run("wait 1.1", "click QuitButton"));
        Assert.True(EngineHost.QuitRequested);
        Assert.StartsWith("scene: EndlessRoadClassic", Run("page 3", "click ClassicMode"));
    }

    [Fact]
    public void OptionsToggleMusicAndSoundsAndChooseTheVehicleOfTheNextGame()
    {
        Start("Ann", vehicle: 1);
        // The options page is opened, left and opened again; with vehicle 1 saved, the mark shown
        // is Car2Mark, so vehicles count from 0.
        var screen = Run("wait 1.1", "page 2", "page 1", "page 2");
        Assert.Contains("Car2Mark: chosen", screen);
        Assert.Contains("button MusicButton (0, 0.64, 0.064)", screen);
        screen = Run("click MusicButton", "click SoundsButton", "click Car3Button");
        Assert.Contains("button MusicButton (0.45, 0.45, 0.45)", screen);
        Assert.Contains("button SoundsButton (0.45, 0.45, 0.45)", screen);
        Assert.Equal((false, false, 2), (Manager.music, Manager.sounds, Manager.vehicle));
        Printed(() => Run("page 1", "click QuitButton"));
        Assert.Contains("\"vehicle\":2,\"playerName\":\"Ann\",\"playerNumber\":\"0000\",\"music\":false,\"sounds\":false", File.ReadAllText(SaveFile));
        // The newline right after "playing: " shows that no source plays yet, and Sedan is the
        // body shown for vehicle 2.
        Assert.Contains("Player at (0, 0, 0); shown: Sedan, PickupSound; playing: \n", Run("page 3", "click ClassicMode") + "\n");
        // With sounds off, a hazard hit after the countdown does not show the Alarm.
        Assert.DoesNotContain("Alarm", Run("wait 3.1", "hit Hazard"));
    }

    [Fact]
    public void CreditsShowTheNumberAndOpenTheLeaderboard()
    {
        Start("Ann");
        Assert.Contains("ID: No Score Submitted", Run("wait 1.1", "page 4"));
        Assert.Contains("Opened URL: https://www.jallavex.example/leaderboard.php?game=ER\n", Printed(() => Run("click Leaderboards")));
        Start("Ann", "0042");
        Assert.Contains("ID: Ann#0042", Run("wait 1.1", "page 4", "page 1", "page 4"));
        Assert.Equal("Opened URL: https://www.jallavex.example/leaderboard.php?game=ER&player=Ann%230042\n", Printed(() => Run("click Leaderboards")));
    }

    [Fact]
    public void ClassicGameCountsDownMovesScoresAndEndsOnOneHit()
    {
        Start("Ann");
        var screen = Run("wait 1.1", "page 3", "click ClassicMode", "wait 2.9");
        Assert.Contains("Platform1 z 0:", screen);
        Assert.Contains("Player at (0, 0, 0); shown: Pickup, PickupSound; playing: Player, Pickup", screen);
        Run("wait 0.2");
        Assert.True(Platform(1).position.z < 0);
        Run("press A", "press A", "press A");
        // Lanes are 2 apart from -4 to 4: three A presses from 0 give -2, -4 and then -4 again,
        // and five D presses reach 4 and stay there.
        Assert.Equal(-4f, Player.transform.position.x);
        Run("press D", "press D", "press D", "press D", "press D");
        Assert.Equal(4f, Player.transform.position.x);
        var text = Object.FindObjectsOfType<TMPro.TextMeshProUGUI>().First(t => t.CompareTag("Score"));
        Run("wait 1");
        // The score text has group separators, like the "#,#" format checked below, hence
        // AllowThousands.
        int shown = int.Parse(text.text, NumberStyles.AllowThousands);
        Assert.True(shown > 0);
        // The player's score may run ahead of the text, by no more than 30.5 here.
        Assert.InRange(Player.score - shown, 0f, 30.5f);
        Run("wait 7");
        // After 7 more seconds Platform1 lies beyond Platform4 in z, and its slots show the
        // hazards that p1Active names.
        Assert.True(Platform(1).position.z > Platform(4).position.z);
        var controller = Object.FindObjectOfType<TrackController>();
        for (int slot = 1; slot <= 8; slot++) Assert.True(Platform(1).GetChild(slot).GetChild(controller.p1Active[slot - 1]).gameObject.activeSelf);
        // Speed and score multiplier step up with time: 0.15 here, then 0.18 and 250 after 7
        // seconds more.
        Assert.Equal(0.15f, controller.moveSpeed, 3);
        Run("wait 7");
        Assert.Equal(0.18f, controller.moveSpeed, 3);
        Assert.Equal(250f, Player.scoreMultiplier);
        screen = Run("hit Hazard");
        // Game over sets timeScale to 0, which the stub's deltaTime multiplies by, so frames after
        // it move nothing.
        Assert.Equal(0f, Time.timeScale);
        Assert.Contains("shown: Pickup, Alarm, PickupSound", screen);
        Assert.Contains("Score2: " + ((int)Player.score).ToString("#,#") + "<br>New Personal High Score!!", screen);
        Assert.Equal((int)Player.score, Manager.highScoreClassic);
    }

    [Fact]
    public void EnduranceGameTakesDamageHealsWithPickupsAndEndsAtZeroHealth()
    {
        Start("Ann");
        // Endurance starts with 4 health; each hazard adds 25% damage and a Health pickup takes
        // 25% off, as the next steps check.
        Run("wait 1.1", "page 3", "click EnduranceMode", "wait 3.1", "wait 6.6");
        Assert.True(Platform(1).position.z > Platform(4).position.z);
        // No pickup is shown on Platform1 here, while Platform2 shows one after 1.7 s more.
        Assert.Equal(0, Pickups(Platform(1)));
        Assert.Contains("Damage: 25%", Run("hit Hazard"));
        Assert.Contains("Damage: 50%", Run("hit Hazard"));
        Run("wait 1.7");
        Assert.True(Platform(2).position.z > Platform(1).position.z);
        Assert.Equal(1, Pickups(Platform(2)));
        Assert.Contains("Damage: 25%", Run("hit Health"));
        Assert.Equal((3, 0), (Player.enduranceHealth, Pickups(Platform(2))));
        Assert.Contains("Damage: 50%", Run("hit Hazard"));
        Assert.Contains("Damage: 75%", Run("hit Hazard"));
        Assert.DoesNotContain("Score2", Program.Screen());
        var screen = Run("hit Hazard");
        Assert.Contains("Damage: 100%", screen);
        Assert.Contains("Score2: ", screen);
        Assert.Equal(0f, Time.timeScale);
        screen = Run("click PlayAgain");
        Assert.StartsWith("scene: EndlessRoadEndurance", screen);
        Assert.Contains("Damage: 0%", screen);
        // PlayAgain reloads the scene, so health, hits and timeScale start over.
        Assert.Equal((4, 0, 1f), (Player.enduranceHealth, Player.hazardsHit, Time.timeScale));
    }

    [Fact]
    public void AfterGameOverPlayAgainAndMainMenuStartAnotherGame()
    {
        Start("Ann");
        // "wait 1" still runs 60 frames while the game is paused.
        Run("wait 1.1", "page 3", "click ClassicMode", "wait 4", "hit Hazard", "wait 1");
        Assert.Contains("<br>New Personal High Score!!", Program.Screen());
        var best = Manager.highScoreClassic;
        var screen = Run("click PlayAgain");
        Assert.Contains("Score: 0", screen);
        Assert.Equal((0f, 200f, 0, false), (Player.score, Player.scoreMultiplier, Player.hazardsHit, Player.gameOver));
        screen = Run("wait 3.5", "hit Hazard");
        Assert.Contains("Score2: ", screen);
        // The second run does not beat the best from the first, so no high-score line appears.
        Assert.DoesNotContain("New Personal High Score", screen);
        Assert.StartsWith("scene: MainMenu", Run("click MainMenu"));
        // The best from the first run is what the save file holds after going back to the menu.
        Assert.Contains("\"highScoreClassic\":" + best, File.ReadAllText(SaveFile));
        Assert.Contains("Score2: ", Run("page 3", "click ClassicMode", "wait 3.1", "hit Hazard"));
    }

    [Fact]
    public void TrackGeneratorFillsThePlatformsOnceAtStart()
    {
        Start("Ann");
        Run("wait 1.1", "page 3", "click ClassicMode");
        var generator = Object.FindObjectOfType<TrackGenerator>();
        // Copies of the arrays are taken so that the later check compares their contents at start
        // with the arrays as they are then.
        var filled = new[] { generator.p1Active, generator.p2Active, generator.p3Active, generator.p4Active }.Select(a => a.ToArray()).ToArray();
        for (int number = 1; number <= 4; number++)
        {
            for (int slot = 1; slot <= 8; slot++) Assert.True(Platform(number).GetChild(slot).GetChild(filled[number - 1][slot - 1]).gameObject.activeSelf);
            // On every platform, items 1 and 2 of slot 9 are hidden at start.
            Assert.False(Platform(number).GetChild(9).GetChild(1).gameObject.activeSelf || Platform(number).GetChild(9).GetChild(2).gameObject.activeSelf);
        }
        Run("wait 10");
        // Ten seconds on, the arrays are unchanged, so the platforms are filled only once.
        Assert.Equal(filled, new[] { generator.p1Active, generator.p2Active, generator.p3Active, generator.p4Active });
    }

    [Fact]
    public void OpenURLOpensTheURLItIsGiven()
    {
        EngineHost.Reset();
        var link = new GameObject("Link").AddComponent<OpenURL>();
        // The component is called directly, with no frame; the stub's Application.OpenURL only
        // prints.
        Assert.Equal("Opened URL: https://example.org/board", Printed(() => link.openURL("https://example.org/board")).Trim());
    }

    [Fact]
    public void SubmitScoreReachesTheLeaderboardAndKeepsThePlayerNumber()
    {
        int port = FreePort();
        var server = LeaderboardServer.Serve(port);
        try
        {
            Environment.SetEnvironmentVariable("WEB_ORIGIN", "http://127.0.0.1:" + port);
            Start("Ann");
            Run("wait 1.1", "page 3", "click ClassicMode", "wait 4", "hit Hazard");
            Assert.Contains("SubmitScoreText: Score Submitted Successfully", Run("click SubmitScore"));
            Assert.Equal("0001", Manager.playerNumber);
            Assert.Contains("\"playerNumber\":\"0001\"", File.ReadAllText(SaveFile));
            Run("click SubmitScore");
            Assert.Equal("0001", Manager.playerNumber);
        }
        finally { server.Stop(); }
    }

    [Fact]
    public void SubmitScoreReportsAnUnreachableServer()
    {
        Environment.SetEnvironmentVariable("WEB_ORIGIN", "http://127.0.0.1:" + FreePort());
        Start("Ann");
        Run("wait 1.1", "page 3", "click EnduranceMode", "wait 3.1", "hit Hazard", "hit Hazard", "hit Hazard", "hit Hazard");
        // Nothing listens on the freed port, so the request fails as a network error and the
        // player number stays 0000.
        Assert.Contains("SubmitScoreText: Unable to Submit Score", Run("click SubmitScore"));
        Assert.Equal("0000", Manager.playerNumber);
    }
}
