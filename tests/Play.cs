using System;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;

// The engine keeps static state, so the tests run one at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Plays the game through the start's scenes and commands, as a player would.</summary>
static class Play
{
    static Play() => Scenes.Register();

    public static void Load(string scene)
    {
        SceneManager.LoadScene(scene);
        Frames(2);
    }

    /// <summary>
    /// Level 1 (or another level) with its start countdown over, and the first super power-up
    /// moved out of the way to a corner in the frame it spawns, before a car can touch it.
    /// </summary>
    public static void Match(string level = "Level 1")
    {
        Load(level);
        Xunit.Assert.True(Until(() => GameObject.FindGameObjectWithTag("SuperPowerUp")));
        GameObject.FindGameObjectWithTag("SuperPowerUp").transform.position = new Vector3(12, 0.3f, 12);
        Frames(1);
    }

    public static void Run(params string[] commands)
    {
        foreach (var command in commands)
            Program.Run(command);
    }

    public static void Frames(int count) => Program.Frames(count);

    /// <summary>Runs frames until the condition holds, for at most the given seconds.</summary>
    public static bool Until(Func<bool> condition, float seconds = 5)
    {
        for (int i = 0; i < seconds * 60 && !condition(); i++)
            Frames(1);
        return condition();
    }

    /// <summary>Red dashes alone into Blue, which waits at the middle; returns just after the hit.</summary>
    public static void RedDashesIntoBlue()
    {
        Match();
        GameObject.Find("Blue").transform.position = new Vector3(0, 0.25f, 0);
        Run("red Dash");
        Xunit.Assert.True(Until(() => Score("Red").paintedArea > 0));
    }

    public static T Get<T>(string name) => GameObject.Find(name).GetComponent<T>();
    public static PlayerScoreDisplayer Score(string car) => Get<PlayerScoreDisplayer>(car + " Score");
    public static DashAndCollisionManager Dash(string car) => Get<DashAndCollisionManager>(car);
    public static CarController Car(string car) => Get<CarController>(car);
    public static Vector3 Position(string name) => GameObject.Find(name).transform.position;
    public static bool Shown(string name) => GameObject.Find(name)?.GetComponent<UnityEngine.UI.Graphic>().enabled == true;
    public static string Text(string name) => Get<TMPro.TMP_Text>(name).text;
    public static string Scene => SceneManager.GetActiveScene().name;
    public static int Tiles(string material) =>
        Array.FindAll(GameObject.FindGameObjectsWithTag("ColorGrid"), t => t.GetComponent<MeshRenderer>().sharedMaterial.name == material).Length;

    public static string Printed(Action act)
    {
        var output = new StringWriter();
        var console = Console.Out;
        Console.SetOut(output);
        try { act(); }
        finally { Console.SetOut(console); }
        return output.ToString();
    }
}
