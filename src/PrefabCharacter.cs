using UnityEngine;

/// <summary>
/// Exposes an inspector-assigned sprite array through a read-only property.
/// </summary>
public class PrefabCharacter : MonoBehaviour {
	[SerializeField]
	private Sprite[] _Sprite;
	public Sprite[] Sprite{ get{ return _Sprite;} }

	// Use this for initialization
	void Start () {
	}
	// Update is called once per frame
	void Update () {
	}
}
