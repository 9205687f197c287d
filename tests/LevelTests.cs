/*
 * Drives Level 1 and Level 2 with swipes, taps and simulated time, then checks GameStatus fields,
 * saved PlayerPrefs and what the ad, sharing and leaderboard classes recorded. Each test starts
 * through Level, which starts a new game in its own folder, stores the board the Menu would pick
 * and loads the scene; Load can first write BallsNo, Level and Bonus so the scene resumes a saved
 * run. Throw swipes up from near the bottom of the screen, and every assertion after it depends on
 * the Host.Run or Host.Frames wait that follows. Most tests end by requiring Host.Errors to be
 * empty.
 */
using System.IO;
using System.Linq;
using Prime31;
using UnityEngine;
using UnityEngine.Advertisements;
using Xunit;

// Scenes "Level 1" / "Level 2": coordinates as LevelScene.cs lists them.
public class LevelTests
{
    /// <summary>
    /// Rereads GameStatus.instance at every use, so after a scene reload it returns whatever
    /// instance the newly loaded scene has set, not one held from before.
    /// </summary>
    static GameStatus Status { get { return GameStatus.instance; } }

    // A run as the Menu starts it; balls > 0 continues a saved run at that level.
    static string Level(string scene = "Level 1", int balls = 0, int level = 0)
    {
        string dir = Game.Start();
        // The flag is static, so it is set here to make every run start with the extra-ball offer
        // available, whatever an earlier test left in it.
        GameStatus.extraBallAvailable = true;
        // "Level 1" maps to "barlocation" and any other scene to "winterlocation"; the record
        // tests depend on this to find the score under HighScore1 or HighScore2.
        PlayerPrefs.SetString("SelectedBoard", scene == "Level 1" ? "barlocation" : "winterlocation");
        Load(scene, balls, level);
        return dir;
    }
    static void Load(string scene, int balls, int level)
    {
        // The three keys are written only when balls > 0, and Bonus always goes in as 1 with them;
        // with balls 0 the scene reads the prefs of the fresh folder.
        if (balls > 0) { PlayerPrefs.SetInt("BallsNo", balls); PlayerPrefs.SetInt("Level", level); PlayerPrefs.SetInt("Bonus", 1); }
        // The seed is set right before the load, so each load made through here starts the scene's
        // random draws from the same point.
        Random.seed = 7;
        Application.LoadLevel(scene);
        // One simulated second lets the scene's start-up run before the test reads any state.
        Host.Run(1f);
    }
    /// <summary>
    /// x is the same at both ends, so the swipe goes straight up the screen from y0 to yEnd in 0.25
    /// s.
    /// </summary>
    static void Throw(float x, float yEnd, float y0 = 60f) { Host.Swipe(x, y0, x, yEnd, 0.25f); Host.PlayInput(); }
    /// <summary>
    /// Only live Puszka components are found, so the array shrinks as cans are removed and holds a
    /// new set after a reload.
    /// </summary>
    static GameObject[] Cans() { return Object.FindObjectsOfType<Puszka>().Select(p => p.gameObject).ToArray(); }
    /// <summary>
    /// With one ball left this throw uses it up, and the 3.5 s wait lets the game set either the
    /// extra-ball dialog or the try-again state before the test reads them.
    /// </summary>
    static void OutOfBalls() { Throw(640f, 650f); Host.Run(3.5f); }

    [Fact]
    public void J14_SwipeFromTheBottomThrowsTheNextBallAndTheCounterBallRollsBackIn()
    {
        Level();
        var kulka = Object.FindObjectOfType<PilkaNaBlacie>().transform;
        // The ball is taken at once: 5 becomes 4 and balls_used becomes 1 before any time runs.
        Throw(640f, 430f);
        Assert.Equal(4, Status.BallsNo_Local);
        Assert.Equal(1, Status.balls_used);
        // Single also asserts that exactly one Ball exists after one throw.
        var ball = Object.FindObjectsOfType<Ball>().Single();
        var v = ball.GetComponent<Rigidbody>().velocity;
        // The launch must head forward, z between 16 and 50, and upward.
        Assert.InRange(v.z, 16f, 50f);
        Assert.True(v.y > 0f);
        // Right after the throw the counter ball sits at x -0.5, to one decimal place; after 0.3 s
        // it must be past -0.4, which is the roll back in.
        Assert.Equal(-0.5f, kulka.position.x, 1);
        Host.Run(0.3f);
        Assert.True(ball.transform.position.z > -10f);
        Assert.True(kulka.position.x > -0.4f);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void OnlyASwipeFromTheBottomStripOutOfItThrows()
    {
        Level();
        // This swipe starts at y 300, outside the bottom strip, so nothing is thrown.
        Throw(640f, 500f, 300f);
        // This one starts in the strip but ends at 120, only 60 above its start, and throws
        // nothing either; the swipe ending at 160 below does throw.
        Throw(640f, 120f);
        Assert.Equal(5, Status.BallsNo_Local);
        Assert.Empty(Object.FindObjectsOfType<Ball>());
        Throw(640f, 160f);
        Assert.Equal(4, Status.BallsNo_Local);
    }

    [Fact]
    public void J15_KnockingEveryCanOffClearsTheLevelAndReloadsIt()
    {
        Level();
        // Four throws, each followed by 2 s so the ball lands and the cans settle before the next.
        foreach (var s in new[] { new[] { 640f, 430f }, new[] { 640f, 385f }, new[] { 600f, 385f }, new[] { 680f, 385f } })
        {
            Throw(s[0], s[1]);
            Host.Run(2f);
        }
        Assert.Equal(6, Status.Points_Local);
        Assert.Equal("6", Status.PointsText.text);
        // Five balls less four throws is 1; the clear adds one, giving 2, just as the strike test
        // below sees 5 become 6.
        Assert.Equal(2, Status.BallsNo_Local);
        // block is true while the clear plays out; after the next 3 s the level has been reloaded.
        Assert.True(Status.block);
        Host.Run(3f);
        Assert.Equal(1, GameStatus.Level);
        // GameStatus.Points is static and keeps the 6 points across the reload.
        Assert.Equal(6, GameStatus.Points);
        Assert.Equal(6, PlayerPrefs.GetInt("CansKnocked"));
        Assert.Equal(2, Status.BallsNo_Local);
        Assert.Equal(6, Cans().Length);
        // Level 1 of a run has the bonus can; level 4 in the multiplier test has it too.
        Assert.NotNull(Object.FindObjectOfType<Bonus>());
        Assert.Equal(1, Status.KreskiLeveli[0].IconID);
        Assert.Equal(3, Status.BallsText.IconID);
        Assert.Empty(Host.Errors);
    }

    [Theory]
    [InlineData(1, 3, 4)]
    [InlineData(2, 3, 1)]
    [InlineData(1, 9, 9)]
    public void CansScoreTheBonusValueAndAStrikeRaisesIt(int ballsUsed, int bonus, int bonusAfter)
    {
        Level(balls: 5);
        Status.Bonus_Local = bonus;
        Status.balls_used = ballsUsed;
        // Moving a can to y -20 counts as knocking it down, and one frame is enough to score it at
        // the current Bonus_Local.
        Cans()[0].transform.position = new Vector3(0f, -20f, 0f);
        Host.Frame();
        Assert.Equal(bonus, Status.Points_Local);
        Assert.Equal(bonus.ToString(), Status.PointsText.text);
        foreach (var c in Cans()) c.transform.position = new Vector3(0f, -20f, 0f);
        // Two frames score the other cans and apply the clear.
        Host.Frames(2);
        // All six cans score at the bonus held before the clear changes it; for example bonus 3
        // gives 18.
        Assert.Equal(bonus * 6, Status.Points_Local);
        // After the clear, one ball used raises 3 to 4, two balls used drop the bonus to 1, and a
        // bonus of 9 stays 9.
        Assert.Equal(bonusAfter, Status.Bonus_Local);
        Assert.Equal(1, GameStatus.Level);
        Assert.Equal(6, Status.BallsNo_Local);
    }

    [Fact]
    public void EveryThirdLevelRaisesTheCoinsMultiplier()
    {
        Level(balls: 5, level: 3);
        int m = GameStatus.coinsMultiplier;
        Assert.Equal(6, Cans().Length);
        // Loads are chained here without a new Game.Start, so the static multiplier carries from
        // one load to the next: level 4 keeps m, level 6 gives m + 1 and level 0 sets it back to
        // 1.
        Load("Level 1", 5, 4);
        Assert.Equal(m, GameStatus.coinsMultiplier);
        Assert.NotNull(Object.FindObjectOfType<Bonus>());
        Load("Level 1", 5, 6);
        Assert.Equal(m + 1, GameStatus.coinsMultiplier);
        Load("Level 1", 5, 0);
        Assert.Equal(1, GameStatus.coinsMultiplier);
    }

    [Fact]
    public void J16_TheBonusCanAndAFinishedAdGiveABallOncePerSession()
    {
        Level(balls: 5, level: 1);
        // At level 1 this throw hits the bonus can, and the ball it returns leaves the count at 5.
        Throw(640f, 460f);
        Host.Run(2f);
        Assert.Equal(5, Status.BallsNo_Local);

        // A second Level call starts a new game in a new folder; the extra-ball flag is set true
        // again there.
        Level(balls: 1);
        OutOfBalls();
        Assert.True(Status.extraBallDialogVisible);
        Assert.Equal(new Vector3(-1.5f, 0f, 0f), Status.ExtraBallButton.transform.Find("ExtraBall").localPosition);
        // The tap at 490 on the dialog watches the ad; four seconds cover the ad and the ball
        // given back.
        Game.Tap(490f, 360f, 4f);
        Assert.Equal(1, Advertisement.adsShown);
        Assert.Equal(1, Status.BallsNo_Local);
        // The offer is spent, so the next time the balls run out, try-again is shown instead of
        // the dialog.
        Assert.False(GameStatus.extraBallAvailable);
        Assert.False(Status.block);
        OutOfBalls();
        Assert.False(Status.extraBallDialogVisible);
        Assert.True(Status.tryAgain);
        // The tap at 640, 410 is try-again; starting a new run makes the offer available again.
        Game.Tap(640f, 410f, 3f);
        Assert.True(GameStatus.extraBallAvailable);
        Assert.Empty(Host.Errors);
    }

    [Theory]
    [InlineData(ShowResult.Skipped, 490f)]
    [InlineData(ShowResult.Failed, 490f)]
    [InlineData(ShowResult.Finished, 790f)]
    public void SkippedFailedOrLaterEndTheGame(ShowResult result, float x)
    {
        Level(balls: 1);
        // hostResult decides how the next ad ends; Skipped or Failed after the watch tap, or a
        // Finished ad left unwatched by tapping 790, all end in try-again with no ball given.
        Advertisement.hostResult = result;
        OutOfBalls();
        Game.Tap(x, 360f, 1.5f);
        Assert.True(Status.tryAgain);
        Assert.False(Status.extraBallDialogVisible);
        Assert.Equal(0, Status.BallsNo_Local);
    }

    [Fact]
    public void J17_GameOverKeepsTheRecordReportsItAndTryAgainStartsANewRun()
    {
        Level(balls: 1);
        // With one ball, this throw scores 3 and ends the run; the tap at 790 then declines the
        // extra ball and reaches game over.
        Throw(640f, 430f);
        Host.Run(4f);
        Game.Tap(790f, 360f, 3f);
        Assert.Equal(3, PlayerPrefs.GetInt("HighScore1"));
        Assert.Equal(0, PlayerPrefs.GetInt("HighScore2"));
        Assert.True(Status.HighScoreStamp.activeSelf);
        // The 3 points are also reported to the bar location's leaderboard as its only score.
        Assert.Equal(3, PlayGameServices.leaderboardScores["YOUR_LEADERBOARD_ID_BARLOCATION"].Values.Single());
        Assert.Contains("Buu: Buu", AudioSource.Played);
        Assert.Equal(new Vector3(0f, 0.5f, 0f), Status.ContinueButton.transform.Find("TryAgain").localPosition);
        // Try-again starts a new run with 5 balls and 0 points, and the best score of 3 is shown.
        Game.Tap(640f, 410f, 3f);
        Assert.Equal(5, Status.BallsNo_Local);
        Assert.Equal(0, Status.Points_Local);
        Assert.Equal("Best 3", Status.HighScoreText.text);
        Assert.Empty(Host.Errors);
    }

    // Level 1 looks up its friend to beat from the kept list; offline, the start's `pause on` keeps the unsent scores.
    [Fact]
    public void J11_Level1ShowsTheKeptFriendToBeatAndPauseKeepsTheUnsentScores()
    {
        // The friend list is stored before Load, which is why this test uses Game.Start and Load
        // rather than Level.
        Game.Start();
        PlayerPrefsWrapper.SetInt("NumFriednsToBeat_barlocation", 1);
        new TGameCenterWrapper.GCFriend("G:2", "Ann", "") { _Value = 40 }.Save(0, "barlocation");
        PlayerPrefs.SetString("SelectedBoard", "barlocation");
        Load("Level 1", 1, 0);
        Assert.Equal("Ann: 40", Status.ToBeatText.text);
        Application.internetReachability = NetworkReachability.NotReachable;
        Throw(640f, 430f);
        Host.Run(4f);
        Assert.Equal(3, PlayerPrefs.GetInt("HighScore1"));
        // Offline, the game over leaves the cached-score count at 0; only the pause command writes
        // the cache, with two entries.
        Assert.Equal(0, PlayerPrefsWrapper.GetIntSecure("NumCashedLeaderboard"));
        Program.Run("pause on");
        Assert.Equal(2, PlayerPrefsWrapper.GetIntSecure("NumCashedLeaderboard"));
    }

    [Fact]
    public void AHundredPointsNewRecordAsksForAReviewAndTheWinterKeepsItsOwnRecord()
    {
        // "Level 2" stores "winterlocation", so the record goes to HighScore2 and leaves
        // HighScore1 at 0.
        Level("Level 2", balls: 1);
        Status.Points_Local = 120;
        // The frame lets the game take in the 120 points before GameOver is called directly.
        Host.Frame();
        Status.GameOver();
        Assert.Contains(EtceteraAndroid.openAlerts, a => a.IsReviewPrompt);
        Assert.Equal(120, PlayerPrefs.GetInt("HighScore2"));
        Assert.Equal(0, PlayerPrefs.GetInt("HighScore1"));
    }

    [Fact]
    public void J18_RestartMenuMuteAndEscapeAskAndAct()
    {
        Level();
        // The tap at 1230, 560 asks to restart: the game pauses with timeScale 0 and moves the
        // yes/no dialog to Vector3.forward.
        Game.Tap(1230f, 560f);
        Assert.Equal(0f, Time.timeScale);
        Assert.Equal(Vector3.forward, GameGUI.instance.YesNoDialogR.transform.localPosition);
        // Answering with the tap at 760 resumes at timeScale 2, the speed this game runs at, and
        // unblocks input.
        Game.Tap(760f, 310f);
        Assert.Equal(2f, Time.timeScale);
        Assert.False(Status.block);

        // The same button mutes and unmutes, setting AudioListener.volume to 0 and back to 1.
        Game.Tap(1230f, 360f);
        Assert.Equal(1, GameStatus.MuteSound);
        Assert.Equal(0f, AudioListener.volume);
        Game.Tap(1230f, 360f);
        Assert.Equal(1f, AudioListener.volume);

        // Escape pauses and a second Escape resumes at timeScale 2.
        Host.Key(KeyCode.Escape); Host.PlayInput();
        Assert.Equal(0f, Time.timeScale);
        Host.Key(KeyCode.Escape); Host.PlayInput();
        Assert.Equal(2f, Time.timeScale);

        Throw(640f, 430f);
        Host.Run(2f);
        Game.Tap(1230f, 560f);
        // Confirming restart with the tap at 520 after one throw gives a new run with 5 balls and
        // 0 points.
        Game.Tap(520f, 310f, 3f);
        Assert.Equal(5, Status.BallsNo_Local);
        Assert.Equal(0, Status.Points_Local);

        // The button at 1230, 460 asks for the menu, and the same confirm tap loads the Menu
        // scene.
        Game.Tap(1230f, 460f);
        Game.Tap(520f, 310f, 3f);
        Assert.Equal("Menu", Host.LoadedScene);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void J19_ShareWritesTheCameraPictureForTheShareIntentOrShowsTheError()
    {
        string dir = Level(balls: 1);
        Throw(640f, 430f);
        Host.Run(4f);
        Game.Tap(790f, 360f, 3f);
        // Permissions are granted before the share tap so the picture can be written.
        EtceteraAndroid.grantPermissions = true;
        Game.Tap(740f, 270f, 2f);
        // The picture is written to the game's folder, which Level returned.
        string path = Path.Combine(dir, "CK1_HiScore.jpg");
        Assert.Equal(path, EtceteraAndroid.lastSharedPath);
        Assert.Equal("I scored 3 points in Can Knockdown!", EtceteraAndroid.lastSharedText);
        // 0xFF 0xD8 is the JPEG start-of-image marker.
        Assert.Equal(new byte[] { 0xFF, 0xD8 }, File.ReadAllBytes(path).Take(2).ToArray());
        Assert.Null(EtceteraAndroid.currentProgress);
        Assert.Empty(Host.Errors);
        // A picture given to ShareImage is what is shared (its JPEG frame header holds height 4, width 8).
        Util.ShareImage("Given.jpg", new Texture2D(8, 4), "", "", "", "", "", null, null);
        byte[] jpg = File.ReadAllBytes(EtceteraAndroid.lastSharedPath);
        // The search finds the first 0xFF 0xC0 (baseline frame) marker; five bytes on, past the
        // marker, its two-byte length and the precision byte, come the two-byte big-endian height
        // and width.
        int sof = Enumerable.Range(0, jpg.Length - 1).First(i => jpg[i] == 0xFF && jpg[i + 1] == 0xC0);
        Assert.Equal(new byte[] { 0, 4, 0, 8 }, jpg.Skip(sof + 5).Take(4).ToArray());

        // A folder put where the picture goes makes the next write fail, and the game shows the
        // error alert.
        File.Delete(path);
        Directory.CreateDirectory(path);
        Game.Tap(740f, 270f, 2f);
        Assert.Contains(EtceteraAndroid.openAlerts, a => a.Title == "Error!" && a.Message == "Could not save picture!");
    }

    [Fact]
    public void J20_TheBombPushesTheCansAndCountsItsHits()
    {
        // Level 2 of a run has the bomb; hitting it pushes off all six cans, each worth the Bonus
        // of 1 that Load wrote.
        Level(balls: 5, level: 2);
        Throw(640f, 385f);
        Host.Run(2.5f);
        Assert.Equal(1, PlayerPrefs.GetInt("BombHitNo"));
        Assert.Empty(Cans());
        Assert.Equal(6, Status.Points_Local);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void J20_BulletTimeSlowsTheLastBallAndRestoresTime()
    {
        Level(balls: 1);
        Throw(640f, 430f);
        float least = 2f;
        // The least timeScale over 120 frames must fall to between 0.1 and 1 while the last ball
        // flies; afterwards it is back at 2 and the BulletTime object is gone.
        for (int i = 0; i < 120; i++) { Host.Frame(); least = Mathf.Min(least, Time.timeScale); }
        Assert.InRange(least, 0.1f, 1f);
        Assert.Equal(2f, Time.timeScale);
        Assert.Null(GameObject.Find("BulletTime"));
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void J20_EffectsSetWhatTheyAreFor()
    {
        Level();
        Host.Run(1f);
        var mesh = GameObject.Find("Piorun").GetComponent<MeshFilter>().mesh;
        // The mesh has 55 vertices; its first five sit around x -2 and the five from index 45
        // around x 2.
        Assert.Equal(55, mesh.vertices.Length);
        Assert.Equal(-2f, mesh.vertices.Take(5).Average(p => p.x), 1);
        Assert.Equal(2f, mesh.vertices.Skip(45).Take(5).Average(p => p.x), 1);
        Assert.Equal(new Color(0.5f, 0.4f, 0.3f), RenderSettings.ambientLight);
        Assert.Equal(RenderingPath.UsePlayerSettings, Camera.main.renderingPath);
        Assert.Equal(60, Application.targetFrameRate);
        Assert.True(GameObject.Find("Kontrolki").GetComponent<Animation>().IsPlaying("show"));
        Assert.Equal(0.05f, GameObject.Find("Lampa").GetComponent<Animation>()["Light"].normalizedSpeed);
        Assert.Empty(Host.Errors);
    }
}
