// The example host: the program's start. It does the engine's part: loads the scenes, runs the
// frame loop and turns typed commands into taps, drags and waits.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Host
{
    public static void Main(string[] args)
    {
        CultureInfo.DefaultThreadCurrentCulture = CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        int seed = Environment.TickCount;
        string data = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "ball-drop");
        for (int i = 0; i + 1 < args.Length; i += 2)
        {
            if (args[i] == "--seed")
            {
                seed = int.Parse(args[i + 1]);
            }
            else if (args[i] == "--data")
            {
                data = args[i + 1];
            }
        }
        Start(data, seed);
        string line;
        while ((line = Console.ReadLine()) != null && Execute(line))
        {
        }
    }

    /// <summary>
    /// Starts the program afresh: the profile in the data folder, the seed, then scene 0.
    /// </summary>
    public static void Start(string data, int seed)
    {
        Engine.Reset();
        Application.persistentDataPath = data;
        UnityEngine.Random.InitState(seed);
        Engine.AddScene("game", Scenes.BuildGame);
        Engine.AddScene("shop", Scenes.BuildShop);
        SceneManager.LoadScene(0);
        Engine.Run(0.05f);
    }

    /// <summary>
    /// Runs one command; false on quit. A tap, press, move or release takes one frame.
    /// </summary>
    public static bool Execute(string line)
    {
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0)
        {
            return true;
        }
        Console.WriteLine("> " + line.Trim());
        float Number(int index) => float.Parse(words[index], CultureInfo.InvariantCulture);
        switch (words[0])
        {
            case "look":
                Look();
                break;
            case "tap":
                Tap(words[1]);
                break;
            case "press":
                Input.Press(Number(1), Number(2));
                Engine.Run(0);
                break;
            case "move":
                Input.Move(Number(1), Number(2));
                Engine.Run(0);
                break;
            case "release":
                Input.Release();
                Engine.Run(0);
                break;
            case "wait":
                Engine.Run(Number(1));
                break;
            case "quit":
                return false;
            default:
                Console.WriteLine("commands: look, tap NAME, press X Y, move X Y, release, wait SECONDS, quit");
                break;
        }
        return true;
    }

    /// <summary>
    /// A tap on a button works only while the button is on screen; one frame runs after it.
    /// </summary>
    private static void Tap(string name)
    {
        if (!Scenes.Buttons.TryGetValue(name, out var button) || !button.button.activeInHierarchy)
        {
            Console.WriteLine($"no button {name} on screen");
            return;
        }
        try
        {
            button.press();
        }
        catch (Exception e)
        {
            Debug.LogException(e);
        }
        Engine.Run(0);
    }

    private static void Look()
    {
        Console.WriteLine("scene: " + Scenes.Current);
        foreach (Text text in UnityEngine.Object.FindObjectsOfType<Text>())
        {
            Console.WriteLine($"text {Path(text.transform)}: {text.text}");
        }
        foreach (TMP_Text text in UnityEngine.Object.FindObjectsOfType<TMP_Text>())
        {
            Console.WriteLine($"text {Path(text.transform)}: {text.text.Replace("\n", "\\n")}");
        }
        foreach (Image image in UnityEngine.Object.FindObjectsOfType<Image>())
        {
            Console.WriteLine($"image {Path(image.transform)}: " + (image.sprite ? image.sprite.name : $"fill {image.fillAmount:F2}"));
        }
        Console.WriteLine("buttons: " + string.Join(" ", Scenes.Buttons.Where(b => b.Value.button.activeInHierarchy).Select(b => b.Key)));
        Ball ball = UnityEngine.Object.FindObjectOfType<Ball>();
        if (ball)
        {
            Transform skin = ball.transform.Cast<Transform>().FirstOrDefault(t => t.name.StartsWith("Skin"));
            Console.WriteLine($"ball: {ball.transform.position} skin: {skin?.name}");
        }
        GameData gameData = UnityEngine.Object.FindObjectOfType<GameData>();
        if (gameData.CurrentPlatform)
        {
            Console.WriteLine($"platform: {gameData.CurrentPlatform.transform.position}");
        }
        Console.WriteLine($"orbs: {UnityEngine.Object.FindObjectsOfType<SphereBehavior>().Length} cubes: {UnityEngine.Object.FindObjectsOfType<DeathTrigger>().Length}");
    }

    private static string Path(Transform transform)
    {
        return transform.parent == null || transform.parent.parent == null && transform.parent.name == "Canvas"
            ? transform.name : Path(transform.parent) + "/" + transform.name;
    }
}
