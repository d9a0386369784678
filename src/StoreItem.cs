/*
 * Fills one store cell from its StoreUI's asset entry at Index and marks it when that entry is the
 * selected one.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One element of the store list.
/// </summary>
public class StoreItem : MonoBehaviour
{
	/// <summary>
	/// Both are set from outside and must be in place before Start, which reads them.
	/// </summary>
	public int Index { get; set; }
	public StoreUI Store { get; set; }

	void Start()
	{
		StoreAsset.StoreData data = Store.Asset[Index];
		transform.Find("TextName").GetComponent<Text>().text = data.Name;
		transform.Find("Character").GetComponent<Image>().sprite = data.CharaSprite;
		UpdateSelected(Store.Selected);
	}

	/// <summary>
	/// 購入済みなら選択、未購入なら買えるときだけポップアップ
	/// </summary>
	public void OnClick()
	{
		if (Store.StoreInfo[Index]) {
			Store.ChangeCharacter(Index);
		} else if (Store.IsCanBuy(Index)) {
			Store.OpenPopup(Index);
		}
	}

	private void UpdateSelected(int index)
	{
		transform.Find("Selected").gameObject.SetActive(index == Index);
		// 未購入のものだけ値段を出す
		transform.Find("TextCost").GetComponent<Text>().text = Store.StoreInfo[Index] ? "" : string.Format("{0}", Store.Asset[Index].Cost);
	}
}
