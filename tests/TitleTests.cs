/*
 * Checks title-scene behaviour by asserting on the logs that Session commands return, along with
 * saved preferences and the active scene. It covers title music, interstitial ads, the ranking
 * list, mute persistence, scene moves, outbound links and share texts. Most tests start from
 * Play.Title.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class TitleTests
{
    [Fact]
    public void TitleStartFetchesRankingShowsInterstitialFromSecondVisitAndPlaysBgm()
    {
        if (Fresh.Rerun(this)) return;
        // Seeds one ranking entry with score 300, which the list later shows as "300m".
        Play.Ranker("Ann", 300);
        var game = new Session();

        var first = game.Run("load Title");
        // The first Title load plays the title music at half volume with no interstitial; the
        // interstitial appears on the second load.
        Assert.Contains("CRI BGM_title play (volume 0.5)", first);
        Assert.DoesNotContain("Interstitial ad shown", first);
        Assert.Contains("Interstitial ad shown", game.Run("load Title"));

        var list = game.Run("send Canvas RankingUI.Show", "frames 1", "show Canvas/Ranking/Scroll View/Viewport/Content");
        Assert.Contains("TextName (0, 0) \"Ann\"", list);
        Assert.Contains("TextScore (0, 0) \"300m\"", list);
    }

    [Fact]
    public void MuteIsSavedAndAppliedInTheNextScenes()
    {
        if (Fresh.Rerun(this)) return;
        var game = Play.Title();
        // Muting writes 1 to the "mute" preference. In the Game scene, the jump sound and the
        // stage music are then at volume 0, and a coin pickup logs no sound.
        game.Run("send CriManager CriManager.mute True");
        Assert.Equal(1, PlayerPrefs.GetInt("mute"));

        game.Run("load Game", "frames 60");
        Assert.Equal(0f, Play.Get<CriAtomSource>("CriManager/SE_jump").volume);
        Assert.Contains("[Stage1(Clone) volume=0 playing]", game.Run("show SoundManager/Bgm"));
        Assert.DoesNotContain("Audio Se play", game.Run("collide Player " + Play.Stage + "/Coin"));

        // Unmuting writes 0, and after Title and Game are reloaded a coin pickup plays its sound
        // again.
        game.Run("send CriManager CriManager.mute False", "frames 1");
        Assert.Equal(0, PlayerPrefs.GetInt("mute"));
        Assert.Contains("Audio Se play Coin", game.Run("load Title", "load Game", "collide Player " + Play.Stage + "/Coin"));
        Assert.Contains("CRI BGM_title play (volume 0.5)", game.Run("load Title"));
    }

    [Fact]
    public void SceneMovePlaysTheStartSoundAndShowsLiveOpsOnce()
    {
        if (Fresh.Rerun(this)) return;
        var game = Play.Title();
        // The start sound and the LiveOps popup are logged within the SceneMove call, and the
        // scene has changed after one more frame.
        var move = game.Run("send CriManager CriManager.SceneMove Game");
        Assert.Contains("Audio Se play Start(Clone)", move);
        Assert.Contains("LiveOps popup shown", move);
        game.Run("frames 1");
        Assert.Equal("Game", SceneManager.GetActiveScene().name);

        game.Run("send CriManager CriManager.SceneMove Title", "frames 1");
        Assert.Equal("Title", SceneManager.GetActiveScene().name);
        // A second move to Game in the same session shows no LiveOps popup.
        Assert.DoesNotContain("LiveOps popup shown", game.Run("send CriManager CriManager.SceneMove Game"));
    }

    [Fact]
    public void LinksOpenTheirPages()
    {
        if (Fresh.Rerun(this)) return;
        var game = Play.Title();
        var links = game.Run("send Canvas CanvasTitle.JumpZako1", "send Canvas CanvasTitle.JumpZakoMuri", "send CriManager CriManager.OnApp");
        Assert.Contains("OpenURL https://play.google.com/store/apps/details?id=jp.app.zako\n", links);
        Assert.Contains("OpenURL https://play.google.com/store/apps/details?id=jp.app.zakomuri\n", links);
        Assert.Contains("OpenURL https://play.google.com/store/apps/details?id=com.newapp.eggpeople\n", links);
        game.Run("load Game");
        // The review form button is on the Game scene's GameOver object.
        Assert.Contains("OpenURL https://forms.example/review", game.Run("send GameOver Review.OnBtnToForm"));
    }

    [Fact]
    public void ShareTextsFollowTheSceneAndTheScore()
    {
        if (Fresh.Rerun(this)) return;
        var game = Play.Title();
        // SceneMove with shareTitle requests the title text; Share.OnShare logs in, then tweets
        // that text with a download line appended.
        Assert.Contains("Share requested: これもまた無理ゲーやな\n#ジョンレノの挑戦状", game.Run("send CriManager CriManager.SceneMove shareTitle"));
        var title = game.Run("send Share Share.OnShare");
        Assert.Contains("Twitter logged in", title);
        Assert.Contains("Tweet: これもまた無理ゲーやな\n#ジョンレノの挑戦状\n【DL】http://game.example/download/", title);

        game.Run("load Game", "frames 60");
        // After the Game scene runs, the score is above zero, and both the tweet and the share
        // request put it before the "m" suffix.
        var score = Singleton<GameManager>.Instance.Score;
        Assert.True(score > 0);
        Assert.Contains(string.Format("Tweet: {0}m突破やな", score), game.Run("send GameOver Share.OnShare"));
        Assert.Contains(string.Format("Share requested: {0}m突破やな", score), game.Run("send GameOver Result.OnShare"));
    }
}
