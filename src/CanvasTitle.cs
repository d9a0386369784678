/*
 * Sets up the title screen. It starts a top-ranking fetch and keeps a first-launch flag in
 * PlayerPrefs, which is used to show a forced interstitial on every start except the first. It
 * also flags the how-to-play screen for display, reports the scene to analytics and provides
 * button handlers that open store pages.
 */
using UnityEngine;
using UnityEngine.UI;

public class CanvasTitle : MonoBehaviour
{
    int debug = 9;
    Ranking _Ranking = new Ranking();
    public bool nendVisited = false;
    public Ranking Ranking { get { return _Ranking; } }

    void Start()
    {
        _Ranking.FetchTopRanker();

        // On the first run the key is absent and 0 comes back; storing 1 sends every later Start
        // to the else branch.
        if (PlayerPrefs.GetInt("nendVisited", 0) == 0)
        {
            nendVisited = false;
            PlayerPrefs.SetInt("nendVisited", 1);
        }
        else
        {
            nendVisited = true;
        }
        if (nendVisited)
            AdInterstitial.ShowForce();
        HowToPlay.IsReqShow = true;
        Utility.AnalyticsScene("Title");
    }

    /// <summary>
    /// 小さいザコリンク
    /// </summary>
    public void JumpZako1()
    {
        Application.OpenURL("https://play.google.com/store/apps/details?id=jp.app.zako");
    }

    /// <summary>
    /// 大きいザコリンク
    /// </summary>
    public void JumpZako2()
    {
        Application.OpenURL("https://play.google.com/store/apps/details?id=jp.app.sasuzako");
    }

    /// <summary>
    /// ザコムリ
    /// </summary>
    public void JumpZakoMuri()
    {
        Application.OpenURL("https://play.google.com/store/apps/details?id=jp.app.zakomuri");
    }

    /// <summary>
    /// ザコイチ
    /// </summary>
    public void JumpZako3()
    {
        Application.OpenURL("https://play.google.com/store/apps/details?id=jp.app.zako3");
    }
}
