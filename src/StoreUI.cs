/*
 * Runs a character store screen that lists every store asset entry, shows the player's coin
 * balance and sells characters through a confirm popup. Purchase flags and the coin count are read
 * from and written back to PlayerPrefsX, so they persist. Start must run before the purchase
 * methods, because it loads and pads StoreInfo. Show fills in Selected and Coin and builds the
 * list once. OpenPopup records the item that OnDecidePopup later charges for and marks as bought.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.Collections.Generic;
using System.Linq;


public class StoreUI : MonoBehaviour {
	//////////////////////
	// Constant Value 
	private const float PaddingCoin = 60f; // UIの差分座標（余白分）[px]
	/// <summary>
	/// Horizontal shift per extra digit for the popup coin icon, half the main screen's shift.
	/// </summary>
	private const float PaddingCoinPopup = 30f; // UIの差分座標（余白分）[px]
	private const int MaxCoin = 999999; // コイン最大数

	//////////////////////
	// SerializeField
	[SerializeField]
	private StoreAsset _Asset; // アセット

	[SerializeField]
	private GameObject _PrefabElement; // ストアリスト要素のプレハブ

	//////////////////////
	// Property
	public List<bool> StoreInfo { get; private set; } // 購入情報 [true : 購入済 & false : 未購入]
	public int Selected { get; set; } // 選択している要素
	public int Coin { get; set; } // コイン

	/////////////////////////////
	// Member Value
	private GameObject _Popup; // ポップアップ
	/// <summary>
	/// Icon positions captured in Awake, so every realignment starts from the layout's original
	/// spot rather than a previously shifted one.
	/// </summary>
	private Vector2 _DefaultCoinPos; // コインの初期座標
	private Vector2 _DefaultPopupCoinPos; // ポップアップコインの初期座標
	private bool _IsCreateList; // リスト生成済みフラグ
	private int _IndexPopup; // ポップアップ表示するアイテムのインデックス
	/// <summary>
	/// True only when the active scene is named "Game"; it gates the ad toggling in Show and
	/// OnClose.
	/// </summary>
	private bool _IsResult;

	//////////////////////////////////////
	// Functions
	/// <summary>
	/// アセット取得
	/// </summary>
	/// <returns>アセット</returns>
	public List<StoreAsset.StoreData> Asset {
		get {
			return _Asset.Store;
		}
	}

	void Awake() {
		// 座標保存
		_DefaultCoinPos = transform.Find("ImageCoin").GetComponent<RectTransform>().anchoredPosition;

		// ポップアップ取得
		_Popup = transform.Find("Popup").gameObject;
		_DefaultPopupCoinPos = _Popup.transform.Find("Bg/ImageCoin").GetComponent<RectTransform>().anchoredPosition;

		// ゲーム画面かチェック
		_IsResult = SceneManager.GetActiveScene().name.Equals("Game");
	}

	void Start() {
		// ストア情報を取得
		StoreInfo = PlayerPrefsX.GetBoolArray("StoreInfo").ToList<bool>();

		// Pads the saved flags up to the asset count, with only index 0 starting as bought. For
		// example, 2 saved flags and 5 items add indexes 2, 3 and 4 as false.
		if (StoreInfo == null || StoreInfo.Count < _Asset.Store.Count) {
			// 購入情報が無い || 保存数がアイテム数より下回っていれば初期化
			for (int i = StoreInfo.Count; i < _Asset.Store.Count; i++) {
				// 最初の1つは購入済みに
				StoreInfo.Add(i == 0 ? true : false);
				Debug.Log("StoreInfo:" + StoreInfo);
			}

			// 保存する
			PlayerPrefsX.SetBoolArray("StoreInfo", StoreInfo.ToArray());
		}

		// 2〜4番目のキャラを購入済みにする
		for (int i = 1; i <= 3; ++i) {
			// Indexes 1 to 3 are always forced to bought, so the asset needs at least four items
			// here; the list is saved only when a flag actually changes.
			if (StoreInfo[i]) continue;

			StoreInfo[i] = true;
			PlayerPrefsX.SetBoolArray("StoreInfo", StoreInfo.ToArray());
		}
	}

	void Update() {

	}

	/// <summary>
	/// リスト作成
	/// </summary>
	private void CreateList() {
		// The flag keeps repeated Show calls from instantiating a second set of elements.
		if (_IsCreateList) return;

		_IsCreateList = true;

		// スクロールビューのコンテンツ取得
		Transform parent = transform.Find("ScrollView/Viewport/Content");
		for (int i = 0; i < _Asset.Store.Count; ++i) {
			// 子要素として追加
			GameObject go = Instantiate(_PrefabElement);
			go.transform.SetParent(parent, false);

			// 情報持たせる
			StoreItem item = go.GetComponent<StoreItem>();
			item.Index = i;
			// Each element gets its position and this store, letting it call back into
			// ChangeCharacter, OpenPopup or IsCanBuy.
			item.Store = this;
		}

		// スクロールビュー長さ調整
		GridLayoutGroup layout = parent.GetComponent<GridLayoutGroup>();
		int rows = Mathf.CeilToInt((float)_Asset.Store.Count / layout.constraintCount);
		// Content height is whole rows plus the gaps between them. For example, 10 items in 3
		// columns make 4 rows, and with 200px cells and 20px spacing that gives 800 + 60 = 860.
		float h = layout.cellSize.y * rows + layout.spacing.y * (rows - 1);

		// サイズ調整
		Vector2 newSize = parent.GetComponent<RectTransform>().sizeDelta;
		newSize.y = h;
		parent.GetComponent<RectTransform>().sizeDelta = newSize;
	}

	/// <summary>
	/// コイン所持数text, Imageを更新
	/// </summary>
	private void SetCoinText() {
		// Coin keeps the full stored amount; only the displayed number is capped at MaxCoin.
		Coin = new Protector(69280004, true).Mask(PlayerPrefsX.GetInt("Coin"));

		// 最大999999
		int coin = Mathf.Min(Coin, MaxCoin);

		// コイン数設定
		transform.Find("TextCoin").GetComponent<Text>().text = string.Format("{0}", coin);

		// Imageの位置調整
		int digit = coin == 0 ? 0 : (int)Mathf.Log10(coin);
		Vector2 pos = _DefaultCoinPos;
		// Moves the icon left one PaddingCoin per digit beyond the first. For example, 12345 gives
		// floor(log10) = 4, a 240px shift.
		pos.x -= digit * PaddingCoin;
		transform.Find("ImageCoin").GetComponent<RectTransform>().anchoredPosition = pos;
	}

	/// <summary>
	/// ストア表示
	/// </summary>
	public void Show() {
		// ストア画面表示
		gameObject.SetActive(true);

		// 現在の選択しているキャラのインデックスを取得
		int id = PlayerPrefsX.GetInt("Character");
		// Falls back to the first item when no entry's CharaId matches the saved character.
		Selected = 0;
		for (int i = 0; i < _Asset.Store.Count; ++i) {
			if (id == _Asset.Store[i].CharaId) {
				Selected = i;
				break;
			}
		}
		
		// コイン所持数取得
		SetCoinText();

		// リストの作成（最初だけ）
		CreateList();

		// リクタングル広告非表示
		AdRectanglePause.Hide();
		AdRectangleGarvevan.Hide();


		// リザルト（ゲーム終了画面）にいる場合
		if (_IsResult) {
			// バナー広告表示
			AdManager.AdMobShow(true);

			// リクタングル広告非表示
			AdManager.AdMobRectShow(false);
		}
	}

	/// <summary>
	/// 閉じるボタン押下
	/// </summary>
	public void OnClose() {
		// ストア画面非表示
		gameObject.SetActive(false);

		// リザルト（ゲーム終了画面）にいる場合
		if (_IsResult) {
			// バナー広告非表示
			AdManager.AdMobShow(false);

			// リクタングル広告を表示
			AdManager.AdMobRectShow(true);
		}
	}

	/// <summary>
	/// アイテム押下
	/// </summary>
	/// <param name="index">インデックス</param>
	public void ChangeCharacter(int index) {
		// インデックスを保存
		Selected = index;
		// Saves the CharaId, not the list index, matching the lookup that Show performs.
		PlayerPrefsX.SetInt("Character", _Asset.Store[Selected].CharaId);

		// 選択済みUIの表示更新
		gameObject.BroadcastMessage("UpdateSelected", index, SendMessageOptions.DontRequireReceiver);
	}

	/// <summary>
	/// ポップアップ表示
	/// </summary>
	/// <param name="index">インデックス</param>
	public void OpenPopup(int index) {
		// インデックスを保存
		_IndexPopup = index;

		// 価格取得
		int price = _Asset.Store[index].Cost;

		// ポップアップ表示
		_Popup.SetActive(true);
		_Popup.transform.Find("Bg/TextName").GetComponent<Text>().text = _Asset.Store[index].Name;
		_Popup.transform.Find("Bg/Character").GetComponent<Image>().sprite = _Asset.Store[index].CharaSprite;
		_Popup.transform.Find("Bg/TextCoin").GetComponent<Text>().text = string.Format("{0}", price);

		// Image(コイン)の位置調整
		Vector2 pos = _DefaultPopupCoinPos;
		int digit = price == 0 ? 0 : (int)Mathf.Log10(price);
		// A price of 500 gives 2 extra digits, moving the icon 60px left.
		pos.x -= PaddingCoinPopup * digit;
		_Popup.transform.Find("Bg/ImageCoin").GetComponent<RectTransform>().anchoredPosition = pos;
	}

	/// <summary>
	/// ポップアップのOKボタン押下
	/// </summary>
	public void OnDecidePopup() {
		// ポップアップを非表示
		_Popup.SetActive(false);

		// コインを減らす
		Coin = Mathf.Max(0, Coin - _Asset.Store[_IndexPopup].Cost);
		PlayerPrefsX.SetInt("Coin", new Protector(69280004, true).Mask(Coin));

		// 購入済みにする
		StoreInfo[_IndexPopup] = true;
		PlayerPrefsX.SetBoolArray("StoreInfo", StoreInfo.ToArray());

		// 購入したキャラを選択状態にする
		ChangeCharacter(_IndexPopup);
		// Called after the save, so the label is reloaded from the newly written value.
		SetCoinText();

		// 7番目のアイテム購入時はダイアログを要求
		if (_IndexPopup == 6) {
			Singleton<NewAdManager>.Instance.RequestSelectDialog();
		}
	}

	/// <summary>
	/// ポップアップのNOボタン押下
	/// </summary>
	public void OnClosePopup() {
		// ポップアップを非表示にするだけ
		_Popup.SetActive(false);
	}

	/// <summary>
	/// 購入可能かチェック
	/// </summary>
	/// <param name="index">アイテムのインデックス</param>
	public bool IsCanBuy(int index) {
		// Compares against the cached Coin, which is only current after Show or a purchase.
		return Coin >= _Asset.Store[index].Cost;
	}
}
