/*
 * Drives the game through its scenes with xUnit, one fact per job, using the statically imported
 * Play members to load scenes, feed scripted inputs and waits through Run, and read back objects,
 * texts and scores. Each fact first loads a scene, either directly or through Match or
 * RedDashesIntoBlue, then alternates input steps with assertions on state held by the engine
 * objects, such as positions, velocities, fill amounts and the active scene name. GameObject.Find
 * and FindObjectsOfType skip inactive objects, so an assertion of null or empty passes for hidden
 * objects as well as destroyed ones.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Play;

/// <summary>One test for each job of the game.</summary>
public class Jobs
{
    /// <summary>
    /// GameObject.Find gives null when no active object has that name, so this throws instead of
    /// giving false if the music player is missing or inactive.
    /// </summary>
    static bool MusicPlays => GameObject.Find("Music Player").GetComponent<AudioSource>().isPlaying;

    [Fact]
    public void Menu_buttons_reach_every_scene_and_the_music_plays_on_in_menus_only()
    {
        Load("Menu");
        var title = GameObject.Find("Title").GetComponent<RectTransform>();
        Assert.True(title.anchoredPosition.y > 800);
        Run("wait 1");
        // The title starts above y 800 and must have slid into place at (960, 800) within one
        // second.
        Assert.Equal(new Vector2(960, 800), title.anchoredPosition);
        Run("click Play");
        Assert.Equal("MapSelect", Scene);
        Assert.True(MusicPlays);
        Run("click Back", "click Play", "click Map 2");
        Assert.Equal("Level 2", Scene);
        Assert.False(MusicPlays);
        Run("press Escape", "click Play", "click Map 1");
        Assert.Equal("Level 1", Scene);
        Run("press Escape", "click Tutorial");
        Assert.Equal("Level T", Scene);
        Run("press Escape");
        Assert.True(MusicPlays);
        Run("click Quit");
        Assert.True(Application.quitRequested);
    }

    [Fact]
    public void A_match_counts_down_runs_a_minute_names_the_winner_and_restarts()
    {
        Load("Level 1");
        Assert.Equal("3", Text("Start Count Down"));
        Run("red Dash", "wait 1");
        // A dash pressed during the countdown must leave Red at z = -8 after a second.
        Assert.Equal(-8, Position("Red").z, 3);
        GameObject.Find("Blue").transform.position = new Vector3(0, 0.25f, 0);
        // 2.1 more seconds takes the time past the three-second countdown, so the later dash and
        // release happen in open play.
        Run("wait 2.1", "red Dash", "wait 2", "red Dash up");
        Assert.False(Shown("Start Count Down"));
        Run("wait 59");
        Assert.Equal("Red car wins!\nPress ESC to Menu.", Text("End Text"));
        Assert.True(Shown("End Text"));
        // A time scale of 0 is how the end of the match freezes play.
        Assert.Equal(0, Time.timeScale);
        Assert.Null(GameObject.Find("Red Power-Up Arrow"));
        Run("press R");
        Assert.Equal("Level 1", Scene);
        Assert.False(Shown("End Text"));
        Assert.Equal(0, Score("Red").paintedArea);
        var red = GameObject.Find("Red").transform;
        // The car is tilted and sunk far below the floor; after one frame it must stand upright at
        // y = 1 and keep only its 30 degree heading.
        red.rotation = Quaternion.Euler(60, 30, 45);
        red.position = new Vector3(0, -31, 0);
        Frames(1);
        Assert.Equal(1, Position("Red").y);
        Assert.InRange((red.up - Vector3.up).magnitude, 0, 0.001f);
        Assert.Equal(30, red.eulerAngles.y, 2);
    }

    [Fact]
    public void Driving_goes_forward_steers_stays_under_the_speed_cap_and_drift_dies_down()
    {
        Match();
        var body = Get<Rigidbody>("Red");
        Run("red Move 0 1", "wait 1.5");
        Assert.True(Position("Red").z > -1);
        // After 1.5 seconds of full throttle the speed must lie in the capped band of 11 to 14.
        Assert.InRange(body.velocity.magnitude, 11, 14);
        Run("red Move 1 1", "wait 0.2");
        Assert.InRange(GameObject.Find("Red").transform.eulerAngles.y, 10, 90);
        Run("red Move 0 0", "wait 1");
        // Drift dying down means that with no input the speed falls below 1 within a second.
        Assert.True(body.velocity.magnitude < 1);
    }

    [Fact]
    public void Space_jumps_off_the_floor_and_once_more_in_the_air()
    {
        Match();
        var body = Get<Rigidbody>("Red");
        Run("press Space", "wait 0.05");
        Assert.True(body.velocity.y > 3);
        float before = body.velocity.y;
        Run("press Space", "wait 0.05");
        Assert.True(body.velocity.y > before + 4);
        before = body.velocity.y;
        Run("press Space", "wait 0.05");
        // The first press jumps and the second adds more than 4 upward; a third in the air must
        // not add speed, so only one air jump is allowed.
        Assert.True(body.velocity.y < before);
    }

    [Fact]
    public void Dashing_drains_energy_which_the_circle_and_the_wider_view_follow()
    {
        Match();
        Run("red Dash", "wait 0.5");
        var dash = Dash("Red");
        Assert.True(dash.isDashing);
        // Half a second of dashing leaves about 1 energy, which the circle shows as a fill between
        // 0.62 and 0.7.
        Assert.InRange(dash.dashEnergy, 0.95f, 1.05f);
        Assert.InRange(Get<Image>("Red Dash Energy").fillAmount, 0.62f, 0.7f);
        Assert.True(dash.playerCam.fieldOfView > 62);
    }

    [Fact]
    public void A_dash_hit_paints_the_tiles_near_it_and_scores_texts_and_crown_follow()
    {
        RedDashesIntoBlue();
        var red = Score("Red");
        Assert.Equal(Tiles("Red"), red.paintedArea);
        Assert.Equal(0, Tiles("Blue"));
        Assert.Equal("Score: " + red.paintedArea, Text("Red Score"));
        Assert.Contains(Object.FindObjectsOfType<TMPro.TextMeshPro>(), t => t.text == red.paintedArea.ToString());
        Assert.True(Shown("Crown"));
        Assert.Equal(new Vector2(300, 940), GameObject.Find("Crown").GetComponent<RectTransform>().anchoredPosition);
    }

    [Fact]
    public void A_dash_hit_on_the_other_car_speeds_the_dasher_up()
    {
        RedDashesIntoBlue();
        var car = Car("Red");
        // One dash hit sets the speed factor to 13 and the dash factor to 0.6, and the speed bar
        // shows 0.272.
        Assert.Equal(13, car.speedFactor);
        Assert.Equal(0.6, car.dashFactor, 3);
        Assert.Equal(0.272, Get<Image>("Red Dash Speed Bar").fillAmount, 3);
        Assert.Contains(Object.FindObjectsOfType<TMPro.TextMeshPro>(), t => t.text == "Speed ↑↑↑");
    }

    [Fact]
    public void A_super_power_up_spawns_is_picked_up_and_its_car_paints_what_it_drives_over()
    {
        Match();
        var pickup = Assert.Single(GameObject.FindGameObjectsWithTag("SuperPowerUp"));
        Assert.NotNull(GameObject.Find("Red Power-Up Arrow"));
        // The pickup is put 1.2 ahead of Red on z, so driving forward for half a second runs over
        // it.
        pickup.transform.position = Position("Red") + new Vector3(0, 0, 1.2f);
        Run("red Move 0 1", "wait 0.5");
        var car = Car("Red");
        Assert.True(car.superPowerUp);
        // The implicit bool of the engine's Object is false once the object is destroyed, which
        // this assert relies on.
        Assert.False(pickup);
        Assert.Equal(car.powerUpIndicator, car.DashIndicator.color);
        Assert.InRange(Tiles("Red"), 4, 20);
        var next = Assert.Single(GameObject.FindGameObjectsWithTag("SuperPowerUp")).transform.position;
        // The next power-up must spawn inside the square from -13 to 13 on x and z.
        Assert.True(next.x >= -13 && next.x <= 13 && next.z >= -13 && next.z <= 13);
    }

    [Fact]
    public void Cars_touching_push_each_other_apart()
    {
        Match();
        // Blue is set close in front of Red on z so the boxes overlap, and the push must send them
        // apart at more than 3 each way.
        GameObject.Find("Blue").transform.position = new Vector3(0, 0.25f, -7.05f);
        Run("wait 0.1");
        Assert.True(Get<Rigidbody>("Red").velocity.z < -3);
        Assert.True(Get<Rigidbody>("Blue").velocity.z > 3);
    }

    [Fact]
    public void E_drops_a_temporary_bouncer_at_each_car_which_hides_after_five_seconds()
    {
        Match();
        Run("press E");
        var bouncers = Object.FindObjectsOfType<TempBouncer>();
        Assert.Equal(2, bouncers.Length);
        Assert.Contains(bouncers, b => b.transform.position == Position("Red"));
        // At 4.8 seconds both bouncers are still found; at 5.0 seconds none are.
        Run("wait 4.8");
        Assert.Equal(2, Object.FindObjectsOfType<TempBouncer>().Length);
        Run("wait 0.2");
        Assert.Empty(Object.FindObjectsOfType<TempBouncer>());
    }

    [Fact]
    public void A_dash_hit_sets_off_a_collision_effect_at_the_contact()
    {
        RedDashesIntoBlue();
        var effect = GameObject.Find("Collision Effect");
        Assert.True(effect.GetComponent<ParticleSystem>().isEmitting);
        Assert.InRange(effect.transform.position.z, -1, 0);
    }

    [Fact]
    public void The_opponent_arrow_points_from_the_view_edge_toward_the_other_car()
    {
        Match();
        var arrow = GameObject.Find("Red Opponent Arrow").GetComponent<RectTransform>();
        // The arrow starts at the top edge of Red's view, 50 below half the camera's pixel height.
        Assert.Equal(new Vector2(0, Get<Camera>("Red Camera").pixelRect.height / 2 - 50), arrow.anchoredPosition);
        GameObject.Find("Blue").transform.position = new Vector3(10, 0.25f, -8);
        Frames(1);
        // With Blue moved to x = 10 beside Red, the arrow turns to a roll of -90 degrees.
        Assert.Equal(Quaternion.Euler(0, 0, -90).eulerAngles, arrow.localRotation.eulerAngles);
    }

    [Fact]
    public void The_camera_follows_floating_text_faces_it_the_power_up_spins_and_mass_sits_low()
    {
        RedDashesIntoBlue();
        var camera = GameObject.Find("Red Camera").transform;
        // The camera keeps a distance of 6 from the point named Red Head.
        Assert.Equal(6, (camera.position - Position("Red Head")).magnitude, 3);
        var spin = GameObject.FindGameObjectWithTag("SuperPowerUp").transform;
        float yaw = spin.eulerAngles.y;
        Frames(6);
        var text = Object.FindObjectsOfType<TMPro.TextMeshPro>()[0].transform;
        Assert.Equal(camera.forward, text.forward);
        // Over six frames the power-up turns by 1 degree about y.
        Assert.Equal(1, spin.eulerAngles.y - yaw, 2);
        Assert.Equal(new Vector3(0, -0.2f, 0), Get<Rigidbody>("Red").centerOfMass);
    }

    [Fact]
    public void The_horn_sounds()
    {
        Match();
        // Printed captures console output, and PlayClipAtPoint writes the sound line there.
        Assert.Equal("sound: Horn", Printed(() => Run("blue Horn")).Trim());
    }

    [Fact]
    public void The_tutorial_walks_through_its_three_stages()
    {
        Load("Level T");
        Assert.True(Shown("Prompt 1"));
        Assert.Null(GameObject.Find("Prompt 2"));
        Run("red Dash", "blue Dash", "wait 1.5");
        Assert.True(Score("Red").GetScore() > 10 && Score("Blue").GetScore() > 10);
        Assert.Null(GameObject.Find("Prompt 1"));
        Assert.True(Shown("Prompt 2"));
        Assert.Null(GameObject.Find("Middle Wall"));
        // Stage two ends once the dash acceleration is raised to 15, after which Prompt 3 must
        // show within 0.1 seconds.
        Car("Red").maxDashAcceleration = Car("Blue").maxDashAcceleration = 15;
        Run("wait 0.1");
        Assert.True(Shown("Prompt 3"));
        Assert.Null(GameObject.Find("Power-Up Wall"));
        Assert.Null(GameObject.Find("Bouncers"));
        // A painted area of 500 is enough to finish the tutorial and show the end prompt.
        Score("Red").paintedArea = 500;
        Run("wait 0.1");
        Assert.True(Shown("End Prompt"));
        Run("press Escape");
        Assert.Equal("Menu", Scene);
    }

    [Fact]
    public void A_change_of_full_screen_sets_1920_by_1080()
    {
        Load("Menu");
        // Toggling full screen with any requested size must end up at 1920 by 1080 after one
        // frame.
        Screen.SetResolution(800, 600, !Screen.fullScreen);
        Frames(1);
        Assert.Equal((1920, 1080), (Screen.width, Screen.height));
    }

    [Fact]
    public void The_floor_grid_is_built_from_its_settings()
    {
        Load("Level 1");
        var tiles = GameObject.FindGameObjectsWithTag("ColorGrid");
        // 3600 blank tiles is a 60 by 60 grid; centres from -14.75 to 14.75 span 29.5, which 59
        // steps of 0.5 cover.
        Assert.Equal(3600, Tiles("Blank"));
        Assert.Equal(-14.75f, tiles.Min(t => t.transform.position.x));
        Assert.Equal(14.75f, tiles.Max(t => t.transform.position.z));
    }
}
