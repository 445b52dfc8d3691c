/*
 * Drives the game by its typed commands, one xUnit test per behaviour, and checks the scene, the
 * player's position and speed, the hearts and the text Game.Show builds. Each test begins on the
 * main menu with no player, because the constructor calls Game.Start. Until repeats a one-frame
 * command, at most 2000 times, until its condition holds, and fails the test if it never does.
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// Each test starts the game as the README does and drives it with the example's typed commands.
public class JobTests
{
    public JobTests() => Game.Start();

    static string Scene => SceneManager.GetActiveScene().name;
    static Vector3 At => Game.player.transform.position;
    static float Hearts => Game.death.remainingHearts;

    static void Until(string command, Func<bool> done)
    {
        for (int frame = 0; frame < 2000 && !done(); frame++) Game.Run(command);
        Assert.True(done());
    }

    static void ReachFlag()
    {
        string from = Scene;
        // A null name means no scene is active, which Show calls loading, so only a named scene
        // other than the starting one counts.
        Until("hold d 1", () => Scene != from && Scene != null);
        Game.Run("wait 1");
    }

    static void JumpAtCheat()
    {
        // Level 1's Cheat box spans x 3.5 to 4.5 and y 1.5 to 3.5, and the player's box is 1 wide,
        // so x 3 and y 1.6 put the player in reach of it.
        Until("hold d 1", () => At.x >= 2);
        Until("hold d+space 1", () => At.x >= 3 && At.y >= 1.6f);
        Game.Run("wait 1");
    }

    [Fact]
    public void Play_loads_level_1_with_the_player()
    {
        Game.Run("play");
        Assert.Equal((1, "Level 1"), (SceneManager.GetActiveScene().buildIndex, Scene));
        Assert.Same(Game.player, GameObject.Find("Player"));
        Assert.StartsWith("Level 1: player at (0.00, 0.50), hearts 5 HHHHH--", Game.Show());
    }

    [Fact]
    public void Quit_logs_QUIT_and_ends_the_program()
    {
        var screen = new StringWriter();
        Console.SetOut(screen);
        Console.SetIn(new StringReader("quit\nplay\n"));
        Game.Main();
        // Main stops reading once quit is requested and skips printing that screen, so the logged
        // line is the last output and the queued play never runs.
        Assert.EndsWith("QUIT" + Environment.NewLine, screen.ToString());
        Assert.Equal("Main Menu", Scene);
    }

    [Fact]
    public void Resolution_list_shows_the_modes_and_selects_the_current_one()
    {
        Assert.Equal(new[] { "1280 x 720", "1920 x 1080", "1920 x 1080", "2560 x 1440" }, Game.drop.options);
        // 1920 x 1080 appears at indices 1 and 2, and the later one is selected.
        Assert.Equal((2, "1920 x 1080"), (Game.drop.value, Game.drop.caption));
    }

    [Fact]
    public void Choosing_a_resolution_sets_that_mode_and_keeps_fullscreen()
    {
        Game.Run("fullscreen off");
        Game.Run("res 3");
        Assert.Equal((2560, 1440, false), (Screen.currentResolution.width, Screen.currentResolution.height, Screen.fullScreen));
    }

    [Fact]
    public void Fullscreen_turns_off_and_on()
    {
        Game.Run("fullscreen off");
        Assert.False(Screen.fullScreen);
        Game.Run("fullscreen on");
        Assert.True(Screen.fullScreen);
    }

    [Fact]
    public void D_and_A_push_the_player_and_drag_limits_its_speed()
    {
        Game.Run("play");
        Game.Run("hold d 100");
        // Step's update v' = (v + f·dt)/(1 + dt·drag) settles where v = f/drag, so with a force of
        // deltaTime·moveSpeed (5 here) this is the top speed; half of it allows for 100 frames not
        // being enough to reach it.
        float limit = Time.deltaTime * Game.move.moveSpeed / Game.move.gDrag;
        Assert.InRange(Game.death.Rig.velocity.x, limit / 2, limit);
        Assert.True(At.x > 3);
        Game.Run("hold a 100");
        Assert.True(Game.death.Rig.velocity.x < 0);
    }

    [Fact]
    public void Space_pushes_up_only_while_the_ground_is_within_reach()
    {
        Game.Run("play");
        Game.Run("hold space 15");
        Assert.True(At.y > 1.5f && Game.death.Rig.velocity.y > 0);
        Game.Run("hold space 10");
        float held = At.y;
        // The two runs differ only in whether space is held for the last 10 frames, so equal
        // heights show the later presses pushed nothing.
        Game.Start();
        Game.Run("play");
        Game.Run("hold space 15");
        Game.Run("wait 10");
        Assert.Equal(At.y, held);
    }

    [Fact]
    public void Lava_in_every_level_moves_the_player_to_Spawn_freezes_it_and_costs_a_heart()
    {
        Game.Run("play");
        for (int level = 1; level <= 8; level++)
        {
            // Walking left runs off the ground's edge at x -5 into the lava below. Every flag
            // gives the heart back, so each level starts at 5 and the fall ends at 4.
            Until("hold a 1", () => Hearts == 4);
            Assert.Equal(GameObject.Find("Spawn").transform.position, At);
            Assert.Equal(Vector2.zero, Game.death.Rig.velocity);
            // Movement is still off 19 frames after the loss and back on at the 20th.
            Game.Run("wait 19");
            Assert.EndsWith("hearts 4 HHHH---, movement off", Game.Show());
            Game.Run("wait 1");
            Assert.True(Game.move.enabled);
            if (level < 8) ReachFlag();
        }
    }

    [Fact]
    public void Flags_lead_to_the_next_level_giving_back_a_heart_up_to_7()
    {
        Game.Run("play");
        for (int level = 2; level <= 8; level++)
        {
            ReachFlag();
            Assert.Equal("Level " + level, Scene);
            Assert.Equal(GameObject.Find("First Spawn").transform.position.x, At.x, 0.01);
            // The freeze after a flag lasts 100 frames, and from 5 hearts the first flag gives 6
            // and later ones stop at 7.
            Game.Run("wait 99");
            Assert.EndsWith(level == 2 ? "hearts 6 HHHHHG-, movement off" : "hearts 7 HHHHHGG, movement off", Game.Show());
            Assert.Same(GameObject.Find("Spawn"), Game.death.spawn);
            Game.Run("wait 1");
            Assert.True(Game.move.enabled);
        }
    }

    [Fact]
    public void Level_8_platforms_cost_a_heart_at_most_once_a_second_however_long_they_are_touched()
    {
        Game.Run("play");
        for (int level = 2; level <= 8; level++) ReachFlag();
        Game.Run("wait 100");
        Until("hold d 1", () => Hearts == 6);
        // The next heart goes 51 frames after the first, and 102 further frames take two more, so
        // standing on the platform costs one heart every 51 frames.
        Game.Run("wait 50");
        Assert.Equal(6, Hearts);
        Game.Run("wait 1");
        Assert.Equal(5, Hearts);
        Game.Run("wait 102");
        Assert.Equal(3, Hearts);
    }

    [Fact]
    public void Cheat_at_5_hearts_hides_the_hearts_and_shows_CHEATER()
    {
        Game.Run("play");
        JumpAtCheat();
        Assert.Contains("hearts 1E+09 ------- CHEATER,", Game.Show());
    }

    [Fact]
    public void Cheat_does_nothing_at_4_hearts()
    {
        Game.Run("play");
        Until("hold a 1", () => Hearts == 4);
        Game.Run("wait 20");
        JumpAtCheat();
        Assert.Contains("hearts 4 HHHH---,", Game.Show());
    }

    [Fact]
    public void At_0_hearts_movement_stops_and_a_click_restarts()
    {
        Game.Run("play");
        Until("hold a 1", () => Hearts == 0);
        Game.Run("hold a 30");
        Assert.EndsWith("player at (1.00, 0.50), hearts 0 -------, movement off", Game.Show());
        Game.Run("click");
        Assert.Equal("Main Menu", Scene);
        Assert.Null(GameObject.Find("Player"));
    }

    [Fact]
    public void R_goes_back_to_the_menu_destroys_the_player_and_resets_the_hearts()
    {
        Game.Run("play");
        Until("hold a 1", () => Hearts == 4);
        Game.Run("press r");
        Assert.Equal((0, 5f), (SceneManager.GetActiveScene().buildIndex, Hearts));
        Assert.Null(GameObject.Find("Player"));
        Game.Run("play");
        Assert.Contains("hearts 5 HHHHH--,", Game.Show());
    }
}
