using System.Collections.Generic;
using NCMB;
using UnityEngine;
using Xunit;

public class RankingTests
{
    /// <summary>
    /// Takes all rows of a class from FindAsync's callback. found holds those rows only if the
    /// callback has run before the return; otherwise it stays an empty list.
    /// </summary>
    private static List<NCMBObject> Server(string className)
    {
        var found = new List<NCMBObject>();
        new NCMBQuery<NCMBObject>(className).FindAsync((list, e) => found = list);
        return found;
    }

    [Fact]
    public void AResultInTheRankingIsRegisteredWithANameAndListed()
    {
        if (Fresh.Rerun(this)) return;
        // With 300 and 10 on the server, the run's score lands between them, in second place.
        Play.Ranker("Ann", 300);
        Play.Ranker("Cy", 10);
        var game = Play.Game();
        Play.Die(game);
        // The score stops where the player died: the result, the row sent, the list and the share text agree.
        var score = Play.Get<UnityEngine.UI.Text>("GameOver/Result/Content/TextScore").text;
        var registered = game.Run("show GameOver/Registered");
        Assert.Contains("TextRank (0, 0) \"2位\"", registered);
        Assert.Contains("TextScore (0, 0) \"" + score + "\"", registered);
        Assert.Contains("ButtonSend (0, 0) disabled", registered);
        // A name enables the send button, and an empty edit disables it again.
        Assert.Contains("ButtonSend (0, 0) enabled", game.Run("send GameOver RankingRegistered.OnEndEditRegistered Bob", "show GameOver/Registered/ButtonSend"));
        Assert.Contains("ButtonSend (0, 0) disabled", game.Run("send GameOver RankingRegistered.OnEndEditRegistered", "show GameOver/Registered/ButtonSend"));

        // A send that fails without a network leaves the panel open to send again.
        game.Run("send GameOver RankingRegistered.OnEndEditRegistered Bob", "network off", "send GameOver RankingRegistered.OnSend", "network on");
        Assert.True(Play.Find("GameOver/Registered").activeSelf);
        Assert.Contains("ButtonSend (0, 0) enabled", game.Run("show GameOver/Registered/ButtonSend"));
        // The second send succeeds, closes the panel and lists Bob second with the same score
        // text.
        var list = game.Run("send GameOver RankingRegistered.OnSend", "frames 1", "show GameOver/Ranking");
        Assert.False(Play.Find("GameOver/Registered").activeSelf);
        Assert.Contains("TextRank (0, 0) \"2\"\n          TextName (0, 0) \"Bob\"\n          TextScore (0, 0) \"" + score + "\"", list);
        var saved = Server("Ranking").Find(o => (string)o["Name"] == "Bob");
        // The server keeps the score as a number, so "m" is appended to compare it with the shown
        // text.
        Assert.Equal(score, saved["Score"] + "m");
        Assert.Contains("Tweet: " + score + "突破やな", game.Run("send GameOver Share.OnShare"));
        // The saved row's object id becomes both its UserId field and the UserId kept on the
        // device.
        Assert.Equal(saved.ObjectId, saved["UserId"]);
        Assert.Equal(saved.ObjectId, PlayerPrefs.GetString("UserId"));
    }

    [Fact]
    public void ARankIsTheFirstPlaceWithALowerScore()
    {
        if (Fresh.Rerun(this)) return;
        var ranking = new Ranking();
        ranking.FetchTopRanker();
        ranking.FetchMyRank(10, () => { });
        // With no rows fetched, any score ranks first.
        Assert.Equal(1, ranking.Rank);

        foreach (var score in new[] { 300, 200, 100 }) Play.Ranker("R" + score, score);
        ranking.FetchTopRanker();
        // Against 300, 200 and 100, a score of 301 ranks first, 250 second, 200 third (a tie goes
        // below the equal score) and 50 fourth.
        foreach (var (score, rank) in new[] { (301, 1), (250, 2), (200, 3), (50, 4) })
        {
            ranking.FetchMyRank(score, () => { });
            Assert.Equal(rank, ranking.Rank);
        }
    }

    [Fact]
    public void OnlyTheTop200AreKeptAndOffered()
    {
        if (Fresh.Rerun(this)) return;
        // 199 rows at 1000 plus one at 5 fill 200 places. The player's score ranks 200th, ahead of
        // the 5. After sending, the list keeps 200 rows with Bob last, so the 5 is dropped.
        for (var i = 0; i < 199; i++) Play.Ranker("R" + i, 1000);
        Play.Ranker("Low", 5);
        var game = Play.Game();
        Play.Die(game);
        Assert.Contains("\"200位\"", game.Run("show GameOver/Registered/TextRank"));
        game.Run("send GameOver RankingRegistered.OnEndEditRegistered Bob", "send GameOver RankingRegistered.OnSend");
        var list = Singleton<GameManager>.Instance.Ranking.RankingList;
        Assert.Equal(200, list.Count);
        Assert.Equal("Bob", list[199].Name);

        game.Run("send GameOver Result.OnRetry", "frames 1");
        Play.Die(game);
        // Now all 200 kept rows beat the new score, so it ranks 201st and the registration panel
        // does not open.
        Assert.Equal(201, Singleton<GameManager>.Instance.Ranking.Rank);
        Assert.False(Play.Find("GameOver/Registered").activeSelf);
    }

    [Fact]
    public void PlaysAreSentAtOnceTheFirstTimeThenFiveAtATime()
    {
        if (Fresh.Rerun(this)) return;
        var game = Play.Title();
        game.Run("send Canvas RankingUI.Show", "frames 1");
        Assert.Contains("TextFixedPlayerNum (0, 0) \"0人が挑戦中!\"", game.Run("show Canvas/Ranking/PlayerNum"));
        // The expected width is 7 × 20 + 50 = 190, and the label shown has seven characters.
        Assert.Equal(7 * 20f + 50f, ((RectTransform)Play.Find("Canvas/Ranking/PlayerNum").transform).sizeDelta.x);

        game.Run("load Game");
        // The first play is sent at once. Plays 2 to 5 leave the server at 1, and the sixth sends
        // the total of 6. A new Ranking reports every play either way, and the unsent counter is 0
        // after the last send.
        foreach (var (play, sent) in new[] { (1, 1), (2, 1), (5, 1), (6, 6) })
        {
            while (PlayerPrefsX.GetInt("PlayCount") < play)
            {
                Play.Die(game);
                game.Run("send GameOver Result.OnRetry", "frames 1");
            }
            Assert.Equal(sent, Server("PlayCount")[0]["Count"]);
            Assert.Equal(play, new Ranking().PlayerNum);
        }
        Assert.Equal(0, PlayerPrefs.GetInt("IntervalCommunicationPlayNum"));
    }

    [Fact]
    public void AScoreFlaggedOnTheServerKeepsLaterScoresOnTheDevice()
    {
        if (Fresh.Rerun(this)) return;
        var game = Play.Game();
        Play.Die(game);
        game.Run("send GameOver RankingRegistered.OnEndEditRegistered Bob", "send GameOver RankingRegistered.OnSend");
        var saved = Server("Ranking")[0];
        // Flagging the stored row Invalid is what the title's later fetch turns into IsHack.
        saved["Invalid"] = true;
        saved.SaveAsync();

        // The title fetches the ranking again once ten minutes have passed.
        game.Run("load Title", "frames 36000", "load Title");
        Assert.True(PlayerPrefsX.GetBool("IsHack"));
        game.Run("load Game");
        Play.Die(game);
        game.Run("send GameOver RankingRegistered.OnEndEditRegistered Bob", "send GameOver RankingRegistered.OnSend");
        // With IsHack set, the send leaves the server with its one row, and the local list holds a
        // single Bob entry.
        Assert.Single(Server("Ranking"));
        Assert.Equal("Bob", Assert.Single(Singleton<GameManager>.Instance.Ranking.RankingList).Name);
    }
}
