/*
 * Takes real shots through the command interface and checks what the game does with them. The
 * checks cover photo-camera turn and zoom limits, scoring rows and their printed breakdown, and
 * album card states. They also cover the pause summary, the end of the day after six photos,
 * high-score saving, and the F5 and F6 test keys. Shoot aims, looks, clicks 960 540 to shoot,
 * waits for the photo to be scored and unaims. Each test loads its own scene, because some begin
 * in the menu or the tutorial.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class PhotoTests : GameTest
{
    /// <summary>
    /// Card i of the album UI, matched by index to the photos in order.
    /// </summary>
    static PhotoInstance Card(int i) => PhotoUI.instance.photos[i];

    /// <summary>Aims, turns the photo camera by the look, shoots and waits for the shot to land.</summary>
    static string Shoot(string look = "look 0 0", string wait = "wait 4") => Run("aim", look, "click 960 540", wait, "unaim");

    /// <summary>
    /// The comment and the row names of the most recent photo, with the rows in the order they were
    /// added.
    /// </summary>
    static string Comment => PhotoManager.instance.photos.Last().comment;
    static string[] Rows => PhotoManager.instance.photos.Last().points.Keys.ToArray();

    [Fact]
    public void PhotoModeTurnsAndZoomsTheCameraWithinItsLimits()
    {
        // The field of view after "scroll 3" must be 69.5, and further scrolling clamps it at 90
        // and at 5.
        Run("press F1", "wait 5");
        string shown = Run("aim", "look 2 -3", "scroll 3");
        Assert.Contains("vignette: shown, cursor: Locked", shown);
        Assert.Contains("player: Photo at (0.0, 1.0, 0.0), photo camera (3.0, 2.0, 0.0) fov 69.5", shown);
        Assert.Contains("fov 90.0", Run("scroll 20"));
        Assert.Contains("fov 5.0", Run("scroll -80"));
        shown = Run("unaim");
        Assert.Contains("vignette: hidden, cursor: None", shown);
        Assert.Contains("player: Movement", shown);
    }

    [Fact]
    public void ShotsAreScoredFromWhatTheyShow()
    {
        Run("press F1", "wait 5");
        // Looking 45 degrees down at nothing gives New place 450, Boring -1330, Authenticity 0 and
        // FOV 150, which makes the bold total 450 - 1330 + 0 + 150 = -730. The breakdown hides the
        // focused card.
        Shoot("look 0 -45", "wait 12");
        Assert.Equal(new[] { "New place", "Boring", "Authenticity", "FOV" }, Rows);
        Assert.Contains(Comment, new[] { "What are you photographing?", "There is nothing interesting about this." });
        string shown = Program.Show();
        Assert.Contains("cards: focused hidden", shown);
        Assert.Contains("text Values (36): <color=\"green\">450 | <color=\"red\">-1330 | <color=\"green\">0 | <color=\"green\">150 |  | <b><color=\"white\">-730</b>", shown);
        Assert.Contains("text Comment (36): " + Comment, shown);

        // Turning 45 degrees left must bring trash into the frame.
        Shoot("look -45 -10");
        Assert.Contains("Trash", Rows);

        // After walking to (0, 0, 6.5) facing the statue, the shot earns more than 500
        // authenticity and is filed as the statue's only photo.
        Click(new Vector3(0, 0, 6.5f));
        Run("wait 3");
        Shoot();
        Assert.Equal(new[] { "New place", "Authenticity", "FOV" }, Rows.Take(3));
        Assert.True(PhotoManager.instance.photos.Last().points["Authenticity"] > 500);
        Assert.Single(PhotoManager.instance.photosPerTarget["Statue"]);
        Shoot();
        Assert.DoesNotContain("New place", Rows);
        // The second statue photo loses New place, and the CoolPhotoDude event must have started
        // only once across both shots.
        Assert.Single(log.ToString().Split('\n'), l => l.Contains("start event:/CoolPhotoDude"));

        // Turned to the theater: the statue is partly and the church wholly behind the camera.
        Shoot("look 90 0");
        // The last photo must be filed under Theater even though the statue is partly in view.
        Assert.Same(PhotoManager.instance.photos.Last(), PhotoManager.instance.photosPerTarget["Theater"].Last());
    }

    [Fact]
    public void AlbumCardsDrawTuckAndFocus()
    {
        Run("press F1", "wait 5");
        // Two shots leave both cards tucked. Hover draws a card and leave tucks it again. A click
        // focuses it and opens the info panel, and a second click undoes both. An unshown card
        // index reports "card not shown" in the output or the log.
        Shoot();
        Shoot();
        Assert.Equal(PhotoUIState.tucked, Card(0).state);
        Run("card 0 hover");
        Assert.Equal(PhotoUIState.drawn, Card(0).state);
        Run("card 0 leave");
        Assert.Equal(PhotoUIState.tucked, Card(0).state);
        Run("card 0 click");
        Assert.Equal(new[] { PhotoUIState.focused, PhotoUIState.tucked }, new[] { Card(0).state, Card(1).state });
        Assert.True(PhotoInfoUI.isActive);
        Run("card 0 click");
        Assert.Equal(PhotoUIState.tucked, Card(0).state);
        Assert.False(PhotoInfoUI.isActive);
        Assert.Contains("card not shown", Run("card 2 click") + log);
    }

    [Fact]
    public void EscapeClosesTheBreakdownThenTogglesTheSummaryUntilTheSlotsRunOut()
    {
        // In the menu, Escape shows neither the pause summary nor its text.
        Assert.DoesNotContain("PauseSummary", Run("press Escape"));
        Assert.DoesNotContain("text Summary", Run("press Escape"));
        Run("press F1", "wait 5");
        Shoot();
        // After a shot, the first Escape closes the breakdown and tucks the card. The second shows
        // the summary with 5 of 6 photos left, and the third hides it.
        Run("press Escape");
        Assert.False(PhotoInfoUI.isActive);
        Assert.Equal(PhotoUIState.tucked, Card(0).state);
        string shown = Run("press Escape");
        Assert.Contains("text Summary (36): You took 1 photos!", shown);
        Assert.Contains("You have 5 photos left until you run out.", shown);
        Assert.DoesNotContain("text Summary", Run("press Escape"));
        for (int i = 0; i < 4; i++) Shoot();
        // After five photos, the first Escape closes the breakdown again and the second shows the
        // last-photo line.
        Assert.Contains("You have 1 photo left.", Run("press Escape", "press Escape"));
        // The sixth shot ends the day, so Escape no longer opens the summary.
        Shoot();
        Assert.DoesNotContain("text Summary", Run("press Escape"));
    }

    [Fact]
    public void TheSixthPhotoEndsTheDayAndKeepsTheBestTotal()
    {
        Run("press F1", "wait 5");
        // The end-of-day title shows the total and marks a new high score. The first card is
        // focused, the EndOfTheGame event starts exactly once, and the soundtrack stops after it.
        // The score is written to PlayerPrefs.txt in the test's own data folder.
        for (int i = 0; i < 6; i++) Shoot();
        int total = PhotoManager.totalTotalScore;
        string shown = Program.Show();
        Assert.Contains($"text Title (36): What a day! Total impressions: <color=\"green\">{total}</color>", shown);
        Assert.Contains("text HighScore (36): <b>New high score!</b>", shown);
        Assert.Equal(PhotoUIState.focused, Card(0).state);
        Assert.Single(log.ToString().Split('\n'), l => l.Contains("start event:/EndOfTheGame"));
        Assert.Contains("FMOD: stop event:/Soundtrack", log.ToString().Split("EndOfTheGame")[1]);
        Assert.Contains($"score={total}", File.ReadAllText(Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt")));

        // Starting Program again in the same data folder must read that score back for F2 and
        // reset the running total to 0.
        Program.Start();
        Run("press F1", "wait 5", "press F2");
        Assert.Contains($"text HighScore (36): Current highscore: {total}", Program.Show());
        Assert.Equal(0, PhotoManager.totalTotalScore);
    }

    [Fact]
    public void ATieKeepsTheOldHighScore()
    {
        Run("press F1", "wait 5");
        Shoot();
        // Storing a score equal to the current total must give the "Current highscore" line rather
        // than "New high score".
        PlayerPrefs.SetInt("score", PhotoManager.totalTotalScore);
        Assert.Contains($"text HighScore (36): Current highscore: {PhotoManager.totalTotalScore}", Run("press F2"));
    }

    [Fact]
    public void TestKeysFileAnEmptyPhotoAndClearTheAlbum()
    {
        // In the tutorial the second F5 files a photo that has no points and the comment
        // "Authentication error".
        Run("press F5", "wait 5", "press F5", "wait 2");
        Assert.Equal("Authentication error", Comment);
        Assert.Empty(PhotoManager.instance.photos.Last().points);

        Run("press F1", "wait 5");
        Shoot();
        // F6 empties the album, hides every card and closes the info panel.
        Run("press F6");
        Assert.Empty(PhotoManager.instance.photos);
        Assert.All(PhotoUI.instance.photos, p => Assert.Equal(PhotoUIState.hidden, p.state));
        Assert.False(PhotoInfoUI.isActive);

        // In the city, F5 adds no photo and loads the tutorial scene 2.
        Run("press F5");
        Assert.Empty(PhotoManager.instance.photos);
        Assert.Contains("scenes: 0, 2\n", Run("wait 3"));
    }

    [Fact]
    public void APhotoOfTheMapPassesTheTutorialAndBecomesTheFirstPhoto()
    {
        Run("press F5", "wait 5");
        // A zoomed-in shot misses the map and is not kept, which is why only one photo is left
        // after the passing shot.
        Shoot("scroll 10");
        Assert.Equal("Try taking a photo of the map", Comment);
        Shoot("scroll -10", "wait 2");
        Assert.Equal("Tutorial passed! Good luck taking good pics!", Comment);
        Assert.Single(PhotoManager.instance.photos);
        // Passing loads the city with the map photo's card focused. F6 keeps that Map photo, and
        // restarting with R empties the album.
        Assert.Contains("scenes: 0, 1\n", Run("wait 5"));
        Assert.Equal(PhotoUIState.focused, Card(0).state);
        Assert.True(PhotoManager.instance.photosPerTarget.ContainsKey("Map"));
        Run("press F6");
        Assert.Single(PhotoManager.instance.photosPerTarget["Map"]);
        Assert.Equal(PhotoUIState.focused, Card(0).state);

        Run("press R", "wait 5");
        Assert.Empty(PhotoManager.instance.photos);
    }
}
