/*
 * Checks a run in the Game scene: the stage built ahead of the player, the score by distance, and
 * the three levels with their music, HUD and background. It also covers jumps, coins, moving and
 * stomped blocks, traps, the coin icon position, a saved continue point, the debug overlay and
 * taps on buttons. Each test runs in a fresh load and drives the session with frames, taps and
 * collisions, at 60 frames a second.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class RunTests
{
    [Fact]
    public void ARunBuildsAheadScoresByDistanceAndGoesThroughTheLevels()
    {
        if (Fresh.Rerun(this)) return;
        var game = Play.Game();
        // The how-to panel shows on this first load; loading Game again later hides it.
        Assert.True(Play.Find("HowToPlay").activeSelf);
        // Two first-level segments exist before any frame runs.
        Assert.Equal(2, UnityHost.Roots.Count(r => r.name.StartsWith("Stage_0")));

        // 3000 frames (50 seconds) pass 1000 m. The second level's music, HUD sprite and
        // background are then in use, and a second-level segment lies ahead of the player.
        var normal = game.Run("frames 3000");
        Assert.Contains("Audio Bgm play Stage2(Clone)", normal);
        var hud = game.Run("show HUD", "show Background");
        Assert.Contains("TextScore (0, 0) \"1001m\"", hud);
        Assert.Contains("MiniPlayer (25.83, 0)", hud);
        Assert.Contains("FixedUI (0, 0) sprite=FixUINormal", hud);
        Assert.Contains("texture=BgNormal", hud);
        var player = Play.Find("Player").transform.position.x;
        Assert.Contains(UnityHost.Roots, r => r.name.StartsWith("Stage_1") && r.transform.position.x > player);

        Assert.Contains("Audio Bgm play Stage3(Clone)", game.Run("frames 3000"));
        hud = game.Run("show HUD", "show Background");
        // Another 3000 frames reach the last level, where the progress slider is full and the mini
        // player sits at its end.
        Assert.Contains("Slider (0, 0) value=1", hud);
        Assert.Contains("MiniPlayer (850, 0)", hud);
        Assert.Contains("FixedUI (0, -100) sprite=FixUIHard", hud);
        Assert.Contains("texture=BgHard", hud);

        game.Run("load Game");
        Assert.False(Play.Find("HowToPlay").activeSelf);
    }

    [Fact]
    public void LevelsChangeAfterTheirLastScoreAndTheRateRunsWithinALevel()
    {
        if (Fresh.Rerun(this)) return;
        var game = Play.Game();
        var player = Play.Find("Player");
        var stage = Singleton<StageManager>.Instance;
        // LevelRate runs within a level. 1500 is halfway between Normal's start at 1000 and Hard's
        // at 2000, giving 0.5, while 999 ends Easy at 1.
        foreach (var (score, level, rate) in new[] {
            (999, StageManager.LevelId.Easy, 1f), (1000, StageManager.LevelId.Normal, 0f),
            (1500, StageManager.LevelId.Normal, 0.5f), (2000, StageManager.LevelId.Hard, 1f) })
        {
            player.GetComponent<Rigidbody2D>().velocity = Vector2.zero;
            // The score is four times the player's x, so x = score / 4 sets it directly. Velocity
            // is zeroed first so the two frames do not carry the player further.
            player.transform.position = new Vector3(score / 4f, 5);
            game.Run("frames 2");
            Assert.Equal(score, Singleton<GameManager>.Instance.Score);
            Assert.Equal(level, stage.Level);
            Assert.Equal(rate, stage.LevelRate, 2);
        }
    }

    [Fact]
    public void TapsJumpCoinsCountBlocksMoveAndATrapKills()
    {
        if (Fresh.Rerun(this)) return;
        var game = Play.Game();
        var player = Play.Find("Player");
        Assert.Contains("CRI SE_jump play", game.Run("tap"));
        // A tap sets the upward velocity to 8.
        Assert.Equal(8f, player.GetComponent<Rigidbody2D>().velocity.y, 0);

        var stage = Play.Stage;
        Assert.Contains("Audio Se play Coin(Clone)", game.Run("collide Player " + stage + "/Coin", "frames 1"));
        Assert.Contains("TextCoin (0, 0) \"1\"", game.Run("show HUD"));
        // A collected coin hides its sprite but stays in place and shows its effect.
        Assert.False(Play.Get<SpriteRenderer>(stage + "/Coin").enabled);
        Assert.True(Play.Find(stage + "/Coin/Effect").activeSelf);

        var right = Play.Find(stage + "/RightBlock").transform.position.x;
        var rotation = Play.Find(stage + "/Pivot/RotationBlock").transform.localEulerAngles.z;
        game.Run("frames 60");
        // Over one second, the right block moves one unit along x and the rotation block turns
        // back 60 degrees.
        Assert.Equal(right + 1f, Play.Find(stage + "/RightBlock").transform.position.x, 1);
        Assert.Equal(rotation - 60f, Play.Find(stage + "/Pivot/RotationBlock").transform.localEulerAngles.z, 0);

        // Falling onto the block from above stomps it: it falls and the player rides it.
        player.transform.position = new Vector3(player.transform.position.x, 5.2f);
        player.GetComponent<Rigidbody2D>().velocity = new Vector2(5, -1);
        var block = Play.Find(stage + "/DownBlock");
        game.Run("collide Player " + stage + "/DownBlock", "collide Player " + stage + "/DownBlock stay");
        // Landing on the block sets the player's vertical velocity to -2 and puts the player one
        // unit above the block. The block then sinks below 3.5 within half a second.
        Assert.Equal(-2f, player.GetComponent<Rigidbody2D>().velocity.y);
        Assert.Equal(block.transform.position.y + 1f, player.transform.position.y);
        game.Run("frames 30");
        Assert.True(block.transform.position.y < 3.5f);

        game.Run("collide Player " + stage + "/colUp");
        // Touching colUp puts the player at a height of 3.6.
        Assert.Equal(3.6f, player.transform.position.y, 2);

        var death = game.Run("collide Player " + stage + "/Trap", "frames 1");
        Assert.Contains("CRI BGM_dead play", death);
        Assert.Equal(Player.StateDead, player.GetComponent<Player>().state);
        Assert.Contains(UnityHost.Roots, r => r.name == "Hit(Clone)");
        // After death the camera stays put for five seconds.
        var camera = Camera.main.transform.position.x;
        game.Run("frames 300");
        Assert.Equal(camera, Camera.main.transform.position.x);
        // Ten units below where it started, the falling block is gone.
        Assert.True(block == null);
    }

    [Fact]
    public void TheCoinIconMovesLeftOneStepForEachDigitPastTheFirst()
    {
        if (Fresh.Rerun(this)) return;
        // Each case starts one coin short and collects one, so the count reaches 1, 10 and 100.
        // The icon's x drops by 42 for each extra digit: 300, 258, 216.
        foreach (var (coins, x) in new[] { (1, 300f), (10, 258f), (100, 216f) })
        {
            Play.Game(coins - 1).Run("collide Player " + Play.Stage + "/Coin", "frames 1");
            Assert.Equal(x, Play.Find("HUD/ImageCoin").transform.position.x);
        }
    }

    [Fact]
    public void ASavedContinuePointMovesCameraAndPlayer()
    {
        if (Fresh.Rerun(this)) return;
        var game = Play.Title();
        // The saved point "40:7" starts the camera at x 40 and the player at y 7.
        game.Run("prefs ContinuePoint 40:7", "load Game");
        Assert.Equal(40f, Camera.main.transform.position.x, 0);
        Assert.Equal(7f, Play.Find("Player").transform.position.y, 0);
    }

    [Fact]
    public void TheDebugOverlayShowsFpsAndTogglesAuto()
    {
        if (Fresh.Rerun(this)) return;
        var game = Play.Game();
        Assert.False(Play.Find("DebugText").activeSelf);
        // The overlay starts hidden. After 75 frames it shows 60.00 FPS, and its auto button sets
        // the static TraceManager.IsAuto, which the fresh load keeps out of other tests.
        var overlay = game.Run("send DebugText GameObject.SetActive True", "frames 75", "show DebugText");
        Assert.Contains("TextFps (0, 0) \"FPS:60.00\"", overlay);
        Assert.Contains("TextAuto (0, 0) \"Auto OFF\"", overlay);
        Assert.Contains("TextAuto (0, 0) \"Auto ON\"", game.Run("send DebugText DebugText.OnAutoTrace", "show DebugText"));
        Assert.True(TraceManager.IsAuto);
    }

    [Fact]
    public void AButtonPressDoesNotMakeThePlayerJump()
    {
        if (Fresh.Rerun(this)) return;
        var game = Play.Game();
        // A tap made between a button's pointer-down and its click plays only the button cue. A
        // tap on its own afterwards jumps.
        var press = game.Run("send ButtonSound EventClick.OnPointerDown", "tap", "send ButtonSound EventClick.OnPointerClick");
        Assert.DoesNotContain("SE_jump", press);
        Assert.Contains("CRI SE_button play", press);
        Assert.Contains("CRI SE_jump play", game.Run("tap"));
    }
}
