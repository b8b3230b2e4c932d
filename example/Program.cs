using System;
using System.Globalization;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Object = UnityEngine.Object;

/// <summary>
/// The start: plays the engine's part for the game's scripts. It loads the menu, then takes one
/// command a line from standard input until the input ends or the game quits, and prints what
/// the screen shows on `show`.
/// </summary>
public static class Program
{
    const float Frame = 1f / 60;

    public static void Main()
    {
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        Scenes.Register();
        SceneManager.LoadScene("Menu");
        Frames(2);
        for (string line; !Application.quitRequested && (line = Console.ReadLine()) != null;)
            Run(line);
    }

    /// <summary>
    /// Runs one command. A key press or a click acts in the next frame, and one more frame follows
    /// it, so that a scene it loads has started. A wrong command prints a line and changes nothing.
    /// </summary>
    public static void Run(string line)
    {
        var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        switch (words.FirstOrDefault())
        {
            case null:
                return;
            case "wait" when words.Length == 2 && Number(words[1], out var seconds) && seconds >= 0:
                Frames((int)Math.Round(seconds * 60));
                return;
            case "press" when words.Length == 2 && Enum.TryParse<KeyCode>(words[1], out var key) && key.ToString() == words[1]:
                Input.Press(key);
                Frames(2);
                return;
            case "click" when Scenes.Buttons.TryGetValue(string.Join(' ', words.Skip(1)), out var button):
                button();
                Frames(2);
                return;
            case "show" when words.Length == 1:
                Show();
                return;
            case "red" or "blue" when GameObject.Find(words[0] == "red" ? "Red" : "Blue") is GameObject car && Act(car.GetComponent<PlayerInput>(), words[1..]):
                return;
        }
        Console.WriteLine("not a command here: " + line.Trim());
    }

    /// <summary>A car's input actions: Move X Y (0 0 releases), Dash, Dash up, Horn.</summary>
    static bool Act(PlayerInput input, string[] words)
    {
        if (words.Length == 3 && words[0] == "Move" && Number(words[1], out var x) && Number(words[2], out var y))
            input.Send("Move", x != 0 || y != 0, new Vector2(x, y));
        else if (words.Length == 1 && words[0] is "Dash" or "Horn")
            input.Send(words[0], true);
        else if (words.Length == 2 && words[0] == "Dash" && words[1] == "up")
            input.Send("Dash", false);
        else
            return false;
        return true;
    }

    static bool Number(string word, out float value) =>
        float.TryParse(word, NumberStyles.Float, CultureInfo.InvariantCulture, out value) && float.IsFinite(value);

    public static void Frames(int count)
    {
        for (int i = 0; i < count; i++)
            Engine.Step(Frame);
    }

    /// <summary>The screen as text: the scene, its buttons, texts and images, cars, cameras, tiles, effects and music.</summary>
    static void Show()
    {
        Console.WriteLine($"scene {SceneManager.GetActiveScene().name}, screen {Screen.width}x{Screen.height}");
        if (Scenes.Buttons.Count > 0)
            Console.WriteLine("buttons: " + string.Join(", ", Scenes.Buttons.Keys));
        foreach (var g in Object.FindObjectsOfType<Graphic>().Where(g => g.enabled))
            Console.WriteLine((g is TMP_Text t ? $"text {g.gameObject.name} \"{t.text}\"" : $"image {g.gameObject.name} fill {((Image)g).fillAmount:0.00}")
                + $" {g.color} at {(g.transform is RectTransform r ? r.anchoredPosition.ToString() : g.transform.position.ToString())}");
        foreach (var car in Object.FindObjectsOfType<CarController>())
            Console.WriteLine($"car {car.gameObject.name} at {car.transform.position} speed {car.GetComponent<Rigidbody>().velocity.magnitude:0.00}");
        foreach (var camera in Object.FindObjectsOfType<Camera>())
            Console.WriteLine($"camera {camera.gameObject.name} field of view {camera.fieldOfView:0.0}");
        var tiles = GameObject.FindGameObjectsWithTag("ColorGrid");
        if (tiles.Length > 0)
            Console.WriteLine("tiles: " + string.Join(", ", tiles.GroupBy(t => t.GetComponent<MeshRenderer>().sharedMaterial.name).Select(g => $"{g.Key} {g.Count()}")));
        foreach (var effect in Object.FindObjectsOfType<ParticleSystem>().Where(p => p.isEmitting))
            Console.WriteLine($"effect {effect.gameObject.name} at {effect.transform.position}");
        foreach (var music in Object.FindObjectsOfType<AudioSource>().Where(a => a.isPlaying))
            Console.WriteLine($"music {music.clip.name}, volume {music.volume:0.00}");
    }
}
