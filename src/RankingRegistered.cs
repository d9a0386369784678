using UnityEngine;
using UnityEngine.UI;

public class RankingRegistered : MonoBehaviour {

	GameObject _UI;
	Button _BtnSend;

	string _Name;

	// Use this for initialization
	void Awake () {
		// Child names are looked up once; a renamed child object throws here.
		_UI = transform.Find("Registered").gameObject;
		_BtnSend = _UI.transform.Find("ButtonSend").GetComponent<Button>();
	}

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void Show() {
		_UI.SetActive(true);
		var r = Singleton<GameManager>.Instance.Ranking;
		_UI.transform.Find("TextRank").GetComponent<Text>().text = string.Format("{0}位", r.Rank);
		_UI.transform.Find("TextScore").GetComponent<Text>().text = string.Format("{0}m", Singleton<GameManager>.Instance.Score);

		// Pushing onto the Result popup stack hides the result content and swaps the banner ads
		// until the matching PopPopup.
		GetComponent<Result>().PushPopup();
	}

	void Close() {
		_UI.SetActive(false);
		GetComponent<Result>().PopPopup();
	}

	public void OnEndEditRegistered(string name) {
		_Name = name;
		// Sending stays disabled until the name field has at least one character.
		_BtnSend.interactable = _Name.Length > 0;
	}

	public void OnSend() {
		// The button stays disabled while the save is pending, which blocks double submission; on
		// failure the panel shows again with the button enabled, so the name can be sent again.
		_UI.SetActive(false);
		_BtnSend.interactable = false;

		var r = Singleton<GameManager>.Instance.Ranking;
		r.SaveRanking(_Name, () => {
			Close();
			//ランキング表示
			GetComponent<RankingUI>().Show();
		}, () =>{
			_UI.SetActive(true);
			_BtnSend.interactable = true;
		});
	}
}
