using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// One run of the example host on a fresh profile folder, its output captured, and a player who
/// types its commands.
/// </summary>
public sealed class Game : IDisposable
{
    private readonly StringWriter output = new StringWriter();
    private readonly TextWriter console = Console.Out;
    public readonly string Data = Path.Combine(Path.GetTempPath(), "ball-drop-test-" + Guid.NewGuid());

    public Game(string profile = null)
    {
        Console.SetOut(output);
        if (profile != null)
        {
            Directory.CreateDirectory(Data);
            File.WriteAllText(Path.Combine(Data, "PlayerPrefs.json"), "{\"ints\":{},\"strings\":{\"USER_DATA\":\"" + profile.Replace("\"", "\\\"") + "\"}}");
        }
        Host.Start(Data, 1);
    }

    public string Output => output.ToString();

    /// <summary>
    /// Runs the commands and returns what they printed.
    /// </summary>
    public string Do(params string[] commands)
    {
        return Printed(() =>
        {
            foreach (string command in commands)
            {
                Host.Execute(command);
            }
        });
    }

    /// <summary>
    /// Runs the action and returns what it printed.
    /// </summary>
    public string Printed(Action action)
    {
        int mark = output.GetStringBuilder().Length;
        action();
        return output.ToString().Substring(mark);
    }

    public void Restart()
    {
        Host.Start(Data, 1);
    }

    public GameData GameData => UnityEngine.Object.FindObjectOfType<GameData>();

    /// <summary>
    /// The profile as it is stored.
    /// </summary>
    public UserData Saved => JsonUtility.FromJson<UserData>(PlayerPrefs.GetString(UserData.USER_DATA_KEY));

    public static T Find<T>() where T : class => UnityEngine.Object.FindObjectOfType<T>();

    public string Text(string path) => Do("look").Split('\n').First(l => l.StartsWith("text " + path + ":")).Substring(path.Length + 7).Trim();

    public string Buttons => Do("look").Split('\n').First(l => l.StartsWith("buttons:")).Substring(8).Trim();

    /// <summary>
    /// Drags so that the ball lands on the centre of the current platform (or, away, flies off it),
    /// until the platform is hit or the round ends.
    /// </summary>
    public void Fall(bool away = false)
    {
        Platform target = GameData.CurrentPlatform;
        float x = 540, y = 960;
        Do($"press {x} {y}", "wait 0.02");
        for (float t = 0; t < 12 && GameData.CurrentPlatform == target && GameData.isPlaying && GameData.Ball; t += 0.05f)
        {
            Vector3 d = target.transform.position - GameData.Ball.transform.position;
            Vector3 v = GameData.Ball.GetComponent<Rigidbody>().velocity;
            float time = Math.Max(0.3f, (v.y + (float)Math.Sqrt(v.y * v.y + 2 * 9.81f * Math.Max(0, -d.y))) / 9.81f);
            x += away ? -Math.Sign(d.x) * 1000 : (d.x / time - v.x) * Screen.width / 20f;
            y += away ? -Math.Sign(d.z) * 1000 : (d.z / time - v.z) * Screen.height / 20f;
            Do($"move {x} {y}", "wait 0.05");
        }
        Do("release", "wait 0.02");
    }

    /// <summary>
    /// Lands on both platforms of a level-1 round and waits for the level-passed screen.
    /// </summary>
    public void PassLevel()
    {
        Fall();
        Fall();
        Do("wait 2.3");
    }

    public void Dispose()
    {
        AppodealUtils.ChangeAdsMode(AppodealUtils.MODE_GENERAL);
        AppodealAds.Unity.Api.Appodeal.SetLoaded(AppodealAds.Unity.Api.Appodeal.REWARDED_VIDEO | AppodealAds.Unity.Api.Appodeal.INTERSTITIAL, true);
        Console.SetOut(console);
        Assert.DoesNotContain("[Exception]", Output);
        if (Directory.Exists(Data))
        {
            Directory.Delete(Data, true);
        }
    }
}
