/*
 * Scores hand-built PhotoData directly through PhotoManager.InsertPhoto once the city has loaded,
 * so no real shot is taken. Each test builds an info dictionary in which None starts at share 1
 * and each given type overrides its own share. It then reads named rows from the points dictionary
 * and the comment that InsertPhoto fills in. Score empties the album before inserting, so every
 * case counts as a first photo of its target, while Insert keeps earlier photos for the tests that
 * need history.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>PhotoManager's scoring rules, through InsertPhoto in the city with the example's limits and curves.</summary>
public class PhotoManagerTests : GameTest
{
    /// <summary>
    /// Loads the city the same way CityTests do before any photo is inserted.
    /// </summary>
    public PhotoManagerTests() => Run("press F1", "wait 5");

    /// <summary>
    /// All other PhotoData arguments are fixed for every case, so only the target, the field of
    /// view and the shares vary. The shares do not have to add up to 1.
    /// </summary>
    static PhotoData Insert(string target, float fov, params (PhotoInfoType type, float share)[] shares)
    {
        var info = new Dictionary<PhotoInfoType, float> { [PhotoInfoType.None] = 1 };
        foreach (var (type, share) in shares) info[type] = share;
        var data = new PhotoData(null, info, new Rect(0, 0, 1, 1), 1, 5, fov);
        PhotoManager.instance.InsertPhoto(target, data);
        return data;
    }

    /// <summary>
    /// Clearing first makes the target new on every call, which is why these rows can include New
    /// place.
    /// </summary>
    static PhotoData Score(string target, float fov, params (PhotoInfoType, float)[] shares)
    {
        PhotoManager.instance.RemoveAllPhotos();
        return Insert(target, fov, shares);
    }

    [Fact]
    public void InvalidDataGetsNoPoints()
    {
        // An info dictionary without even None gives no points at all and the comment
        // "Authentication error".
        var data = new PhotoData(null, new Dictionary<PhotoInfoType, float>(), new Rect(0, 0, 1, 1), 1, 5, 60);
        PhotoManager.instance.InsertPhoto("Statue", data);
        Assert.Empty(data.points);
        Assert.Equal("Authentication error", data.comment);
        // A NaN fourth argument with a default rectangle likewise gives no points.
        data = new PhotoData(null, new Dictionary<PhotoInfoType, float> { [PhotoInfoType.None] = 1 }, default, float.NaN, 5, 60);
        PhotoManager.instance.InsertPhoto("Statue", data);
        Assert.Empty(data.points);
    }

    /// <summary>
    /// Each case checks one row only. For FOV, 60 gives 150 while 120 gives -100 and 10 gives -50.
    /// Trash grows harsher with share (0.0005 gives -250, 0.02 gives -1000). Tourists rise from 50
    /// at 0.0025 to 200 at 0.1, then fall to -100 at 0.5. Business gives 350, then -100, then 1100
    /// as the share grows.
    /// </summary>
    [Theory]
    [InlineData("none", 60, PhotoInfoType.None, 0, "Boring", -1330)]
    [InlineData("Statue", 120, PhotoInfoType.None, 0, "FOV", -100)]
    [InlineData("Statue", 60, PhotoInfoType.None, 0, "FOV", 150)]
    [InlineData("Statue", 10, PhotoInfoType.None, 0, "FOV", -50)]
    [InlineData("Statue", 60, PhotoInfoType.UglyBuilding, 0.25f, "Ugly city", -50)]
    [InlineData("Statue", 60, PhotoInfoType.Trash, 0.0005f, "Trash", -250)]
    [InlineData("Statue", 60, PhotoInfoType.Trash, 0.02f, "Trash", -1000)]
    [InlineData("Statue", 60, PhotoInfoType.Tourist, 0.0025f, "Tourists", 50)]
    [InlineData("Statue", 60, PhotoInfoType.Tourist, 0.1f, "Tourists", 200)]
    [InlineData("Statue", 60, PhotoInfoType.Tourist, 0.5f, "Tourists", -100)]
    [InlineData("Statue", 60, PhotoInfoType.Homeless, 0.0005f, "Homeless", -500)]
    [InlineData("Statue", 60, PhotoInfoType.Homeless, 0.02f, "Homeless", -1800)]
    [InlineData("Statue", 60, PhotoInfoType.Buisnessman, 0.0005f, "Business", 350)]
    [InlineData("Statue", 60, PhotoInfoType.Buisnessman, 0.05f, "Business", -100)]
    [InlineData("Statue", 60, PhotoInfoType.Buisnessman, 0.1f, "Business", 1100)]
    public void EachRuleScoresItsRow(string target, float fov, PhotoInfoType type, float share, string row, int points)
    {
        Assert.Equal(points, Score(target, fov, (type, share)).points[row]);
    }

    [Fact]
    public void NewPlaceOnlyForTheFirstPhotoOfATargetAndNoFovRowForAShortZoom()
    {
        // A field of view of 20 earns New place 450 and no FOV row. The welcome comment belongs to
        // the very first photo.
        PhotoData first = Score("Statue", 20);
        Assert.Equal(450, first.points["New place"]);
        Assert.False(first.points.ContainsKey("FOV"));
        Assert.Equal("Welcome to the City! Good luck taking authentic pics!", first.comment);
        // A second photo of the same target loses New place and gets the zoom comment. A photo of
        // an unseen target gets the new-place comment instead.
        PhotoData second = Insert("Statue", 20);
        Assert.False(second.points.ContainsKey("New place"));
        Assert.Equal("Nice zoom", second.comment);
        Assert.Equal("Nice! Haven't seen that one yet", Insert("Church", 60).comment);
    }

    [Fact]
    public void TheFirstMatchingCommentWins()
    {
        (PhotoInfoType, float) ugly = (PhotoInfoType.UglyBuilding, 0.5f), rich = (PhotoInfoType.Buisnessman, 0.1f),
            crowd = (PhotoInfoType.Tourist, 0.5f), homeless = (PhotoInfoType.Homeless, 0.02f), trash = (PhotoInfoType.Trash, 0.02f),
            tourists = (PhotoInfoType.Tourist, 0.1f), busy = (PhotoInfoType.Buisnessman, 0.05f);
        // Some comments are picked from a set, so each check accepts any member. Each line pairs a
        // condition with the one checked after it, and the earlier condition's comment must win.
        // The order is no target, ugly buildings, rich people (0.1 businessmen beats 0.5
        // tourists), crowd, homeless, trash, tourists, then businessmen at a wide field of view.
        Assert.Contains(Score("none", 60, ugly).comment, new[] { "What are you photographing?", "There is nothing interesting about this." });
        Assert.Contains(Score("Statue", 60, ugly, rich).comment, new[] { "That doesn't look nice.", "What kind of place <i>is</i> that??", "Wow. All those 'authentic' photos were false..." });
        Assert.Contains(Score("Statue", 60, rich, crowd).comment, new[] { "Who wouldn't want to do buisness here.", "Look at all these rich guys! This city rocks.", "This city is RICH!" });
        Assert.Contains(Score("Statue", 60, crowd, homeless).comment, new[] { "So many people! Looks crowded.", "Too many people..." });
        Assert.Contains(Score("Statue", 60, homeless, trash).comment, new[] { "Unenployment crisis scandal??", "Remove that homeless guy next time please." });
        Assert.Contains(Score("Statue", 60, trash, tourists).comment, new[] { "The photos I saw online had no trash...", "Such a dirty city. Wow." });
        Assert.Contains(Score("Statue", 60, tourists, busy).comment, new[] { "So many tourists can't be wrong!", "Oooh, this looks like authentic paradise!" });
        Assert.Contains(Score("Statue", 120, busy).comment, new[] { "Rich people, always photobombing...", "Mafia city, look at that guy." });
        // With no other shares, a field of view of 120 gives the fish-eye comments, while 10 gives
        // the single zoom comment.
        Assert.Contains(Score("Statue", 120).comment, new[] { "I hate fish eye cameras.", "Quake pro?? Turn down the FOV." });
        Assert.Equal("You zoomed in too much :(", Score("Statue", 10).comment);
    }
}
