/// <summary>
/// SDKの定義
/// </summary>
public class DefineSdk
{
    /// <summary>
    /// レビュー促進ボタンAppleId
    /// </summary>
    public const string AppleId = "YOUR_APPLE_ID";

    /// <summary>
    /// Google form
    /// </summary>
    public const string GoogleFormUrl = "https://goo.gl/forms/K2PY7D2JRhlgYMC03";

    /// <summary>
    /// バンドルId
    /// </summary>
    public const string BundleId = "com.app.johnlenochallenge";

    /// <summary>
    /// Oizako otoshigami url1
    /// </summary>
    public const string UrlOizako1 = "https://play.google.com/store/apps/details?id=jp.app.zako";

    /// <summary>
    /// Oizako otoshigami url2
    /// </summary>
    public const string UrlOizako2 = "https://play.google.com/store/apps/details?id=jp.app.sasuzako";

    /// <summary>
    /// Oizako muri dash url
    /// </summary>
    public const string UrlOizakoMuri = "https://play.google.com/store/apps/details?id=jp.app.zakomuri";

    /// <summary>
    /// oizako3 otoshigami url
    /// </summary>
    
    public const string UrlOizako3 = "https://play.google.com/store/apps/details?id=jp.app.zako3";

    /// <summary>
    /// パーティトラック&orange
    /// </summary>
    public const int PartyTrackId = 0;
    /// <summary>
    /// These are const, so callers compile the value in. Changing one needs a rebuild of every
    /// assembly that reads it.
    /// </summary>
    public const string PartyTrackKey = "YOUR_PARTYTRACK_KEY";

    /// <summary>
    /// 動画広告スポット
    /// </summary>
    public const string AdstirId = "YOUR_ADSTIR_MEDIA_ID";
    public const int AdstirSpot = 1;

    /// <summary>
    /// AdMobバイナリ
    /// </summary>
    public const string AdmobBanner = "YOUR_ADMOB_BANNER_UNIT_ID";
    /// <summary>
    /// Banner, rectangle, popup and interstitial each have their own AdMob unit id. Continue swaps
    /// between the banner and the rectangle.
    /// </summary>
    public const string AdmobRectangle = "YOUR_ADMOB_RECTANGLE_UNIT_ID";
    public const string AdmobPopup = "YOUR_ADMOB_POPUP_UNIT_ID";
    public const string AdmobInterstitial = "YOUR_ADMOB_INTERSTITIAL_UNIT_ID";


    /// <summary>
    /// Adg id
    /// </summary>
    public const string AdgRect = "YOUR_ADG_RECT_ID";
    public const string AdgRectFooter = "YOUR_ADG_RECT_FOOTER_ID";

    /// <summary>
    /// LiveOps Key
    /// </summary>
    public const string LiveOpsPopKey = "one";
}
