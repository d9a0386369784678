using NCMB;
using UnityEngine;
using Xunit;

public class TitleTests
{
    [Fact]
    public void TitleStartFetchesRankingShowsInterstitialFromSecondVisitAndPlaysBgm()
    {
        if (Fresh.Rerun(this)) return;
        var ranker = new NCMBObject("Ranking");
        ranker["Score"] = 300;
        ranker["Name"] = "Ann";
        ranker["Invalid"] = false;
        ranker.SaveAsync();
        var game = new Session();

        var first = game.Run("load Title");
        Assert.Contains("CRI BGM_title play (volume 0.5)", first);
        Assert.DoesNotContain("Interstitial ad shown", first);
        Assert.Contains("Interstitial ad shown", game.Run("load Title"));

        var list = game.Run("send Canvas RankingUI.Show", "frames 1", "show Canvas/Ranking/Scroll View/Viewport/Content");
        Assert.Contains("TextName (0, 0) \"Ann\"", list);
        Assert.Contains("TextScore (0, 0) \"300m\"", list);
    }
}
