using System;
using System.Globalization;
using System.IO;
using System.Linq;
using Xunit;

// The engine's state is static: every test is in this one class, so they run one at a time.
public class GameTests
{
    /// <summary>
    /// 0.1, 0.2 and 0.3 s are frames 6, 12 and 18. Play loads GameScene at the end of frame 18, so
    /// level 1 starts at frame 19.
    /// </summary>
    const string Menu = "0.1 Accept\n0.2 Controls\n0.3 Play\n";
    // Level 1 starts at frame 19 and level 2 at frame 425 when level 1 is played as below; a dot
    // is in the hit marker from 134 frames after its level starts, then every beat of 29 frames.
    static readonly string Level1 = Beats(164, "DDDDDDDDDD");
    static readonly string Level2 = Beats(570, "DDWDDSDDDDDD");

    /// <summary>
    /// Frame to seconds, truncated to milliseconds so Run rounds it back up to the same frame: 164
    /// gives 2.733, and 2.733 * 60 = 163.98 rounds up to 164. Beat i is at frame + 29 * i.
    /// </summary>
    static string Beats(int frame, string keys) =>
        string.Concat(keys.Select((key, i) => $"{Math.Floor((frame + 29 * i) / 60.0 * 1000) / 1000} {key}\n"));

    static (double time, string text)[] Play(string input)
    {
        var output = new StringWriter();
        Program.Run(new StringReader(input), output);
        // Each output line is the clock, a space, then the text.
        return output.ToString().Split('\n', StringSplitOptions.RemoveEmptyEntries)
            .Select(line => line.Split(' ', 2))
            .Select(parts => (double.Parse(parts[0], CultureInfo.InvariantCulture), parts[1]))
            .ToArray();
    }

    static string[] Texts(string input) => Play(input).Select(line => line.text).ToArray();

    /// <summary>
    /// A line that is absent gives IndexOf -1, so the whole array is returned.
    /// </summary>
    static string[] After(string[] texts, string line) => texts.Skip(Array.IndexOf(texts, line) + 1).ToArray();

    [Fact]
    public void Menu_buttons_lead_to_GameScene_and_load_level_1()
    {
        Assert.Equal(new[] { "Scene Menu", "Accepted Menu", "Confirmed Controls Menu", "Confirmed Play Menu", "Scene GameScene",
            "Starting level generation...", "Text LEVEL 1", "Audio loop" }, Texts(Menu + "1 End\n"));
    }

    [Fact]
    public void Both_levels_played_without_a_miss_reach_Finish_where_Escape_quits()
    {
        // Escape at 16 s quits the run before the 20 s "End".
        var texts = Texts(Menu + Level1 + Level2 + "16 Escape\n20 End\n");
        Assert.Equal(new[] { "Red", "Blue", "Yellow", "Green", "Red", "Blue", "Yellow", "Green", "Red" },
            texts.Where(t => t.StartsWith("New Dot")).Take(9).Select(t => t.Split('-')[1]));
        Assert.DoesNotContain("Big Loser!", texts);
        Assert.Equal(new[] { "Text LEVEL 2", "Audio loop" }, After(texts, "Winner Winner Chicken Dinner").Take(2));
        Assert.Equal(new[] { "Winner Winner Chicken Dinner", "Scene Finish", "Quit Button Pressed" }, texts.TakeLast(3));
    }

    [Fact]
    public void A_move_before_a_dot_is_in_the_marker_fails_level_1()
    {
        Assert.Equal(new[] { "Big Loser!", "Text LEVEL 1", "Audio loop", "Audio fail", "Moved too early..." },
            After(Texts(Menu + "1 D\n2 End\n"), "Audio loop"));
    }

    [Fact]
    public void A_dot_not_hit_fails_the_level()
    {
        var texts = Texts(Menu + "3.5 End\n");
        Assert.Equal(new[] { "Dot was not hit!", "Big Loser!", "Text LEVEL 1", "Audio loop", "Audio fail" }, After(texts, "New Dot In Hit Marker -Blue"));
    }

    [Fact]
    public void A_fail_on_level_2_goes_back_to_level_1()
    {
        var texts = Texts(Menu + Level1 + "10 End\n");
        Assert.Equal(new[] { "Dot was not hit!", "Big Loser!", "Text LEVEL 1" }, After(texts, "Text LEVEL 2").Skip(3).Take(3));
    }

    [Fact]
    public void A_move_onto_an_empty_cell_is_refused_and_the_beat_can_still_be_played()
    {
        // On level 2 the player stands on tile 19, beside the empty tile 20, then plays the Yellow dot with W.
        var texts = Texts(Menu + Level1 + Beats(570, "DD") + "10.266 D\n10.466 W\n11 End\n");
        // 10.266 s is frame 616, between beats. 10.466 s is frame 628, the third beat of level 2
        // (570 + 2 * 29).
        Assert.Contains("Attempted Invalid Move at 20", texts);
        Assert.DoesNotContain("Big Loser!", texts);
    }

    [Fact]
    public void A_step_onto_another_colour_in_the_window_misses_the_dot_and_fails()
    {
        // Tile 9, above the start tile, is Green while the second dot is Blue.
        var texts = Texts(Menu + "2.733 D\n3.216 W\n4 End\n");
        // 2.733 s is frame 164, the first beat. 3.216 s rounds up to frame 193, the second beat.
        Assert.DoesNotContain("Moved too early...", texts);
        Assert.Equal(new[] { "Dot was not hit!", "Big Loser!" }, After(texts, "New Dot In Hit Marker -Yellow").Take(2));
    }

    [Fact]
    public void No_finish_after_the_last_dot_fails_the_level_5_seconds_later()
    {
        // Nine beats, one fewer than Level1 plays.
        var lines = Play(Menu + Beats(164, "DDDDDDDDD") + "11 End\n");
        var fail = Assert.Single(lines, line => line.text == "Big Loser!");
        // The last dot spawns at 4.667 s, the next beat at 5.150 s starts the 5 s.
        Assert.InRange(fail.time, 10.1, 10.2);
    }

    [Fact]
    public void Escape_in_GameScene_ends_the_run()
    {
        var texts = Texts(Menu + "1 Escape\n5 End\n");
        Assert.DoesNotContain(texts, t => t.StartsWith("New Dot"));
    }

    [Fact]
    public void Level_GetTileID_names_start_finish_tiles_and_empty_cells()
    {
        var level = new Level();
        level.tiles.Add(new Tile { id = "Red" });
        level.tiles.Add(null);
        Assert.Equal("Start", level.GetTileID(-1));
        Assert.Equal("Finish", level.GetTileID(100));
        Assert.Equal("Red", level.GetTileID(0));
        Assert.Null(level.GetTileID(1));
    }
}
