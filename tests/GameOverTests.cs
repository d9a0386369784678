/*
 * Drives the game-over flow after the player hits a trap: the continue screen with its countdown
 * and coin cost, the result with its saved coins and high score, the interstitial count, the popup
 * stack over the result and the review prompt. Each test runs in a fresh load. It starts a run
 * with Play.Game holding a chosen number of saved coins, then dies with Play.Die, which is one
 * second of running and then a trap.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class GameOverTests
{
    [Fact]
    public void AFallenPlayerWithCoinsCanWatchAVideoAndContinueFromWhereItDied()
    {
        if (Fresh.Rerun(this)) return;
        // 150 coins are enough for the 100-coin continue, so the continue screen opens and counts
        // down from 10.
        var game = Play.Game(150);
        Play.Die(game);
        var screen = game.Run("show GameOver/Continue");
        Assert.Contains("Continue (0, 0)", screen);
        Assert.Contains("TextCountdown (0, 0) \"10\"", screen);
        Assert.Contains("TextCost (0, 0) \"100枚\"", screen);
        Assert.Contains("TextCoinTotal (0, 0) \"150枚\"", screen);

        // The video adds 50 coins on screen and to the saved coins (150 + 50 = 200), then disables
        // its own button.
        screen = game.Run("send GameOver Continue.OnVideo", "frames 70", "show GameOver/Continue");
        Assert.Contains("TextCoin (0, 0) \"50枚\"", screen);
        Assert.Contains("TextCoinTotal (0, 0) \"200枚\"", screen);
        Assert.Contains("ButtonVideo (0, 0) disabled", screen);
        Assert.Equal(200, Play.SavedCoins);

        var player = Play.Get<Player>("Player");
        // Continuing spends 100 of the 200 coins, leaving 100. It also counts one continue, hides
        // both panels and restarts the stage music.
        Assert.Contains("Audio Bgm play Stage1(Clone)", game.Run("send GameOver Continue.OnContinue", "frames 1"));
        Assert.Equal(100, Singleton<GameManager>.Instance.CoinTotal);
        Assert.Equal(1, Singleton<GameManager>.Instance.ContinueNum);
        Assert.False(Play.Find("GameOver/Continue").activeSelf);
        Assert.False(Play.Find("GameOver/Result").activeSelf);
        Assert.Equal(Player.StateRun, player.state);
        // The run resumes behind the death point. The start marker sits 5.5 units before PosDead,
        // the camera follows the player, and the nearest stage segment begins at PosDead.
        Assert.Equal(player.PosDead - 5.5f, Play.Find("stage_start").transform.position.x, 3);
        Assert.Equal(player.transform.position.x, Camera.main.transform.position.x);
        Assert.True(player.transform.position.x < player.PosDead - 5f);
        Assert.Equal(player.PosDead, UnityHost.Roots.Where(r => r.name.StartsWith("Stage_")).Min(r => r.transform.position.x), 3);

        // The video bonus is taken once a play: the next continue screen keeps its button off.
        Play.Die(game);
        Assert.Contains("ButtonVideo (0, 0) disabled", game.Run("show GameOver/Continue"));
    }

    [Fact]
    public void TheCountdownLowersEveryTwoSecondsAndClosesAfterZero()
    {
        if (Fresh.Rerun(this)) return;
        var game = Play.Game(100);
        Play.Die(game);
        // At 60 frames a second, 121 frames is just past two seconds, so the count has dropped
        // from 10 to 9. After 1291 frames in all it reads 0 and the screen is still open; one more
        // second closes it and counts the play.
        Assert.Contains("\"9\"", game.Run("frames 121", "show GameOver/Continue/TextCountdown"));
        Assert.Contains("\"0\"", game.Run("frames 1170", "show GameOver/Continue/TextCountdown"));
        Assert.True(Play.Find("GameOver/Continue").activeSelf);
        game.Run("frames 60");
        Assert.False(Play.Find("GameOver/Continue").activeSelf);
        Assert.Equal(1, PlayerPrefsX.GetInt("PlayCount"));
    }

    [Fact]
    public void EverySeventhClosedContinueScreenShowsAnInterstitial()
    {
        if (Fresh.Rerun(this)) return;
        var game = Play.Game();
        // Starting the count at 5 means the first counted close gives 6 and shows no ad. The next
        // close reaches 7, shows the ad and resets the count to 0.
        PlayerPrefs.SetInt("AdInterstitialCount", 5);
        // Without coins the screen is not shown, and its close is not counted.
        Play.Die(game);
        Assert.Equal(5, PlayerPrefs.GetInt("AdInterstitialCount"));

        // Coins are saved before the retry so that the next death can afford a continue and opens
        // its screen.
        Play.SavedCoins = 500;
        game.Run("send GameOver Result.OnRetry", "frames 1");
        Play.Die(game);
        Assert.DoesNotContain("Interstitial ad shown", game.Run("send GameOver Continue.OnClose"));
        Assert.Equal(6, PlayerPrefs.GetInt("AdInterstitialCount"));

        game.Run("send GameOver Result.OnRetry", "frames 1");
        Play.Die(game);
        Assert.Contains("Interstitial ad shown", game.Run("send GameOver Continue.OnClose"));
        Assert.Equal(0, PlayerPrefs.GetInt("AdInterstitialCount"));
    }

    [Fact]
    public void TheResultSavesCoinsAndHighScoreCountsPlaysAndLeadsOn()
    {
        if (Fresh.Rerun(this)) return;
        var game = Play.Game(7);
        var stage = Play.Stage;
        // Starting with 7 coins and collecting one gives 8 saved coins, and the result shows the 1
        // coin from this run.
        game.Run("collide Player " + stage + "/Coin", "frames 120");
        Play.Die(game);
        var score = Singleton<GameManager>.Instance.Score;
        Assert.Equal(8, Play.SavedCoins);
        Assert.Equal(score, PlayerPrefsX.GetInt("HighScore"));
        Assert.Equal(1, PlayerPrefsX.GetInt("PlayCount"));
        var result = game.Run("show GameOver/Result");
        Assert.Contains(string.Format("TextScore (0, 0) \"{0}m\"", score), result);
        Assert.Contains("TextCoin (0, 50) \"1枚\"", result);
        Assert.Contains("TextCoinTotal (0, 50) \"8枚\"", result);

        // The result's video adds 50 coins (8 + 50 = 58) and disables its button.
        result = game.Run("send GameOver Result.OnVideo", "frames 70", "show GameOver/Result");
        Assert.Contains("TextCoinTotal (0, 50) \"58枚\"", result);
        Assert.Contains("ButtonVideo (0, 70) disabled", result);
        Assert.Equal(58, Play.SavedCoins);

        Assert.Contains("CRI SE_button play", game.Run("send GameOver Result.OnRetry", "frames 1"));
        Assert.Equal("Game", SceneManager.GetActiveScene().name);
        // Retrying keeps the 58 coins. The second run is shorter (30 + 60 frames against 120 +
        // 60), and the saved high score stays at the first run's score.
        Assert.Equal(58, Singleton<GameManager>.Instance.CoinTotal);
        game.Run("frames 30");
        Play.Die(game);
        Assert.Equal(score, PlayerPrefsX.GetInt("HighScore"));
        game.Run("send GameOver Result.OnTop", "frames 1");
        Assert.Equal("Title", SceneManager.GetActiveScene().name);
        // Top goes back to Title, where the store shows the same 58 coins.
        Assert.Contains("TextCoin (0, 0) \"58\"", game.Run("send Store StoreUI.Show", "show Store"));
    }

    [Fact]
    public void ResultContentShowsOnlyWhenEveryPopupIsClosed()
    {
        if (Fresh.Rerun(this)) return;
        var game = Play.Game();
        Play.Die(game);
        // On a first death the registration popup is open, so the result content stays hidden.
        var content = Play.Find("GameOver/Result/Content");
        Assert.True(Play.Find("GameOver/Registered").activeSelf);
        Assert.False(content.activeSelf);

        // Opening the ranking adds a second popup. Closing it leaves the registration open, and
        // only the next close shows the content and swaps the banner for the rectangle ad.
        game.Run("send GameOver Result.OnRanking", "send GameOver RankingUI.OnClose");
        Assert.False(content.activeSelf);
        var swap = game.Run("send GameOver RankingUI.OnClose");
        Assert.True(content.activeSelf);
        Assert.Contains("AdMob banner hidden\nAdMob rectangle shown", swap);

        // An extra close does not leave the stack below empty.
        game.Run("send GameOver RankingUI.OnClose", "send GameOver Result.OnRanking");
        Assert.False(content.activeSelf);
    }

    [Fact]
    public void TheReviewPromptOpensOnTheSixthResultOnly()
    {
        if (Fresh.Rerun(this)) return;
        var game = Play.Game();
        // There are seven deaths with a retry after each. Only the sixth result opens the review
        // prompt, and ReviewCount ends at 7, one per result.
        for (var result = 1; result <= 7; result++)
        {
            Play.Die(game);
            Assert.Equal(result == 6, Play.Find("GameOver/Review").activeSelf);
            if (result == 6)
            {
                Assert.True(Play.Find("GameOver/Review/Page1").activeSelf);
                game.Run("send GameOver Review.OnBtnToPage3");
                Assert.False(Play.Find("GameOver/Review/Page1").activeSelf);
                Assert.True(Play.Find("GameOver/Review/Page3").activeSelf);
                // Answer 0 sends its analytics event, the review button opens the store page for
                // the example's app id, and close hides the prompt.
                var answers = game.Run("send GameOver Review.OnSendAnalytics 0", "send GameOver Review.OnBtnToReview", "send GameOver Review.OnBtnClose");
                Assert.Contains("Analytics event: Review 面白かった", answers);
                Assert.Contains("Review page opened: YOUR_APP_STORE_ID", answers);
                Assert.False(Play.Find("GameOver/Review").activeSelf);
            }
            game.Run("send GameOver Result.OnRetry", "frames 1");
        }
        Assert.Equal(7, PlayerPrefs.GetInt("ReviewCount"));
    }
}
