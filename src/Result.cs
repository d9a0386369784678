/*
 * Drives the result screen. Awake caches its child UI and Start shifts the layout per device.
 * ConfirmedScore settles coins, counts the play, asks Ranking for a rank and player count, and
 * fills the texts. Popups opened on top go through PushPopup and PopPopup, which keep a depth
 * count so the content and ads switch only on the first push and the last pop. Update and OnVideo
 * manage the reward video button, which stays off once the coin bonus is taken.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class Result : MonoBehaviour {
	private class OffsetData {
		public string Name{ get; set; }
		public string NameChange{ get; set; }
		public float OffsetY{ get; set; }
	}


	/// <summary>
	/// Start skips entries whose OffsetY is 0 and adds the others' OffsetY to the named element's y
	/// when Utility.IsIphone5 is true.
	/// </summary>
	private readonly OffsetData[] OffsetIphone5 = new OffsetData[] {
		new OffsetData{Name = "ImageText", NameChange = "ImageTextS",},
		new OffsetData{Name = "TextHighScore", OffsetY = 50},
		new OffsetData{Name = "TextCoinTotal", OffsetY = 50},
		new OffsetData{Name = "TextCoin", OffsetY = 50},
		new OffsetData{Name = "ButtonVideo", OffsetY = 70},
		new OffsetData{Name = "ButtonStore", OffsetY = 75},
		new OffsetData{Name = "TextHeadingHighScore", OffsetY = 50},
		new OffsetData{Name = "TextHeadingCoinTotal", OffsetY = 50},
		new OffsetData{Name = "TextHeadingCoin", OffsetY = 50},
	};

	GameObject _UI;
	GameObject _Content;

	Text _TextScore;
	Text _TextCoin;
	Text _TextCoinTotal;
	Text _TextHighScore;

	Button _BtnVideo;
	Animator _AnimVideo;
	AdstirButton _Video;

	/// <summary>
	/// Number of popups open over the content; 0 means the content itself is showing.
	/// </summary>
	int _StackPopup;

	// Use this for initialization
	void Awake () {
		_UI = transform.Find("Result").gameObject;
		_Content = _UI.transform.Find("Content").gameObject;

		_TextScore = _Content.transform.Find("TextScore").GetComponent<Text>();
		_TextCoin = _Content.transform.Find("TextCoin").GetComponent<Text>();
		_TextCoinTotal = _Content.transform.Find("TextCoinTotal").GetComponent<Text>();
		_TextHighScore = _Content.transform.Find("TextHighScore").GetComponent<Text>();

		_BtnVideo = _Content.transform.Find("ButtonVideo").GetComponent<Button>();
		_AnimVideo = _BtnVideo.GetComponent<Animator>();
		_Video = GameObject.FindWithTag("Doga")?.GetComponent<AdstirButton>();
	}

	// Use this for initialization
	void Start () {
		if (!Utility.IsIphone4()) {
			// When Screen.height equals Utility.BaseScreenHeight the offset is just density × 250;
			// a taller screen gives a smaller offset.
			var baseOffset = Utility.GetDensity() * 250;
			var offset = Utility.BaseScreenHeight / Screen.height * baseOffset;
			var variableRect = _Content.transform.Find("Variable").GetComponent<RectTransform>();
			var pos = variableRect.anchoredPosition;
			pos.y = offset;
			variableRect.anchoredPosition = pos;
		}
		if (Utility.IsIphone5 ()) {
			foreach (var data in OffsetIphone5) {
				if (data.OffsetY != 0) {
					var rectTransform = _Content.transform.Find (data.Name).GetComponent<RectTransform> ();
					var pos = rectTransform.anchoredPosition;
					pos.y += data.OffsetY;
					rectTransform.anchoredPosition = pos;
				}
			}
		}
	}
	// Update is called once per frame
	void Update () {
		//ボタン消えてたら、出現させる.
		if (!_BtnVideo.interactable && !Singleton<GameManager>.Instance.IsCoinBonus) {
			if (_Video != null && _Video.Isloaded ()) {
				_BtnVideo.interactable = true;
				_AnimVideo.enabled = true;
			}
		}
	}
	public void Show() {
		_UI.SetActive(true);
		_Content.SetActive(true);

		AdManager.AdMobShow(false);
		AdManager.AdMobRectShow(true);

	}

	public void Hide() {
		_UI.SetActive(false);
		_StackPopup = 0;
	}

	public void OnTop() {
		SceneManager.LoadScene ("Title");
	}

	public void OnRanking() {
		GetComponent<RankingUI>().Show();
	}

	public void OnRetry() {
		var criManager = GameObject.FindWithTag("CriManager");
		if (criManager != null)	{
			var cri = criManager.GetComponent<CriManager>();
			if (cri != null) { cri.playSEbutton(); }
		}
		SceneManager.LoadScene (SceneManager.GetActiveScene().name);

		AdManager.AdMobRectShow(false);
	}

	public void OnShare()
	{
		var criManager = GameObject.FindWithTag("CriManager");
		if (criManager == null)	{ return; }
		var cri = criManager.GetComponent<CriManager>();
		if (cri == null) { return; }
		cri.SceneMove("shareGameOver");
	}
	public void OnVideo() {
		_Video.Show(() => {
			_BtnVideo.interactable = false;
			_AnimVideo.enabled = false;
			var coin = Singleton<GameManager>.Instance.Coin;
			var coinTotal = Singleton<GameManager>.Instance.CoinTotal;
			Singleton<GameManager>.Instance.CalcVideoCoin();
			// The old values are read before CalcVideoCoin so the texts count up from them to the
			// new totals over 0.5 s after a 0.5 s delay, through UpdateCoin and UpdateCoinTotal
			// called by name.
			iTween.ValueTo(this.gameObject, iTween.Hash("from", coin, "to", Singleton<GameManager>.Instance.Coin, "time", 0.5f, "onUpdate", "UpdateCoin", "delay", 0.5f));
			iTween.ValueTo(this.gameObject, iTween.Hash("from", coinTotal, "to", Singleton<GameManager>.Instance.CoinTotal, "time", 0.5f, "onUpdate", "UpdateCoinTotal", "delay", 0.5f));
		});
	}
	public void ConfirmedScore() {

		Singleton<GameManager>.Instance.CalcResultCoin();

		//プレー回数加算
		PlayerPrefsX.SetInt("PlayCount", PlayerPrefsX.GetInt("PlayCount") + 1);

		//順位取得
		var ranking = Singleton<GameManager>.Instance.Ranking;
		// FetchMyRank calls back at once, so the registration popup may be pushed before the
		// _StackPopup check below, which then keeps the content hidden behind it. Rank 0 means no
		// rank could be computed.
		ranking.FetchMyRank(Singleton<GameManager>.Instance.Score, () => {
			if (ranking.Rank > 0 && ranking.Rank <= Ranking.MaxRanking) {
				//ランキング登録表示
				GetComponent<RankingRegistered>().Show();
			}
		});
		ranking.FetchPlayerNum(true);

		_TextScore.text = string.Format("{0}m", Singleton<GameManager>.Instance.Score);
		_TextCoin.text = string.Format("{0}枚", Singleton<GameManager>.Instance.Coin);
		_TextCoinTotal.text = string.Format("{0}枚", Singleton<GameManager>.Instance.CoinTotal);
		_TextHighScore.text = string.Format("{0}m", Singleton<GameManager>.Instance.HighScore);

		_BtnVideo.interactable =
			!Singleton<GameManager>.Instance.IsCoinBonus &&
			_Video != null && _Video.Isloaded();
		_AnimVideo.enabled = _BtnVideo.interactable;

		if (_StackPopup == 0) {
			AdManager.AdMobShow(false);
			AdManager.AdMobRectShow(true);
			_Content.SetActive(true);
		}

	}

	public void PushPopup() {
		_StackPopup++;
		// Only the first push swaps the ads and hides the content; nested popups just deepen the
		// count.
		if (_StackPopup == 1) {
			AdManager.AdMobShow(true);
			AdManager.AdMobRectShow(false);
			_Content.SetActive(false);
		}
	}

	public void PopPopup() {
		// Clamped at 0 so an extra pop cannot drive the count negative and stop the next push from
		// hiding the content.
		_StackPopup = Mathf.Max(_StackPopup - 1, 0);
		if (_StackPopup == 0) {
			AdManager.AdMobShow(false);
			AdManager.AdMobRectShow(true);
			_Content.SetActive(true);
		}
	}

    private void UpdateCoin(int coin)
    {
        _TextCoin.text = string.Format("{0}枚", coin);
    }
    private void UpdateCoinTotal(int coin)
    {
        _TextCoinTotal.text = string.Format("{0}枚", coin);
    }


}
