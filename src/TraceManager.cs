using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Keeps the span of each built stage segment.
/// </summary>
public class TraceManager : Singleton<TraceManager>
{
	/// <summary>
	/// デバッグ用のオート切り替え
	/// </summary>
	public static bool IsAuto;

	private readonly List<KeyValuePair<string, Vector2>> _Spans = new List<KeyValuePair<string, Vector2>>();

	public void Add(string name, float start, float end)
	{
		_Spans.Add(new KeyValuePair<string, Vector2>(name, new Vector2(start, end)));
	}

	public void Clear()
	{
		_Spans.Clear();
	}
}
