/*
 * Drives the example game scene through GameHost, one typed command line at a time (play, wait
 * with seconds, press, drag, release, home). Tests check the one-line screen text, objects in the
 * scene and the values saved to PlayerPrefs. xUnit builds a new instance for each test, so each
 * test starts a host on its own temp prefs file. Console output goes into log so the game_end line
 * can be matched, and Dispose puts the console back.
 */
using System;
using System.IO;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

/// <summary>
/// The example's scene, driven by typed lines through the engine's loop.
/// </summary>
public class GameTests : IDisposable {
    private readonly TextWriter console = Console.Out;
    private readonly StringWriter log = new StringWriter();

    public GameTests() {
        Console.SetOut(log);
        GameHost.Start(FrameworkTests.TempPath(".prefs"));
    }

    public void Dispose() {
        Console.SetOut(console);
    }

    /// <summary>
    /// Runs the lines in order and returns the screen as it is after the last one.
    /// </summary>
    private static string Run(params string[] lines) {
        foreach (string line in lines) {
            GameHost.Execute(line);
        }
        return GameHost.Screen();
    }

    /// <summary>
    /// Looks up the field at that index in the FieldManager and the Friend on the given child of
    /// that field.
    /// </summary>
    private static Friend FriendOf(int field, int child) {
        return UnityEngine.Object.FindObjectOfType<FieldManager>().fields[field].transform.GetChild(child).GetComponent<Friend>();
    }

    [Fact]
    public void RunWithAPassEndsOnAStoppedBallAndSavesTheBest() {
        Assert.Equal("menu | best 0m", GameHost.Screen());
        // Four seconds give 24m, that is 6m per second, and only the friend in the first field is
        // activated so far.
        Assert.Equal("game | 24m | stamina 1.00", Run("play", "wait 4"));
        Assert.True(FriendOf(0, 0).activated);
        Assert.False(FriendOf(1, 0).activated);

        Player shooter = Player.currentPlayer;
        // Dragging by 60 turns the shooter, whose forward x is expected to be about 0.51.
        Run("press", "drag 60");
        Assert.Equal(0.51f, shooter.transform.forward.x, 2);
        Run("wait 0.1", "release", "wait 0.1");
        Assert.False(shooter.isRunning);
        Assert.False(shooter.hasBall());

        Run("wait 2");
        Assert.NotSame(shooter, Player.currentPlayer);
        Assert.True(Player.currentPlayer.hasBall());

        Run("press", "drag 40", "release", "wait 2");
        // Time.timeScale is expected to be slowed to 0.4 here while the run still shows the game
        // screen.
        Assert.Equal(0.4f, Time.timeScale);
        Assert.StartsWith("game |", GameHost.Screen());

        Assert.Equal("game over | 48m | passes 1", Run("wait 4"));
        Assert.Equal(48, PlayerPrefs.GetInt("player_highscore"));
        Assert.Equal(1, PlayerPrefs.GetInt("game_index"));
        // Exactly one game_end line must be logged, with the first game index, the score of 48 and
        // one pass.
        Assert.Single(Regex.Matches(log.ToString(), "game_end game_index=1 score=48 .* pass_count=1 ball_was_out=False"));
    }

    [Fact]
    public void BallOutEndsTheRunAtOnce() {
        string screen = Run("play", "wait 1", "press", "drag 300");
        // Steps 0.02 seconds at a time until the ball passes 10 on either side in x. The screen
        // must stay on the game until then.
        while (Math.Abs(Ball.currentBall.transform.position.x) <= 10) {
            Assert.StartsWith("game |", screen);
            screen = Run("wait 0.02");
        }
        Assert.StartsWith("game over |", screen);
        Assert.Equal(1f, Time.timeScale);
        Assert.Contains("ball_was_out=True", log.ToString());
    }

    [Fact]
    public void StaminaHoldsInTheFirstRunAndDrainsInTheSecondThenHomeShowsTheBest() {
        // The first run keeps full stamina, and 3 seconds at 6m per second give 18m.
        Assert.Equal("game | 18m | stamina 1.00", Run("play", "wait 3"));
        Assert.StartsWith("game over | 0m", Run("press", "drag 300", "wait 2"));
        Assert.Equal("menu | best 21m", Run("wait 2", "home"));
        Assert.Equal(1, PlayerPrefs.GetInt("game_index"));

        Assert.Equal("game | 18m | stamina 0.40", Run("play", "wait 3"));
        Run("wait 3");
        float z = Player.currentPlayer.transform.position.z;
        Run("wait 1");
        // With stamina drained to 0.40, the player covers about 3 units of z in one second.
        Assert.Equal(3f, Player.currentPlayer.transform.position.z - z, 1);
    }

    [Fact]
    public void ThePlayerOfAnUnloadedSceneNoLongerHearsHolds() {
        Player first = Player.currentPlayer;
        // After the main menu is shown and a short wait, the press must reach only the new current
        // player and not the one kept from before.
        UIManager._instance.ShowMainMenu();
        Run("wait 0.02", "play", "press");
        Assert.True(Player.currentPlayer.isTapped);
        Assert.False(first.isTapped);
    }

    [Fact]
    public void ReleasedBallRollsOnUncatchableUntilItStops() {
        Run("play", "wait 4", "press", "drag 60");
        // The ball is released directly before the release command, and it must then roll forward
        // in z.
        Player.currentPlayer.releaseBall();
        float z = Ball.currentBall.transform.position.z;
        Run("release", "wait 0.1");
        Assert.True(Ball.currentBall.transform.position.z > z);

        // The ball rolls on without being caught until it stops, and the run ends at 26m with no
        // passes and the ball left without a parent.
        Assert.Equal("game over | 26m | passes 0", Run("wait 6"));
        Assert.Null(Ball.currentBall.transform.parent);
        Assert.Equal(0, PlayerPrefs.GetInt("passCount"));
    }
}
