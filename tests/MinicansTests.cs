/*
 * Plays the Minicans minigame through the Host harness, with scoring done by the game's own ball
 * collisions rather than direct calls. Open loads the scene and, unless told not to, taps through
 * a confirmed restart so a fresh round runs. Hit waits for a can bearing a letter, and Throw
 * spawns the thrower's ball prefab just in front of a point and sends it forward. Kill ends a
 * round by sliding the instant-kill can in and hitting it. Errors drops messages that mention
 * RetrieveFriends before the tests assert that none remain.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class MinicansTests
{
    // The promo opens with the round and pauses it; the stage panel's restart (confirmed) runs the round again.
    static void Open(bool play = true)
    {
        Game.Start();
        Application.LoadLevel("Minicans");
        Host.Run(1f);
        // With play false the promo is left up and one more second runs; the promo and music tests
        // start from here.
        if (!play) { Host.Run(1f); return; }
        Tap(294, 670); Host.Run(0.5f);
        Tap(496, 288); Host.Run(0.3f);
    }
    /// <summary>
    /// Tap and Key queue the input and PlayInput then delivers it to the game.
    /// </summary>
    static void Tap(float x, float y) { Host.Tap(x, y); Host.PlayInput(); }
    static void Key(KeyCode k) { Host.Key(k); Host.PlayInput(); }
    static string Text(string name) { return GameObject.Find(name).GetComponent<TextMesh>().text; }
    static string[] Errors() { return Host.Errors.Where(e => !e.Contains("RetrieveFriends")).ToArray(); }

    // A ball from the thrower's prefab flies into the first visible can showing the letter.
    static CharCan Hit(char letter)
    {
        CharCan can = null;
        // Up to 300 frames are run while waiting for a matching can; if none appears,
        // Assert.NotNull fails the test.
        for (int i = 0; i < 300 && can == null; i++)
        {
            // Instant-kill cans are skipped since hitting one ends the round, cans already hit are
            // skipped so none counts twice, and only cans within 9 units of centre on x are taken.
            can = Object.FindObjectsOfType<CharCan>().FirstOrDefault(c => !(c is InstantKillCan) && c.Visible && !c.HitByBall
                && c.SavedChar == letter && Mathf.Abs(c.Position.x) < 9f);
            if (can == null) Host.Frame();
        }
        Assert.NotNull(can);
        Throw(can.Position);
        return can;
    }
    static void Throw(Vector3 at)
    {
        // The ball starts 2 units toward the camera from the target and moves at 40 along +z; six
        // frames are then run for the hit to register.
        var ball = (GameObject)Object.Instantiate(Object.FindObjectOfType<SwipeControlMiniGame>().Bullet, at + new Vector3(0f, 0f, -2f), Quaternion.identity);
        ball.GetComponent<Rigidbody>().velocity = new Vector3(0f, 0f, 40f);
        Host.Frames(6);
    }

    // The instant-kill can walks in and a ball hits it: the round ends.
    static void Kill()
    {
        var kill = Object.FindObjectOfType<CanHitManager>()._InstantKillCan;
        // The can is set moving toward +x from left of centre; after three frames the ball is
        // thrown at wherever it has reached.
        kill.StartMoving(new Vector3(-3f, -0.24f, 6f), new Vector3(20f, -0.24f, 6f), 0.1f, 0, "", 0);
        Host.Frames(3);
        Throw(kill.Position);
    }

    [Fact]
    public void LetterRoundScoresEndsKeepsTheHiScoreAndContinues()
    {
        Open();
        // An upward swipe from near the bottom throws a ball whose forward speed must exceed 30.
        Host.Swipe(640, 60, 640, 260, 0.1f); Host.PlayInput();
        var thrown = GameObject.Find("Ball(Clone)");
        Assert.True(thrown.GetComponent<Rigidbody>().velocity.z > 30f);
        // Worked score: C gives 1, then K brings the total to 3.
        Hit('C'); Assert.Equal("1", Text("Points"));
        Hit('K'); Assert.Equal("3", Text("Points"));
        Kill();
        // The kill ends the round, saves 3 as CK3HiScore and shows 00:00.
        Assert.Equal(3, PlayerPrefs.GetInt("CK3HiScore"));
        Assert.Equal("00:00", Text("Time"));
        Host.Run(0.6f);
        // Continuing from game over resets Points to 0 while MyBest shows the kept 3.
        Tap(1000, 396); Host.Run(0.2f);
        Assert.Equal("0", Text("Points"));
        Assert.Equal("3", Text("MyBest"));
        // A round below the hi score still keeps the cans it knocked.
        int knocked = PlayerPrefs.GetInt("CansKnocked");
        Hit('C'); Host.Run(1.5f);
        Kill();
        Assert.Equal("1", Text("Points"));
        Assert.True(PlayerPrefs.GetInt("CansKnocked") > knocked);
        Host.Run(0.6f);
        Tap(1000, 396); Host.Run(0.2f);
        // (64,670) and then the confirm at (496,288) leave for the Menu.
        Tap(64, 670); Host.Run(0.6f);
        Tap(496, 288); Host.Run(1f);
        Assert.Equal("Menu", Host.LoadedScene);
        Assert.Empty(Errors());
    }

    [Fact]
    public void AShelfOffTheCameraAxisSpawnsItsCansJustOffBothScreenEdges()
    {
        Game.Start();
        // Slot 9 builds the Minicans scene with Shelf 1 moved 3 units along x; the two spawn x
        // values must still sum to 0, mirrored about the camera axis.
        Host.RegisterScene(9, "Minicans Shelf", () => { MinicansScene.Build(); GameObject.Find("Shelf 1").transform.position += new Vector3(3f, 0f, 0f); });
        Application.LoadLevel("Minicans Shelf"); Host.Frame();
        var shelf = GameObject.Find("Shelf 1").GetComponent<Shelf>();
        Assert.Equal(0f, shelf.LeftGlobalStartPos.x + shelf.RightGlobalStartPos.x, 2);
    }

    [Fact]
    public void WordRaisesTheMultiplierSlowMotionPaysItsBonusAndAWrongLetterResets()
    {
        Open();
        // Spelling C, K, 3 scores 6 and switches slow motion on; 0.8 s later the time scale has
        // eased to 0.2.
        Hit('C'); Hit('K'); Hit('3');
        Assert.Equal("6", Text("Points"));
        Assert.True(SlowMotion.singleton.Enabled);
        Host.Run(0.8f);
        Assert.Equal(0.2f, Time.timeScale, 2);
        // The bonus can is the visible unhit one with Points above 0; it is worth 10, so 6 + 10 =
        // 16.
        var bonus = Object.FindObjectsOfType<CharCan>().First(c => c.Visible && !c.HitByBall && c.Points > 0 && Mathf.Abs(c.Position.x) < 9f);
        Assert.Equal(10, bonus.Points);
        Throw(bonus.Position); Host.Frames(20);
        Assert.Equal("16", Text("Points"));
        // After 11.5 s slow motion is over with the multiplier at 2: C adds 2 (18), the wrong 3
        // adds nothing and resets it, so the next C adds 1 (19).
        Host.Run(11.5f);
        Assert.False(SlowMotion.singleton.Enabled);
        Assert.Equal("2", Text("Multiplier"));
        Hit('C'); Assert.Equal("18", Text("Points"));
        Hit('3'); Hit('C'); Assert.Equal("19", Text("Points"));
        Assert.Empty(Errors());
    }

    [Fact]
    public void TimeCanAndCorrectLettersAddSecondsAndTheCountdownEndsTheRound()
    {
        Open();
        string before = Text("Time");
        // Hitting the activated time can adds 4 to 6 seconds; Substring(3) reads the seconds part
        // of the mm:ss clock.
        Object.FindObjectOfType<CanHitManager>()._TimeCan.Activate();
        Host.Frames(2);
        Throw(GameObject.Find("TimeCan").transform.position);
        Host.Frames(2);
        Assert.InRange(int.Parse(Text("Time").Substring(3)) - int.Parse(before.Substring(3)), 4, 6);
        // With _PlayTime at 1, the restarted round runs out within 1.2 s, ending at 00:00 with the
        // GameOver dialog shown.
        Object.FindObjectOfType<CanHitManager>()._PlayTime = 1;
        Tap(294, 670); Host.Run(0.5f); Tap(496, 288);
        Host.Run(1.2f);
        Assert.Equal("00:00", Text("Time"));
        Assert.True(GameObject.Find("GameOver").GetComponent<TDialog>().Visible);
        Assert.Empty(Errors());
    }

    [Fact]
    public void ConfirmDialogIsModalAndAnswersNoByEscapeMuteAndShareWork()
    {
        Open();
        // (179,670) is the mute toggle; this first tap silences the listener.
        Tap(179, 670);
        Assert.Equal(0f, AudioListener.volume);
        // One Escape asks "Leave the round?" and leaves it open; a second answers No and the round goes on.
        Key(KeyCode.Escape); Host.Run(0.5f);
        var leave = GameObject.Find("Are You SureL").GetComponent<DialogConfirm>();
        Assert.True(leave.IsModal);
        Assert.Equal("Leave the round?", leave._Text.text);
        // While the dialog is modal the mute tap is ignored and the volume stays 0.
        Tap(179, 670);
        Assert.Equal(0f, AudioListener.volume);
        Key(KeyCode.Escape); Host.Run(0.5f);
        Assert.False(leave.IsModal);
        // The clock moving again shows that the No answer let the round go on.
        string time = Text("Time"); Host.Run(1.2f);
        Assert.NotEqual(time, Text("Time"));
        Tap(179, 670);
        Assert.Equal(1f, AudioListener.volume);
        // Unmuting saves MuteSound as 0.
        Assert.Equal(0, PlayerPrefs.GetInt("MuteSound"));
        Key(KeyCode.Escape); Host.Run(0.5f);
        Tap(496, 288); Host.Run(1.5f);
        Assert.Equal("Menu", Host.LoadedScene);
        Assert.Empty(Errors());
    }

    [Fact]
    public void GameOverShareSharesTheHiScore()
    {
        Open();
        Hit('C');
        Kill();
        Host.Run(0.6f);
        // The game-over share button sends text containing the score, 1.
        Tap(1072, 295); Host.Run(0.5f);
        Assert.Contains("I scored 1 points", Prime31.EtceteraAndroid.lastSharedText);
        Assert.Empty(Errors());
    }

    [Fact]
    public void PromoPausesTheRoundSlidesPagesOpensItsUrlAndGoesBack()
    {
        Open(false);
        // The promo holds time at 0 while it has focus.
        Assert.Equal(0f, Time.timeScale);
        Assert.True(DialogManager.singleton.HasFocus("CK3Zajawka"));
        var pages = GameObject.Find("Slider Images").GetComponent<ImageSliderComponent>()._Images;
        // A long slow swipe left brings page 1 to centre, a short quick one still moves to page 2,
        // and a 100-pixel slow swipe back leaves page 2 in place.
        Host.Swipe(600, 400, 250, 400, 1f); Host.PlayInput(); Host.Run(1f);
        Assert.Equal(0f, pages[1].localPosition.x, 2);
        Host.Swipe(500, 400, 420, 400, 0.1f); Host.PlayInput(); Host.Run(1f);
        Assert.Equal(0f, pages[2].localPosition.x, 2);
        Host.Swipe(300, 400, 400, 400, 1f); Host.PlayInput(); Host.Run(1f);
        Assert.Equal(0f, pages[2].localPosition.x, 2);
        // The promo link opens only after a delay: nothing after 5 frames, then exactly one URL
        // after another 0.3 s.
        Tap(424, 202);
        Host.Frames(5);
        Assert.Empty(Host.OpenedUrls);
        Host.Run(0.3f);
        Assert.EndsWith("/ck3.html", Host.OpenedUrls.Single());
        // Escape from the promo goes back to the Menu.
        Key(KeyCode.Escape); Host.Run(1f);
        Assert.Equal("Menu", Host.LoadedScene);
        Assert.Empty(Errors());
    }

    [Fact]
    public void MusicPlaysItsPlaylistWithFadesAndStopsPausesResumes()
    {
        Open(false);
        var music = MusicManager.instance;
        var src = music.GetComponent<AudioSource>();
        // Full volume at start; at 9.5 s song_1 is fading out, at 10.5 s song_2 is fading in, and
        // by 12.5 s it is at full volume.
        Assert.Equal(1f, src.volume, 2);
        Host.Run(9.5f);
        Assert.Equal("song_1", src.clip.name);
        Assert.InRange(src.volume, 0.1f, 0.9f);
        Host.Run(1f);
        Assert.Equal("song_2", src.clip.name);
        Assert.InRange(src.volume, 0.1f, 0.9f);
        Host.Run(2f);
        Assert.Equal(1f, src.volume, 2);
        music.Pause(); Host.Run(0.5f);
        Assert.False(music.IsPlaying());
        music.Resume();
        Assert.True(music.IsPlaying());
        // Resumed, the playlist goes on; after a fade-out a resume plays at full volume.
        Host.Run(8f);
        Assert.Equal("song_1", src.clip.name);
        Host.Run(2f);
        // Fading out and then resuming brings the volume straight back to 1.
        music.FadeOut(); Host.Run(1.5f);
        music.Resume();
        Assert.Equal(1f, src.volume, 2);
        music.Stop();
        Assert.False(music.IsPlaying());
        Assert.Empty(Errors());
    }
}
