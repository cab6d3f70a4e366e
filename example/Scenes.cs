// The example's scenes. In place of the engine's scene files, each builder makes only the objects,
// children and components that the game's scripts look up, with names as tags. No art.
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public static class Scenes
{
    /// <summary>
    /// Both game modes share one builder, so the two scenes hold the same objects and differ only
    /// in the scene name.
    /// </summary>
    public static void Register()
    {
        EngineHost.Scenes["GameSplash"] = GameSplash;
        EngineHost.Scenes["NameEntry"] = NameEntry;
        EngineHost.Scenes["MainMenu"] = MainMenu;
        EngineHost.Scenes["EndlessRoadClassic"] = Game;
        EngineHost.Scenes["EndlessRoadEndurance"] = Game;
    }

    public static void GameSplash()
    {
        // GameManager is made only in this builder, so the other scenes reach it only while it
        // survives loading; the host keeps an object through a load when its root is marked with
        // DontDestroyOnLoad.
        Make("GMInstance").AddComponent<GameManager>();
        var canvas = Make("SplashCanvas");
        canvas.AddComponent<Canvas>();
        canvas.AddComponent<GameSplash>();
    }

    public static void NameEntry()
    {
        var canvas = Make("TestCanvas");
        canvas.AddComponent<Canvas>();
        Make("NameField", canvas).AddComponent<InputField>();
        // The Submit button starts hidden under its holder, and Screen omits it until something
        // activates it.
        MakeButton("Submit", Make("TestTag"), "Submit").SetActive(false);
    }

    // Children of the canvas: 0 title, 1 main page, 2 options, 3 mode select, 4 credits.
    public static void MainMenu()
    {
        var canvas = Make("MainMenuCanvas");
        canvas.AddComponent<Canvas>();
        Make("Title", canvas);
        MakeButton("QuitButton", Make("MainPage", canvas));
        // The options, mode and credits pages start hidden; they are children 2 to 4, which the
        // page command switches by index.
        var options = Make("OptionsPage", canvas, false);
        var marks = Make("Options", options);
        // The three vehicle marks start hidden, each with the text "chosen", so a line such as
        // "Car2Mark: chosen" appears only once a mark is activated.
        foreach (var car in new[] { "Car1Mark", "Car2Mark", "Car3Mark" }) Make(car, marks, false).AddComponent<Text>().text = "chosen";
        foreach (var button in new[] { "MusicButton", "SoundsButton", "Car1Button", "Car2Button", "Car3Button" }) MakeButton(button, options);
        var modes = Make("ModePage", canvas, false);
        MakeButton("ClassicMode", modes);
        MakeButton("EnduranceMode", modes);
        var credits = Make("CreditsPage", canvas, false);
        MakeButton("Leaderboards", credits);
        Make("ID", credits).AddComponent<TextMeshProUGUI>();
    }

    // The classic and endurance scenes.
    public static void Game()
    {
        var player = Make("Player");
        player.AddComponent<Player>();
        player.AddComponent<AudioSource>();
        // The three vehicle bodies start hidden under the player, each with its own sound source;
        // the player has a source of its own too.
        foreach (var vehicle in new[] { "Pickup", "OldCar", "Sedan" }) Make(vehicle, player, false).AddComponent<AudioSource>();
        Make("Alarm", player, false);
        Make("PickupSound", player).AddComponent<AudioSource>();
        // Five lane points two units apart: lane 0 gives PointA at x -4, lane 4 gives PointE at x
        // 4.
        for (int lane = 0; lane < 5; lane++) Make("Point" + "ABCDE"[lane]).transform.position = new Vector3(2 * lane - 4, 0, 0);
        Make("TrackController").AddComponent<TrackController>();
        Make("TrackGenerator").AddComponent<TrackGenerator>();
        Make("TrackStart");
        Make("Start").transform.position = new Vector3(0, 0, -15);
        Make("Finish").transform.position = new Vector3(0, 0, -1000);
        for (int number = 1; number <= 4; number++)
        {
            var platform = Make("Platform" + number);
            // The platforms sit 15 apart along z: Platform1 at 0, Platform4 at 45.
            platform.transform.position = new Vector3(0, 0, 15 * (number - 1));
            // Children 1 to 9 are hazard slots of three, 12 holds the health pickups.
            for (int child = 0; child < 13; child++)
            {
                var slot = Make("Slot" + child, platform);
                // Child 12 gets 21 Health items, children 1 to 9 get 3 Hazard items each, and
                // children 0, 10 and 11 stay empty; every item starts hidden.
                int items = child == 12 ? 21 : child >= 1 && child <= 9 ? 3 : 0;
                // The Collider is what the hit command passes to the player.
                for (int i = 0; i < items; i++) Make(child == 12 ? "Health" : "Hazard", slot, false).AddComponent<Collider>();
            }
        }
        Make("Score").AddComponent<TextMeshProUGUI>();
        Make("Damage").AddComponent<TextMeshProUGUI>().text = "0%";
        var window = Make("GameWindow");
        window.AddComponent<Canvas>();
        Make("Window0", window);
        Make("Window1", window);
        var scoreWindow = Make("ScoreWindow", window, false);
        Make("Score2", scoreWindow).AddComponent<TextMeshProUGUI>();
        MakeButton("PlayAgain", scoreWindow);
        MakeButton("SubmitScore", scoreWindow, "Submit Score");
        MakeButton("MainMenu", scoreWindow);
    }

    static GameObject Make(string name, GameObject parent = null, bool active = true)
    {
        // The tag is the name, so FindGameObjectWithTag works by name; objects with a shared name,
        // like each Hazard, share a tag, and the first active one in the world is found.
        var made = new GameObject(name) { tag = name };
        made.transform.SetParent(parent?.transform);
        made.SetActive(active);
        return made;
    }

    static GameObject MakeButton(string name, GameObject parent, string label = null)
    {
        var button = Make(name, parent);
        button.AddComponent<Button>();
        // The Image gives Screen the colour it prints for each button; a label becomes a child
        // named with "Text" added, such as SubmitScoreText.
        button.AddComponent<Image>();
        if (label != null) Make(name + "Text", button).AddComponent<Text>().text = label;
        return button;
    }
}
