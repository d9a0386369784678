/*
 * Shows the ranking panel. Show fills the scroll content with one row per cached ranking entry. It
 * also starts a coroutine that asks Ranking for the player count and waits on IsFetchingPlayerNum
 * before writing the label. Ranking comes from the GameManager singleton when it exists, otherwise
 * from a CanvasTitle on the same object. When a Result component is present, the panel joins its
 * popup stack on Show and leaves it on OnClose.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class RankingUI : MonoBehaviour {
	private const string TextPlayerNum = "人が挑戦中!";
	private const float PaddingBgPlayerNum = 50f;

	[SerializeField]
	GameObject _PrefabRankingElement;

	GameObject _UI;

	RectTransform _BgPlayerNum;
	Text _TextPlayerNum;
	bool _IsCreateList;

	// Use this for initialization
	void Awake() {
		_UI = transform.Find("Ranking").gameObject;
		_BgPlayerNum = _UI.transform.Find("PlayerNum").GetComponent<RectTransform>();
		_TextPlayerNum = _BgPlayerNum.transform.Find("TextFixedPlayerNum").GetComponent<Text>();
	}

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	private void CreateList() {
		// _IsCreateList is set only after rows are built, so an empty or missing list is retried
		// on the next Show.
		if( _IsCreateList)	{
			return;
		}
		var parent = _UI.transform.Find("Scroll View/Viewport/Content");
		Ranking ranking = null;
		if (Singleton<GameManager>.Instance != null) {
			ranking = Singleton<GameManager>.Instance.Ranking;
		}
		else if (GetComponent<CanvasTitle>()){
			ranking = GetComponent<CanvasTitle>().Ranking;
		}

		if (ranking != null && ranking.RankingList.Count > 0)
		{
			_IsCreateList = true;
			for (var i = 0; i < ranking.RankingList.Count; i++)
			{
				var data = ranking.RankingList[i];
				var obj = Instantiate(_PrefabRankingElement);
				obj.transform.SetParent(parent, false);
				// The rank shown is the list index plus one, so it relies on the list's descending
				// order.
				obj.transform.Find("TextRank").GetComponent<Text>().text = string.Format("{0}", i + 1);
				obj.transform.Find("TextName").GetComponent<Text>().text = string.Format("{0}", data.Name);
				obj.transform.Find("TextScore").GetComponent<Text>().text = string.Format("{0}m", data.Score);
			}
		}
	}

	private void SetPlayerNum() {
		StartCoroutine(WaitFetchNCMB());
	}

	/// <summary>
	/// NCMBからの情報取得待ち
	/// </summary>
	IEnumerator WaitFetchNCMB() {
		Ranking ranking = null;
		if (Singleton<GameManager>.Instance != null) {
			ranking = Singleton<GameManager>.Instance.Ranking;
		}
		else if (GetComponent<CanvasTitle>()){
			ranking = GetComponent<CanvasTitle>().Ranking;
		}

		if (ranking != null) {
			ranking.FetchPlayerNum(false);
			while (ranking.IsFetchingPlayerNum) {
				yield return null;
			}
			_TextPlayerNum.text = string.Format("{0}{1}", ranking.PlayerNum, TextPlayerNum);
			var size = _BgPlayerNum.sizeDelta;
			// Example: text 200 wide gives a background 250 wide.
			size.x = _TextPlayerNum.preferredWidth + PaddingBgPlayerNum;
			_BgPlayerNum.sizeDelta = size;
		}
	}

	public void Show() {
		_UI.SetActive(true);
		CreateList();
		SetPlayerNum();
		var r = GetComponent<Result>();
		if (r != null) { r.PushPopup();}

		AdRectanglePause.Hide();
		AdRectangleGotap.Hide();
	}

	public void OnClose() {
		_UI.SetActive(false);
		var r = GetComponent<Result>();
		if (r != null) { r.PopPopup();}
	}
}
