/*
 * Drives the game scenes through the Play helpers. Each test loads a level or the menu, sets
 * fields on game components or sends text commands, steps frames or waits, and then reads back
 * text, positions, tile materials or flags. Match parks the first super power-up in a corner, so
 * any test that needs the pickup moves it onto a car itself.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;
using static Play;
using Object = UnityEngine.Object;

/// <summary>The rules and branches that the jobs rest on.</summary>
public class Rules
{
    /// <summary>
    /// Net scores are each car's painted area minus what the other covered. In the first row Red
    /// has 41-10=31 and Blue has 35-5=30, so Red wins. In the second row Red has 40-11=29, so Blue
    /// wins. In the third both have 30, giving "Equal".
    /// </summary>
    [Theory]
    [InlineData(41, 5, 35, 10, "Red car wins!\nPress ESC to Menu.")]
    [InlineData(40, 5, 35, 11, "Blue car wins!\nPress ESC to Menu.")]
    [InlineData(40, 5, 35, 10, "Equal")]
    public void The_winner_painted_more_less_what_the_other_covered(int redPainted, int redCovered, int bluePainted, int blueCovered, string endText)
    {
        Match();
        (Score("Red").paintedArea, Score("Red").coveredArea) = (redPainted, redCovered);
        (Score("Blue").paintedArea, Score("Blue").coveredArea) = (bluePainted, blueCovered);
        // A clock set just above zero runs out inside the 0.1-second wait, so the end text is read
        // after the match ends.
        Get<GameControl>("GameControl").timeRemaining = 0.01f;
        Run("wait 0.1");
        Assert.Equal(endText, Text("End Text"));
    }

    [Fact]
    public void A_score_goes_negative_when_the_opponent_covered_more_than_it_painted()
    {
        Match();
        // Red's 40 painted minus Blue's 55 covered gives -15, and one frame lets the display
        // refresh.
        Score("Red").paintedArea = 40;
        Score("Blue").coveredArea = 55;
        Frames(1);
        Assert.Equal("Score: -15", Text("Red Score"));
    }

    [Fact]
    public void The_countdown_shows_3_2_1_then_hides_and_the_clock_runs_from_1_00_to_0_01()
    {
        // Load rather than Match, so the countdown is watched from its start.
        Load("Level 1");
        foreach (var shown in new[] { "3", "2", "1" })
        {
            // Each digit is read halfway through its one-second step, away from the moments it
            // switches.
            Run("wait 0.5");
            Assert.Equal(shown, Text("Start Count Down"));
            Run("wait 0.5");
        }
        Run("wait 0.1");
        Assert.False(Shown("Start Count Down"));
        Assert.Equal("1:00", Text("Clock"));
        // The test expects 0.5 seconds left to show as 0:01.
        Get<GameControl>("GameControl").timeRemaining = 0.5f;
        Frames(1);
        Assert.Equal("0:01", Text("Clock"));
    }

    [Fact]
    public void Level_2_rolls_again_a_power_up_that_falls_in_its_restricted_area()
    {
        Match("Level 2");
        // Destroying the pickup and clearing the static flag lets a new one spawn on the next
        // frame. Each of the forty must lie outside the square where both |x| and |z| are under 5.
        for (int i = 0; i < 40; i++)
        {
            var pickup = GameObject.FindGameObjectWithTag("SuperPowerUp");
            Assert.False(Math.Abs(pickup.transform.position.x) < 5 && Math.Abs(pickup.transform.position.z) < 5);
            Object.Destroy(pickup);
            GameControl.superPowerUpExist = false;
            Frames(1);
        }
    }

    [Fact]
    public void The_dash_stops_when_its_energy_runs_out_and_the_energy_refills()
    {
        Match();
        var dash = Dash("Red");
        // Holding Dash for 1.55 seconds drains the energy to near zero. Releasing with "up" lets
        // it refill to maxEnergy, compared to one decimal place.
        Run("red Dash", "wait 1.55");
        Assert.False(dash.isDashing);
        Assert.InRange(dash.dashEnergy, 0, 0.1f);
        Run("red Dash up", "wait 1.6");
        Assert.Equal(dash.maxEnergy, dash.dashEnergy, 1);
    }

    [Fact]
    public void When_both_cars_dash_each_paints_the_tiles_nearer_itself()
    {
        Match();
        Run("red Dash", "blue Dash");
        // Red's painted tiles must all lie at lower z than Blue's.
        Assert.True(Until(() => Score("Red").paintedArea > 0));
        var tiles = GameObject.FindGameObjectsWithTag("ColorGrid");
        float Z(string colour, Func<float[], float> pick) =>
            pick(tiles.Where(t => t.GetComponent<MeshRenderer>().sharedMaterial.name == colour).Select(t => t.transform.position.z).ToArray());
        Assert.True(Score("Blue").paintedArea > 0);
        Assert.True(Z("Red", z => z.Max()) < Z("Blue", z => z.Min()));
    }

    [Fact]
    public void A_power_up_lasts_ten_seconds_and_leaves_pickups_touched_meanwhile()
    {
        Match();
        var car = Car("Red");
        // The parked pickup is moved onto Red. A second pickup placed on Red must survive the ten
        // seconds. The 9.8 and 0.3-second waits bracket that limit, after which the colour and
        // accelerations return to their walking values.
        GameObject.FindGameObjectWithTag("SuperPowerUp").transform.position = Position("Red");
        Frames(2);
        Assert.True(car.superPowerUp);
        var second = GameObject.FindGameObjectWithTag("SuperPowerUp");
        second.transform.position = Position("Red");
        Run("red Move 0 1", "red Move 0 0", "wait 9.8");
        Assert.True(second);
        Assert.Equal(car.powerUpIndicator, car.DashIndicator.color);
        Run("wait 0.3");
        Assert.False(car.superPowerUp || Dash("Red").isDashing);
        Assert.Equal(car.dashIndicatoriginal, car.DashIndicator.color);
        Assert.Equal((car.rb.mass * car.speedFactor, car.maxWalkAcceleration), (car.currentAcceleration, car.maxAcceleration));
    }

    [Fact]
    public void A_car_passes_through_its_own_temporary_bouncer_but_not_the_other_cars()
    {
        Match();
        Run("press E");
        // The lower-z bouncer goes into Red's path and Red must drive past it. The other is set 2
        // units ahead, and Red must stop about a unit short of it.
        var bouncers = Object.FindObjectsOfType<TempBouncer>().OrderBy(b => b.transform.position.z).ToArray();
        bouncers[0].transform.position = new Vector3(0, 0.25f, -6.5f);
        Run("red Move 0 1", "wait 1");
        Assert.True(Position("Red").z > -5);
        bouncers[1].transform.position = Position("Red") + new Vector3(0, 0, 2);
        Run("wait 1");
        Assert.True(Position("Red").z < bouncers[1].transform.position.z - 0.99f);
    }

    [Fact]
    public void The_opponent_arrow_sits_on_the_left_top_or_right_edge_and_clamps_behind()
    {
        Match();
        var arrow = GameObject.Find("Red Opponent Arrow").GetComponent<RectTransform>();
        var view = Get<Camera>("Red Camera").pixelRect;
        // The half-size of Red's view, less a 50-pixel margin. The cases put Blue to the left, to
        // the right, ahead at the middle of the top-left half, and straight behind, where the
        // arrow is clamped to (w, -h).
        float w = view.width / 2 - 50, h = view.height / 2 - 50;
        foreach (var (x, z, at) in new[] { (-10f, -8f, new Vector2(-w, 0)), (10f, -8f, new Vector2(w, 0)), (-4.1421f, 2f, new Vector2(-w / 2, h)), (0f, -14f, new Vector2(w, -h)) })
        {
            GameObject.Find("Blue").transform.position = new Vector3(x, 0.25f, z);
            Frames(1);
            Assert.InRange(((Vector3)at - arrow.anchoredPosition).magnitude, 0, 0.1f);
        }
    }

    [Fact]
    public void Each_tutorial_stage_waits_for_both_cars()
    {
        Load("Level T");
        // Prompt 2 shows only once both cars have painted 11. Red's dash acceleration of 15 alone
        // brings no Prompt 3 until Blue's matches it. Red's 489 painted still leaves no End
        // Prompt.
        Score("Red").paintedArea = 11;
        Frames(2);
        Assert.True(Shown("Prompt 1"));
        Score("Blue").paintedArea = 11;
        Frames(2);
        Assert.True(Shown("Prompt 2"));
        Car("Red").maxDashAcceleration = 15;
        Frames(2);
        Assert.Null(GameObject.Find("Prompt 3"));
        Car("Blue").maxDashAcceleration = 15;
        Score("Red").paintedArea = 489;
        Frames(2);
        Assert.True(Shown("Prompt 3"));
        Assert.Null(GameObject.Find("End Prompt"));
    }

    [Fact]
    public void A_second_music_player_destroys_itself()
    {
        // Returning to Menu after MapSelect must leave exactly one MusicDisplay, with its drums
        // track still playing.
        Load("Menu");
        Load("MapSelect");
        Load("Menu");
        var player = Assert.Single(Object.FindObjectsOfType<MusicDisplay>());
        Assert.True(player._Audio__Drums_Only.isPlaying);
    }

    [Fact]
    public void A_wrong_command_says_so_in_one_line_and_changes_nothing()
    {
        Load("Menu");
        // Each bad input, including a car command on the menu, must print one non-empty line.
        // Because Time.time is unchanged, no frame was stepped.
        float time = Time.time;
        foreach (var wrong in new[] { "fly", "wait soon", "press Q", "press 1", "click Nowhere", "red Dash", "show all" })
            Assert.Single(Printed(() => Run(wrong)).Split('\n', StringSplitOptions.RemoveEmptyEntries));
        Assert.Equal("Menu", Scene);
        Assert.Equal(time, Time.time);
    }
}
