/*
 * Shows a rating prompt only on the sixth call to Show, counting calls in PlayerPrefs. Awake finds
 * a child named Review and its Page1 to Page3 children, and SetPage switches which page is
 * visible. The button handlers move between pages, open the store review page or a web form, or
 * close the prompt. Show and Hide call PushPopup and PopPopup on the Result component of the same
 * object, so each prompt that opens must also be closed.
 */
using UnityEngine;

public class Review : MonoBehaviour
{
    // 『アカウントレビュー』件数のキー値
    private const string Key = "ReviewCount";

    // レビュー表示を行う件数
    private const int ReviewCount = 6;

    private GameObject _UI = null;

    private GameObject[] _Page = new GameObject[3];


    private const string IOS_Review_Message = "アンケートにご協力ありがとうございます。引き続きアプリをお楽しみください。";



    void Awake()
    {
        // The object needs a child named Review with children Page1, Page2 and Page3; if one is
        // missing, the .gameObject access throws.
        this._UI = this.transform.Find("Review").gameObject;

        for (int i = 0; i < this._Page.Length; i++)
        {
            this._Page[i] = this._UI.transform.Find(string.Format("Page{0}", i + 1)).gameObject;
        }
    }

    // Use this for initialization
    void Start()
    {
    }

    public void Show()
    {
        int count = 0;

        if (PlayerPrefs.HasKey(Key))
        {
            count = PlayerPrefs.GetInt(Key);
        }

        // 表示回数を加算しておく
        count = Mathf.Min(count + 1, ReviewCount + 1);

        // The stored count stops at seven. For example, a stored 5 becomes 6 and opens the prompt;
        // the next call stores 7, and every later call stores 7 again, so the prompt opens once.
        PlayerPrefs.SetInt(Key, count);

        if (count == ReviewCount)
        {
            this._UI.SetActive(true);
            this.SetPage(0);

            AdManager.AdMobShow(true);
            AdManager.AdMobRectShow(false);

            // Hide calls PopPopup on the same component to match this push.
            this.GetComponent<Result>().PushPopup();
        }
    }

    public void Hide()
    {
        this._UI.SetActive(false);

        this.GetComponent<Result>().PopPopup();
    }

    private void SetPage(int page)
    {
        foreach (GameObject obj in this._Page)
        {
            obj.SetActive(false);
        }
        // All pages are hidden first so that only one is active; page must be 0, 1 or 2.
        this._Page[page].SetActive(true);
    }

    public void OnBtnToPage2()
    {
        this.SetPage(1);
    }

    public void OnBtnToPage3()
    {
        this.SetPage(2);
    }

    public void OnBtnToReview()
    {
        Plugins.ShowReviewPage("YOUR_APP_STORE_ID");
    }

    public void OnBtnToForm()
    {
        Application.OpenURL("https://forms.example/review");
    }

    public void OnBtnClose()
    {
        this.Hide();
    }

    public void OnSendAnalytics(int index)
    {
        string target = string.Empty;

        switch (index)
        {
            case 0:
                target = "面白かった";
                break;

            case 1:
                target = "まぁまぁ";
                break;

            case 2:
                target = "つまらない";
                break;
        }

        // An index other than 0 to 2 leaves target empty, and the event is still sent.
        Utility.AnalyticsEvent("Review", target);
    }
}
