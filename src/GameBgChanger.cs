using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Puts the background texture of a level's set on the background image.
/// </summary>
public class GameBgChanger : MonoBehaviour
{
	private RawImage _Image;

	void Awake()
	{
		_Image = GetComponent<RawImage>();
	}

	public void Change(StageManager.LevelId level, PrefabBgSet bgSet)
	{
		_Image.texture = bgSet.Bg;
	}
}
