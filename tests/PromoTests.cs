/*
 * Drives the Promo scene through a simulated host, then checks scene objects, played sounds,
 * opened store links, the loaded scene and logged errors. Every test first calls Promo to boot the
 * game, load the scene and let it settle. Each input call (Swipe, Tap, Key) is followed by
 * PlayInput before time is advanced with Run.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class PromoTests
{
    /// <summary>
    /// The sequel link is expected only after both items are knocked off; the other link is
    /// expected only after tapping Buy.
    /// </summary>
    const string SequelUrl = "market://search?q=pname:com.example.sequel", Ck2Url = "market://search?q=pname:pl.lorlarix.CanKnockdown2";

    static void Promo()
    {
        Game.Start();
        Application.LoadLevel("Promo");
        // The 1.5 seconds let the start-up fader clear, which the Escape test relies on.
        Host.Run(1.5f);
    }
    static void Throw(float releaseY = 300f, float seconds = 0.25f)
    {
        // Starts low on the counter at y 60 and drags upward; release heights above 144 launch a
        // ball.
        Host.Swipe(640, 60, 640, releaseY, seconds);
        Host.PlayInput();
    }

    [Fact]
    public void ThrownBallsKnockOffBothItemsAndTheLastOpensTheStore()
    {
        Promo();
        Assert.NotNull(GameObject.Find("Promo CK2 Logo(Clone)"));
        Throw();
        Host.Run(3f);
        Assert.Null(GameObject.Find("Promo CK2 Logo(Clone)"));
        Assert.NotNull(GameObject.Find("Promo CK2 Buy(Clone)"));
        Assert.Contains(AudioSource.Played, p => p.StartsWith("Promo CK2 Logo(Clone)"));
        Throw();
        Host.Run(3f);
        Assert.Equal(new[] { SequelUrl }, Host.OpenedUrls);
        Assert.Equal("Menu", Host.LoadedScene);
        Assert.Empty(Host.Errors);
    }

    [Theory]
    [InlineData(1090f, true)]
    [InlineData(190f, false)]
    public void BuyOpensTheStoreAndSkipFadesBackToTheMenu(float x, bool buy)
    {
        Promo();
        Host.Tap(x, 640f);
        Host.PlayInput();
        Host.Run(0.5f);
        Assert.Contains("click_in: click_in", AudioSource.Played);
        Assert.Contains("click_out: click_out", AudioSource.Played);
        // At 0.5 seconds the fade is still running and the scene has not yet changed; after 1.5
        // more seconds it reaches the menu.
        Assert.True(GameObject.Find("Fader").activeSelf);
        Assert.Equal("Promo", Host.LoadedScene);
        Host.Run(1.5f);
        Assert.Equal(buy ? new[] { Ck2Url } : new string[0], Host.OpenedUrls);
        Assert.Equal("Menu", Host.LoadedScene);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void TheFaderClearsAtStartAndEscapeLeavesAtOnce()
    {
        Promo();
        Assert.Null(GameObject.Find("Fader"));
        Host.Key(KeyCode.Escape);
        Host.PlayInput();
        Assert.Equal("Menu", Host.LoadedScene);
    }

    [Theory]
    [InlineData(100f)]   // released on the counter: no throw
    [InlineData(650f)]   // thrown too high: the item stays
    public void ASwipeReleasedOnTheCounterThrowsNothingAndAHighThrowMisses(float releaseY)
    {
        Promo();
        Throw(releaseY);
        bool thrown = GameObject.Find("Pilka(Clone)") != null;
        Host.Run(3f);
        // With 100 the release stays on the counter, so no ball appears; with 650 a ball is thrown
        // but misses the logo.
        Assert.Equal(releaseY > 144f, thrown);
        Assert.NotNull(GameObject.Find("Promo CK2 Logo(Clone)"));
        Assert.Empty(Host.OpenedUrls);
    }

    [Fact]
    public void ASwipeStartedAboveTheCounterThrowsNothing()
    {
        Promo();
        Host.Swipe(640, 200, 640, 500, 0.25f);
        Host.PlayInput();
        Assert.Null(GameObject.Find("Pilka(Clone)"));
    }

    [Fact]
    public void TheTutorialArrowGrowsAndSelfdestructsUntilTheFirstThrowAndTheBallGoesOnceOutOfSight()
    {
        Promo();
        Host.Run(1.4f);
        var arrow = GameObject.Find("Tutorial(Clone)");
        Assert.NotNull(arrow);
        // Compares to three decimal places.
        Assert.Equal(2.5f, arrow.transform.Find("Arrow Head").localPosition.y, 3);
        Host.Run(1.1f);
        Assert.Null(GameObject.Find("Tutorial(Clone)"));
        Throw();
        var ball = GameObject.Find("Pilka(Clone)");
        Assert.NotNull(ball);
        Host.Run(2.5f);
        // Uses Unity's overloaded equality, which treats a destroyed object as null; Assert.Null
        // would only check the reference.
        Assert.True(ball == null);
        Host.Run(2f);
        // After the first throw, the arrow does not come back.
        Assert.Null(GameObject.Find("Tutorial(Clone)"));
    }
}
