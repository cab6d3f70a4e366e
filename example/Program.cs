// The start: does the engine's part as host of the game's scripts. It registers the example's
// scenes with the engine stand-in, loads GameSplash, then reads one command a line from standard
// input and prints the screen after each.
using System;
using System.Globalization;
using System.Linq;
using System.Text;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public static class Program
{
    /// <summary>
    /// One frame of a 60-per-second clock; the stub's Time.deltaTime is this times Time.timeScale,
    /// so a paused game still gets frames but a zero delta.
    /// </summary>
    const float FrameSeconds = 1f / 60;

    public static void Main()
    {
        Start();
        Console.WriteLine(Screen());
        string line;
        // The loop stops on a trimmed "quit", at the end of input (ReadLine gives null) or once
        // Application.Quit has set QuitRequested; the screen is printed after every other line,
        // even an unknown command.
        while (!EngineHost.QuitRequested && (line = Console.ReadLine()) != null && line.Trim() != "quit")
        {
            Run(line);
            Console.WriteLine(Screen());
        }
    }

    public static void Start()
    {
        Scenes.Register();
        SceneManager.LoadScene("GameSplash");
        // LoadScene only marks GameSplash as pending, so this frame is what builds the scene and
        // runs its first Awake, Start and Update.
        EngineHost.Frame(FrameSeconds);
    }

    // Every command but wait is followed by one frame.
    public static void Run(string line)
    {
        // Splitting into at most two parts keeps spaces inside the argument: "type Al ice!" gives
        // the command type and the argument "Al ice!".
        var words = line.Trim().Split(' ', 2);
        var argument = words.Length > 1 ? words[1] : "";
        try
        {
            switch (words[0])
            {
                case "wait":
                    // Seconds become whole frames: "wait 1.1" runs Math.Round(66) = 66 frames, and
                    // a zero or negative time runs none. A bad number throws into the catch below,
                    // and the return skips the extra frame at the end.
                    for (int i = (int)Math.Round(float.Parse(argument, CultureInfo.InvariantCulture) * 60); i > 0; i--) EngineHost.Frame(FrameSeconds);
                    return;
                case "type":
                    Object.FindObjectOfType<InputField>().text = argument;
                    break;
                case "click":
                    Object.FindObjectsOfType<Button>().First(b => b.gameObject.name == argument).onClick.Invoke();
                    break;
                case "page":
                    var menu = GameObject.FindGameObjectWithTag("MainMenuCanvas").transform;
                    // Child 0, the title, is never touched; each later child is shown only if its
                    // index equals the argument, so "page 3" shows the mode page alone and an
                    // unknown number hides every page.
                    for (int i = 1; i < menu.childCount; i++) menu.GetChild(i).gameObject.SetActive(i.ToString() == argument);
                    break;
                case "press":
                    // One frame with the button down, then one with it up.
                    EngineHost.Press(argument);
                    EngineHost.Frame(FrameSeconds);
                    break;
                case "hit":
                    // Tags equal names in the example's scenes, so "hit Hazard" takes the first
                    // active object tagged Hazard; with none active the null throws and the catch
                    // reports it.
                    var other = GameObject.FindGameObjectWithTag(argument).GetComponent<Collider>();
                    GameObject.FindGameObjectWithTag("Player").SendMessage("OnTriggerEnter", other);
                    break;
                default:
                    Console.WriteLine("commands: wait S, type TEXT, click NAME, page N, press A|D, hit Hazard|Health, quit");
                    return;
            }
        }
        catch (Exception e)
        {
            // An error from any command, such as a click on a button name that is not shown (First
            // finds no match), is printed and ends the command without a frame.
            Console.WriteLine("cannot " + line + " here (" + e.GetType().Name + ")");
            return;
        }
        EngineHost.Frame(FrameSeconds);
    }

    public static string Screen()
    {
        var screen = new StringBuilder("scene: " + SceneManager.GetActiveScene().name + "\n");
        // Only objects in an active hierarchy are listed, since FindObjectsOfType skips the rest;
        // this is how hidden pages and buttons drop off the screen.
        foreach (var field in Object.FindObjectsOfType<InputField>()) screen.AppendLine(field.gameObject.name + ": " + field.text);
        foreach (var text in Object.FindObjectsOfType<Text>()) screen.AppendLine(text.gameObject.name + ": " + text.text);
        foreach (var text in Object.FindObjectsOfType<TextMeshProUGUI>()) screen.AppendLine(text.gameObject.name + ": " + text.text);
        foreach (var button in Object.FindObjectsOfType<Button>()) screen.AppendLine("button " + button.gameObject.name + " " + button.image.color);
        var player = GameObject.FindGameObjectWithTag("Player");
        if (player != null)
        {
            var shown = Enumerable.Range(0, player.transform.childCount).Select(player.transform.GetChild).Where(c => c.gameObject.activeSelf);
            var playing = Object.FindObjectsOfType<AudioSource>().Where(a => a.isPlaying);
            screen.AppendLine("Player at " + player.transform.position + "; shown: " + string.Join(", ", shown.Select(c => c.gameObject.name))
                + "; playing: " + string.Join(", ", playing.Select(a => a.gameObject.name)));
            for (int number = 1; number <= 4; number++)
            {
                var platform = GameObject.FindGameObjectWithTag("Platform" + number).transform;
                screen.AppendLine("Platform" + number + " z " + platform.position.z.ToString("0.##", CultureInfo.InvariantCulture)
                    + ": " + Count(platform, "Hazard") + " hazards, " + Count(platform, "Health") + " health");
            }
        }
        return screen.ToString().TrimEnd();
    }

    /// <summary>
    /// Counts active descendants that carry the tag; an inactive child is skipped together with its
    /// whole subtree. For a platform slot holding three Hazard children of which one is active, the
    /// slot adds 1.
    /// </summary>
    static int Count(Transform parent, string tag) =>
        Enumerable.Range(0, parent.childCount).Select(parent.GetChild).Where(c => c.gameObject.activeSelf)
            .Sum(c => (c.CompareTag(tag) ? 1 : 0) + Count(c, tag));
}
