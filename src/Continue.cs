/*
 * Runs the continue panel shown after a game over: Show fills in the coin counts and starts a
 * countdown, Update lowers it once every two seconds, and the panel closes itself when the count
 * runs out. Close, OnContinue and OnVideo are the three ways out of, or pauses of, that countdown,
 * and they share the _IsCountdown flag and the _UI active state. Close counts closes in
 * PlayerPrefs to space out interstitial ads, then shows the review prompt and confirms the score.
 * OnContinue instead spends coins, restarts the stage, resumes BGM and respawns the player and
 * camera, so it skips the ad counter and the score confirmation.
 */
using UnityEngine;
using UnityEngine.UI;

public class Continue : MonoBehaviour
{
	/// <summary>
	/// The countdown shows 10 down to 0, each for OneCountSec, and closes when it would reach -1,
	/// so it lasts 11 × 2 = 22 seconds.
	/// </summary>
	private const int CountdownMax = 10;

	private const float OneCountSec = 2.0f;

	/// <summary>
	/// Close adds one to the count saved under AdKey, and on the seventh close it forces an
	/// interstitial and resets the count to 0.
	/// </summary>
	private const int IntervalAd = 7;

	private const string AdKey = "AdInterstitialCount";

	private GameObject _UI;

	private Text _TextCountdown;

	private Text _TextCost;

	private Text _TextCoin;

	private Text _TextCoinTotal;

	private int _CountdownNum = 0;

	private float _Timer = 0.0f;

	private bool _IsCountdown = false;

	private AdstirButton _Video;

	private Button _BtnVideo;

	private Animator _AnimVideo;

	private void Awake()
	{
		this._UI = this.transform.Find("Continue").gameObject;
		this._TextCountdown = this._UI.transform.Find("TextCountdown").GetComponent<Text>();
		this._TextCost = this._UI.transform.Find("TextCost").GetComponent<Text>();
		this._TextCoin = this._UI.transform.Find("TextCoin").GetComponent<Text>();
		this._TextCoinTotal = this._UI.transform.Find("TextCoinTotal").GetComponent<Text>();
		this._BtnVideo = this._UI.transform.Find("ButtonVideo").GetComponent<Button>();
		this._AnimVideo = this._BtnVideo.GetComponent<Animator>();
		// _Video stays null when no object has the tag, so Show and Update test for null before
		// asking whether the ad has loaded.
		this._Video = GameObject.FindWithTag("Doga") != null ? GameObject.FindWithTag("Doga").GetComponent<AdstirButton>() : null;
	}

	//初回Updateの直前に実行
	private void Start()
	{
		if (!Utility.IsIphone4())
		{
			float baseOffset = Utility.GetDensity()* 250;//この数値は3DS LLの場合
			// The offset is scaled by the ratio of the base height to the real screen height. For
			// example, with density 2, a base height of 1136 and a screen of 2272, the offset is
			// 500 × 0.5 = 250.
			float offset = Utility.BaseScreenHeight / Screen.height * baseOffset;

			RectTransform variableRect = _UI.transform.Find("Variable").GetComponent <RectTransform>();
			Vector2 pos = variableRect.anchoredPosition;
			pos.y = offset;
			variableRect.anchoredPosition = pos;
		}

	}

	private void Update()
	{
		if (this._IsCountdown)
		{
			// The clamp keeps the timer from going negative on a long frame. Time.deltaTime is
			// scaled, which is why Show sets timeScale to 1.
			this._Timer = Mathf.Max(this._Timer - Time.deltaTime, 0.0f);
			if (this._Timer <= 0.0f)
			{
				// When the count falls below 0, Close ends the countdown. Otherwise the label is
				// redrawn and a new two-second count begins.
				this._CountdownNum--;
				this._Timer = OneCountSec;
				if (this._CountdownNum < 0)
				{
					this.Close();
				}
				else
				{
					this.SetText();
				}
			}
			// If the video finishes loading partway through the countdown, the button is enabled
			// here. This check only ever turns the button on.
			if (!this._BtnVideo.interactable && !Singleton<GameManager>.Instance.IsCoinBonus && null != this._Video && this._Video.Isloaded())
			{
				this._BtnVideo.interactable = true;
				this._AnimVideo.enabled = true;
			}
		}
	}

	private void SetText() {
		this._TextCountdown.text = string.Format("{0}", this._CountdownNum);
	}

	public void Show()
	{
		Time.timeScale = 1.0f;

		// When a continue isn't allowed, Close runs with the panel still hidden, so the ad counter
		// and the popup pop are skipped. The review prompt and score confirmation still run.
		if (Singleton<GameManager>.Instance.CanContinue)
		{
			this._IsCountdown = true;
			this._UI.SetActive(true);
			this._Timer = OneCountSec;
			this._CountdownNum = CountdownMax;
			this.SetText();
			this._TextCost.text = string.Format("{0}枚", Singleton<GameManager>.Instance.ContinuePoint);
			this._TextCoin.text = string.Format("{0}枚", Singleton<GameManager>.Instance.Coin);
			this._TextCoinTotal.text = string.Format("{0}枚", Singleton<GameManager>.Instance.CoinTotal);

			// The button works only with a loaded ad and no bonus taken, and its animation follows that state.
			this._BtnVideo.interactable = !Singleton<GameManager>.Instance.IsCoinBonus && null != this._Video && this._Video.Isloaded();
			this._AnimVideo.enabled = this._BtnVideo.interactable;

			// This push is matched by the PopPopup call in OnContinue or in Close.
			GetComponent<Result>().PushPopup();
			// The banner is swapped for the rectangle ad while the panel is open, and OnContinue
			// swaps them back.
			AdManager.AdMobShow(false);
			AdManager.AdMobRectShow(true);
		}
		else
		{
			this.Close();
		}
	}

	public void OnContinue()
	{
		Singleton<GameManager>.Instance.CalcContinueCoin();
		this._UI.SetActive(false);

        GetComponent<Result>().PopPopup();
        GetComponent<Result>().Hide();
		// Clearing the flag stops Update from calling Close later, after the game has resumed.
		this._IsCountdown = false;

		//ゲームオーバーになったステージからやり直し
		Singleton<StageManager>.Instance.Continue();
		
		//BGM再開
		var criManager = GameObject.FindWithTag("CriManager");
		// BGM resumes only if a tagged CriManager with its component exists. Otherwise that step
		// is skipped.
		if (criManager != null)
		{
			var criManagerComponent = criManager.GetComponent<CriManager>();
			if (criManagerComponent != null)
			{
				criManagerComponent.Continue();
			}
		}
		
		//プレイヤー初期化
		GameObject.FindWithTag("Player").GetComponent<Player>().Respawn();
		// The camera is respawned together with the player so that it follows the new position.
		Camera.main.GetComponent<AutoTrace>().Respawn();
		//広告再開
		AdManager.AdMobShow(true);
		AdManager.AdMobRectShow(false);
	}

	public void OnClose()
	{
		this.Close();
	}

	private void Close()
	{
		// This guard means a second Close neither pops the popup again nor counts toward the
		// interstitial twice.
		if (this._UI.activeSelf)
		{
            GetComponent<Result>().PopPopup();
			this._UI.SetActive(false);

			// For example, a saved 6 becomes 7, which reaches IntervalAd, so the ad is shown and 0
			// is saved.
			int count = PlayerPrefs.GetInt(AdKey, 0) + 1;
			if (count >= IntervalAd)
			{
				count = 0;
				AdInterstitial.ShowForce();
			}
			PlayerPrefs.SetInt(AdKey, count);
		}
		this._IsCountdown = false;

		GetComponent<Review>().Show();
        GetComponent<Result>().ConfirmedScore();
	}

	public void OnVideo()
	{
		// The countdown stays paused while the video plays. The reward callback restarts it with
		// whatever timer value was left.
		this._IsCountdown = false;
		this._Video.Show(() =>
		{
			// 動画広告を見た合図の処理
			this._IsCountdown = true;
			this._BtnVideo.interactable = false;
			this._AnimVideo.enabled = false;

			// The old totals are read before CalcVideoCoin so that the tweens can animate from the
			// old values to the new ones.
			int coin = Singleton<GameManager>.Instance.Coin;
			int coinTotal = Singleton<GameManager>.Instance.CoinTotal;

			Singleton<GameManager>.Instance.CalcVideoCoin();

			// iTween calls UpdateCoin by name with the value between from and to, starting after
			// 0.5 s and running for 0.5 s.
			iTween.ValueTo(this.gameObject, iTween.Hash(
				"from", coin,
				"to", Singleton<GameManager>.Instance.Coin,
				"time", 0.5f,
				"onUpdate", "UpdateCoin",
				"delay", 0.5f));
			iTween.ValueTo(this.gameObject, iTween.Hash(
				"from", coinTotal,
				"to", Singleton<GameManager>.Instance.CoinTotal,
				"time", 0.5f,
				"onUpdate", "UpdateCoinTotal",
				"delay", 0.5f));
		});
	}

	private void UpdateCoin(int coin)
	{
		this._TextCoin.text = string.Format("{0}枚", coin);
	}

	private void UpdateCoinTotal(int coin)
	{
		this._TextCoinTotal.text = string.Format("{0}枚", coin);
	}
}
