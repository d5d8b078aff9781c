/*
 * Checks the scene flow that starts from the menu. The menu is the only loaded scene at start. F1
 * or the StartGame button flashes and then loads scene 1, and F5 loads the tutorial in scene 2.
 * Restart, exit to the menu and quit are covered, and LoadScene must skip redundant requests. Most
 * checks read the "scenes:" line of Show, which lists loaded build indices in order, and the FMOD
 * lines in the captured log.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class ScenesTests : GameTest
{
    [Fact]
    public void MenuAtStart()
    {
        string shown = Program.Show();
        Assert.Contains("scenes: 0\n", shown);
        Assert.Contains("menu: shown, hud: hidden, flash: hidden", shown);
        Assert.Contains("cameras: MenuCamera", shown);
        Assert.Contains("FMOD: start event:/MainMenuSoundtrack", log.ToString());
    }

    [Theory]
    [InlineData("press F1")]
    [InlineData("button StartGame")]
    public void StartTheDay(string command)
    {
        Program.Run(command);
        // The flash must already be shown before any time passes, and gone once scene 1 is loaded.
        Assert.Contains("flash: shown", Program.Show());
        string shown = Run("wait 5");
        Assert.Contains("scenes: 0, 1\n", shown);
        Assert.Contains("menu: hidden, hud: shown, flash: hidden", shown);
        Assert.Matches("cameras: ViewCamera at .* listener\n", shown);
        Assert.Contains("FMOD: start event:/Soundtrack", log.ToString());
    }

    [Fact]
    public void TutorialLinesComeAndGoThenSpaceGoesToTheCity()
    {
        string shown = Run("press F5", "wait 5");
        Assert.Contains("scenes: 0, 2\n", shown);
        Assert.Contains("text BubbleText (54): Today's the daaaay!", shown);
        // The tutorial camera's yaw of 120 must return to 90 within 0.1 seconds.
        Camera.main.transform.rotation = Quaternion.Euler(30, 120, 0);
        Run("wait 0.1");
        Assert.Equal(90f, Camera.main.transform.eulerAngles.y, 2);
        // The first bubble line is gone by 4 seconds, and the next line shows 2 seconds after
        // that.
        Assert.DoesNotContain("BubbleText", Run("wait 4"));
        Assert.Contains("text BubbleText (54): I have one day to go around the City", Run("wait 2"));
        Assert.Contains("scenes: 0, 1\n", Run("press Space", "wait 5"));
    }

    [Fact]
    public void RestartReloadsTheLevelAndExitGoesBackToTheMenu()
    {
        // Net soundtrack starts minus stops in the log. The test expects 3 while the city runs, 3
        // again after a restart, and 0 after exiting.
        int SoundtracksPlaying() => log.ToString().Split('\n').Sum(l => l == "FMOD: start event:/Soundtrack" ? 1 : l == "FMOD: stop event:/Soundtrack" ? -1 : 0);
        Run("press F1", "wait 5");
        Assert.Equal(3, SoundtracksPlaying());
        PlayerControl before = Object.FindObjectsOfType<PlayerControl>()[0];
        Assert.Contains("scenes: 0, 1\n", Run("press R", "wait 5"));
        // Restart destroys the old PlayerControl and leaves exactly one new one.
        Assert.True(before == null);
        Assert.Single(Object.FindObjectsOfType<PlayerControl>());
        Assert.Equal(3, SoundtracksPlaying());

        Assert.Contains("buttons: ToggleEscMenu RestartLevel ExitGame Quit", Run("press Escape"));
        string shown = Run("button ExitGame", "wait 5");
        Assert.Contains("scenes: 0\n", shown);
        Assert.Contains("menu: shown, hud: hidden", shown);
        Assert.Contains("cameras: MenuCamera", shown);
        Assert.Equal(0, SoundtracksPlaying());

        // In the menu, R starts no flash, and the Quit button sets quitRequested.
        Assert.Contains("flash: hidden", Run("press R"));
        Run("button Quit");
        Assert.True(Application.quitRequested);
    }

    [Fact]
    public void LoadSceneIgnoresTheSceneAlreadyShownAndTheMenuFromTheMenu()
    {
        // Exiting from the menu and starting the game while the city is shown both start no
        // loading animation. LoadScene(1, true) must start one.
        HUDModeManager.instance.ExitGame();
        Assert.False(LoadingScreen.instance.isAnimating);
        Run("press F1", "wait 5");
        HUDModeManager.instance.StartGame();
        Assert.False(LoadingScreen.instance.isAnimating);
        HUDModeManager.instance.LoadScene(1, true);
        Assert.True(LoadingScreen.instance.isAnimating);
    }
}
