// Does the Unity host's part: builds the three scenes and their prefabs as the scene and asset files
// would, loads the levels, feeds the scripted keys and button clicks from the input, and runs the frames.
// Input: one event a line, `SECONDS NAME` (see README.md).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

// A UI button, shown while its panel is active; found by the tag "Button".
public class Button : Component
{
    /// <summary>
    /// Called by Run when an input line gives this button's GameObject name, so that name must
    /// match the one Panel gives the panel.
    /// </summary>
    public Action onClick;
}

public static class Program
{
    static readonly (string name, Color color)[] colors =
    {
        ("Red", new Color(1, 0, 0)), ("Blue", new Color(0, 0, 1)), ("Yellow", new Color(1, 1, 0)), ("Green", new Color(0, 1, 0)),
    };

    public static void Main() => Run(Console.In, Console.Out);

    public static void Run(TextReader input, TextWriter output)
    {
        var events = new List<(int frame, string name)>();
        for (string line; (line = input.ReadLine()) != null;)
        {
            string[] parts = line.Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length == 2)
                events.Add((Math.Max(1, (int)Math.Ceiling(double.Parse(parts[0], CultureInfo.InvariantCulture) * 60 - 1e-6)), parts[1].Trim()));
        }
        // The run lasts until the latest event's frame. A final line whose name is neither a key
        // nor a button, such as End, only sets that length, and with no events no frame runs.
        int last = events.Count == 0 ? 0 : events.Max(e => e.frame);
        // Builders must be registered before Load, which looks the scene name up in this
        // dictionary and throws for a name that has no builder.
        SceneManager.builders["Menu"] = BuildMenu;
        SceneManager.builders["GameScene"] = BuildGame;
        SceneManager.builders["Finish"] = BuildFinish;
        Engine.Reset(output);
        Engine.Load("Menu");
        while (!Engine.quit && Engine.frame < last)
            Engine.Frame(() =>
            {
                // Frame has already advanced Engine.frame when this runs, so events fire on the
                // frame they were given, and several on one frame run in input order.
                foreach (var e in events.Where(e => e.frame == Engine.frame))
                {
                    // A name that parses as a KeyCode is pressed for this frame only. Any other
                    // name looks for an active, not yet destroyed Button-tagged object of that
                    // name, and nothing happens if none matches.
                    if (Enum.TryParse(e.name, out KeyCode key)) Input.Press(key);
                    else GameObject.FindGameObjectsWithTag("Button").FirstOrDefault(b => b.name == e.name)?.GetComponent<Button>().onClick();
                }
            });
    }

    static GameObject Make(string name, float x = 0, string tag = "Untagged", bool prefab = false)
    {
        var gameObject = new GameObject(name, prefab) { tag = tag };
        gameObject.transform.position = new Vector2(x, 0);
        return gameObject;
    }

    /// <summary>
    /// Tagging the panel Button is what lets Run find it by name.
    /// </summary>
    static GameObject Panel(string button, Action onClick)
    {
        var panel = Make(button, tag: "Button");
        panel.AddComponent<Button>().onClick = onClick;
        return panel;
    }

    static void Box(GameObject gameObject, float width, float height) =>
        gameObject.AddComponent<Collider2D>().size = new Vector2(width, height);

    static void BuildMenu()
    {
        var menu = Make("Menu").AddComponent<Menu>();
        menu.acceptPanel = Panel("Accept", menu.AcceptMenu);
        menu.controlsPanel = Panel("Controls", menu.ControlsMenu);
        menu.gameplayPanel = Panel("Play", menu.PlayGame);
    }

    static void BuildFinish()
    {
        var ending = Make("Ending").AddComponent<Ending>();
        Panel("Quit", ending.QuitGame);
    }

    /// <summary>
    /// Each colour gets a Dot prefab, kept out of the scene for the spawner to copy, and a Tile
    /// keyed by the colour's first letter, R, B, Y or G, which is the character level rows use for
    /// it.
    /// </summary>
    static void BuildGame()
    {
        var tiles = new Dictionary<char, Tile>();
        var dots = new Dictionary<string, GameObject>();
        foreach (var (name, color) in colors)
        {
            var dot = Make(name, tag: "Dot", prefab: true);
            var script = dot.AddComponent<Dot>();
            script.id = name;
            script.color = color;
            Box(dot, 20, 20);
            dots[name] = dot;
            tiles[name[0]] = new Tile { id = name, color = color, tile = Make(name + " Tile", tag: "Tile", prefab: true) };
        }

        var world = Make("World");
        var player = Make("Player").AddComponent<Player>();
        player.effect = Make("Effect", prefab: true);
        player.cameraAnimator = Make("Main Camera").AddComponent<Animator>();

        // Dots start from x 600 and the destroyer sits at x -150, while the hit marker's 100-wide
        // box at x 0 spans -50 to 50.
        var spawner = Make("DotSpawner", 600);
        var dotSpawner = spawner.AddComponent<DotSpawner>();
        (dotSpawner.dotRed, dotSpawner.dotBlue, dotSpawner.dotYellow, dotSpawner.dotGreen) = (dots["Red"], dots["Blue"], dots["Yellow"], dots["Green"]);

        var bar = Make("RhythmBar");
        var rhythmBar = bar.AddComponent<RhythmBar>();
        var marker = Make("DotHitMarker");
        Box(marker, 100, 100);
        rhythmBar.dotHitMarker = marker.AddComponent<DotHitMarker>();
        rhythmBar.hitMarker = marker.AddComponent<Image>();
        var destroyer = Make("DotDestroyer", -150, "DotDestory");
        Box(destroyer, 20, 100);
        rhythmBar.dotDestroyer = destroyer.AddComponent<DotDestroyer>();

        var music = Make("MusicManager");
        var musicManager = music.AddComponent<MusicManager>();
        musicManager.audioSource = music.AddComponent<AudioSource>();
        musicManager.fail = new AudioClip { name = "fail" };
        musicManager.loop = new AudioClip { name = "loop" };

        var gameManager = Make("GameManager").AddComponent<GameManager>();
        player.gameManager = gameManager;
        gameManager.world = world;
        gameManager.player = player;
        gameManager.dotSpawner = spawner;
        gameManager.rhythmBar = bar;
        gameManager.musicManager = musicManager;
        gameManager.levelText = Make("LevelText").AddComponent<Text>();
        // Levels are read from the Levels folder beside the executable in ordinal file-name order,
        // so 10.txt would come before 2.txt.
        foreach (string file in Directory.GetFiles(Path.Combine(AppContext.BaseDirectory, "Levels"), "*.txt").OrderBy(f => f, StringComparer.Ordinal))
        {
            string[] lines = File.ReadAllLines(file);
            var level = new Level();
            // The first five lines give the tiles row after row, and any character that is not a
            // colour letter becomes a null tile, an empty cell.
            level.tiles.AddRange(lines.Take(5).SelectMany(row => row.Select(c => tiles.GetValueOrDefault(c))));
            // The sixth line is a space-separated list of integers, and a file with fewer lines or
            // a non-number there makes loading the scene throw.
            level.sequence.AddRange(lines[5].Split(' ', StringSplitOptions.RemoveEmptyEntries).Select(int.Parse));
            gameManager.levels.Add(level);
        }
    }
}
