using UnityEngine;

/// <summary>
/// Only holds one inspector-assigned Texture, despite the field name.
/// </summary>
public class PrefabTexture : MonoBehaviour {

	public Texture Sprite;

	// Use this for initialization
	void Start () {
	}
	// Update is called once per frame
	void Update () {
	}
}
