/*
 * Checks the start screen and the back-key quit rule on a fully started game. Each check drives
 * the game through Player text commands and searches the text that show returns.
 */
using Xunit;

public class StartTests
{
    [Fact]
    public void StartScreenShowsTheLocalizedButtonsTheNameFieldGoldAndArena()
    {
        Player game = Run.Game();
        string screen = game.Do("show UIRoot/LoginPanel");
        Assert.Contains("label=\"Play Online\"", screen);
        Assert.Contains("label=\"Play Offline\"", screen);
        Assert.Contains("label=\"Team Play\"", screen);
        Assert.Contains("nameInput", screen);
        Assert.Contains("default=\"Enter your name\"", screen);
        Assert.Contains("goldLabel", screen);
        Assert.Contains("label=\"Low Arena\"", screen);
    }

    [Fact]
    public void BackKeyShowsTheQuitTipAndASecondPressWithinTwoSecondsQuits()
    {
        Player game = Run.Game();
        game.Do("key Escape");
        game.Do("frames 1");
        Assert.Contains("Press again to quit", game.Do("show UIRoot/UITipsPanel"));
        // The 70-frame wait must outlast the quit window, so the next press only shows the tip
        // again. The press 31 frames after that one falls inside the new window and quits.
        game.Do("frames 70");
        game.Do("key Escape");
        game.Do("frames 1");
        Assert.False(game.Quit);
        game.Do("frames 30");
        game.Do("key Escape");
        game.Do("frames 1");
        Assert.True(game.Quit);
    }
}
