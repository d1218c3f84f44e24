// The start: it does the engine's part. It opens "Menu", then reads one command a line from
// standard input until its end or until the game quits:
//   hover X Z                  the mouse points at board square X, Z through the camera
//   click                      the left mouse button is pressed there
//   press Type.Method [number] what a button or slider of the open scene does
//   wait SECONDS               the game runs that long
//   look                       prints what the screen shows
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Feeds text commands into the game one frame step at a time. quit is set by Application.quitting
/// and stops both the reading loop in Main and a wait in progress.
/// </summary>
public class Session
{
    public bool quit;

    public static void Main()
    {
        var session = new Session();
        string line;
        while (!session.quit && (line = Console.ReadLine()) != null)
        {
            session.Run(line);
        }
    }

    public Session()
    {
        Engine.Reset();
        // Unhooking Build before hooking it leaves a single handler even if several Sessions are
        // made in one process, so each load builds its scene once.
        SceneManager.sceneLoaded -= Scenes.Build;
        SceneManager.sceneLoaded += Scenes.Build;
        Application.quitting += () => quit = true;
        SceneManager.LoadScene("Menu");
        Engine.Frame();
        Engine.Frame();
    }

    /// <summary>
    /// The invariant culture makes "0.5" parse as one half whatever the system locale.
    /// </summary>
    static float Number(string word) => float.Parse(word, CultureInfo.InvariantCulture);

    public void Run(string line)
    {
        // A blank line does nothing and is not echoed; any other line is echoed, trimmed, after ">
        // ".
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0)
        {
            return;
        }
        Console.WriteLine("> " + line.Trim());
        try
        {
            switch (words[0])
            {
                case "hover":
                    // The point is the centre of the square's top face: y 0.5, since a tile's box
                    // is 1 unit high around y 0. It is projected to the screen, and PlayerMove's
                    // raycast goes back through it. Without a board camera the error falls to the
                    // catch below.
                    Input.mousePosition = Camera.main.WorldToScreenPoint(new Vector3(Number(words[1]), 0.5f, Number(words[2])));
                    Engine.Frame();
                    break;
                case "click":
                    Input.PressMouseButton();
                    Engine.Frame();
                    break;
                case "press":
                    // Without a number the method receives 0.
                    Press(words[1], words.Length > 2 ? Number(words[2]) : 0);
                    Engine.Frame();
                    break;
                case "wait":
                    // The frame count is the seconds divided by Engine.deltaTime, rounded. With a
                    // deltaTime of 0.02, "wait 1" runs 50 frames, stopping early if the game
                    // quits.
                    for (int i = 0; i < Math.Round(Number(words[1]) / Engine.deltaTime) && !quit; i++)
                    {
                        Engine.Frame();
                    }
                    break;
                case "look":
                    Look();
                    break;
                default:
                    // An unknown command word gives the same usage message as a malformed command.
                    throw new FormatException();
            }
        }
        catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException || e is NullReferenceException)
        {
            // A missing word raises IndexOutOfRangeException, a bad number FormatException and a
            // missing camera NullReferenceException; any other exception leaves Run.
            Console.WriteLine("commands: hover X Z | click | press Type.Method [number] | wait SECONDS | look (hover needs a board)");
        }
    }

    // the method of the open scene's component of that type, as its button or slider calls it
    static void Press(string target, float number)
    {
        string[] parts = target.Split('.');
        // The type is looked up by full name in the game's assembly, the one holding MainMenu. The
        // first live component of that type is taken, and the method is named by whatever follows
        // the last dot. So "press LevelManager.ResetScene" reloads the active scene.
        Type type = typeof(MainMenu).Assembly.GetType(parts[0]);
        UnityEngine.Object component = type == null ? null : UnityEngine.Object.FindObjectOfType(type);
        MethodInfo method = type?.GetMethod(parts.Last());
        // The bool test of an engine object treats a destroyed component as missing too.
        if (!component || method == null)
        {
            Console.WriteLine("nothing in this scene does " + target);
            return;
        }
        try
        {
            // A method with one parameter receives the number as a float; a parameterless one is
            // called with no arguments.
            method.Invoke(component, method.GetParameters().Length == 1 ? new object[] { number } : null);
        }
        catch (TargetInvocationException e)
        {
            // An exception thrown inside the game method is unwrapped and logged, and the session
            // goes on.
            Debug.LogException(e.InnerException);
        }
    }

    static void Look()
    {
        Console.WriteLine("scene: " + SceneManager.GetActiveScene().name);
        foreach (TextMeshProUGUI t in UnityEngine.Object.FindObjectsOfType<TextMeshProUGUI>())
        {
            // Texts with no parent pass this test as well, since the null HealthBar converts to
            // false.
            if (t.text != "" && !t.transform.parent?.GetComponent<HealthBar>())
            {
                Console.WriteLine("text " + t.name + ": " + t.text.Replace("\n", " | "));
            }
        }
        foreach (Slider s in UnityEngine.Object.FindObjectsOfType<Slider>())
        {
            Console.WriteLine("slider " + s.name + ": " + s.value.ToString(CultureInfo.InvariantCulture));
        }
        TurnManager turnManager = UnityEngine.Object.FindObjectOfType<TurnManager>();
        // Outside a level there is no TurnManager, and the empty array prints no units.
        foreach (TacticsMove u in turnManager ? turnManager.playersList.Concat(turnManager.npcsList) : new TacticsMove[0])
        {
            Vector3 p = u.transform.position;
            // A dead unit shows no position or health. Positions round to the nearest square, and
            // "outlined" marks a unit whose Outline is enabled.
            Console.WriteLine("unit " + u.name + (u.isDead ? " dead" : " at " + Math.Round(p.x) + "," + Math.Round(p.z) + " health "
                + u.GetComponentInChildren<HealthBar>().hpText.text + (u.GetComponent<Outline>().enabled ? " outlined" : "")));
        }
        // Counts every Transform named as one of the prefabs plus "(Clone)", the name
        // Object.Instantiate gives copies.
        int Copies(params string[] prefabs) =>
            UnityEngine.Object.FindObjectsOfType<Transform>().Count(t => prefabs.Any(p => t.name == p + "(Clone)"));
        Console.WriteLine("highlights: " + Copies("Highlight") + ", arrows: " + Copies("Arrow", "StraightArrow", "CurveArrow"));
        // Lists the clip names of the sources currently playing; with none, nothing follows the
        // colon.
        Console.WriteLine("playing: " + string.Join(", ", UnityEngine.Object.FindObjectsOfType<AudioSource>().Where(a => a.isPlaying).Select(a => a.clip.name)));
    }
}
