using UnityEngine;

/// <summary>
/// The how-to-play panel of the game scene.
/// </summary>
public class HowToPlay : MonoBehaviour
{
	/// <summary>
	/// 表示の要求 (タイトルから)
	/// </summary>
	public static bool IsReqShow;

	void Awake()
	{
		// 要求があったときだけ一度表示する
		gameObject.SetActive(IsReqShow);
		IsReqShow = false;
	}
}
