using UnityEngine;

public static class Utility
{
	/// <summary>
	/// UIを作った画面の高さ
	/// </summary>
	public const float BaseScreenHeight = 1136f;

	public static bool IsIphone4()
	{
		return IsAspect(960f / 640f);
	}

	public static bool IsIphone5()
	{
		return IsAspect(1136f / 640f);
	}

	private static bool IsAspect(float aspect)
	{
		return Mathf.Abs((float)Screen.height / Screen.width - aspect) < 0.01f;
	}

	/// <summary>
	/// 画面密度 (160dpiで1)
	/// </summary>
	public static float GetDensity()
	{
		return Screen.dpi / 160f;
	}

	/// <summary>
	/// 0 から max - 1 までの乱数
	/// </summary>
	public static int GetRandom(int max)
	{
		return Random.Range(0, max);
	}

	// No analytics SDK is named, so scenes and events are only logged.
	public static void AnalyticsScene(string name)
	{
		Debug.Log("Analytics scene: " + name);
	}

	public static void AnalyticsEvent(string category, string label)
	{
		Debug.Log(string.Format("Analytics event: {0} {1}", category, label));
	}
}
