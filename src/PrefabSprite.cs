using UnityEngine;

/// <summary>
/// Only holds one inspector-assigned Sprite.
/// </summary>
public class PrefabSprite : MonoBehaviour {

	public Sprite Sprite;

	// Use this for initialization
	void Start () {
	}
	// Update is called once per frame
	void Update () {
	}
}
