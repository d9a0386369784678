using UnityEngine;

/// <summary>
/// Only holds inspector references to a background texture and two UI sprites.
/// </summary>
public class PrefabBgSet : MonoBehaviour {

	public Texture Bg;
	public Sprite FixUI;
	public Sprite Gauge;

	// Use this for initialization
	void Start () {
	}
	// Update is called once per frame
	void Update () {
	}
}
