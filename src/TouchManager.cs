using UnityEngine;

/// <summary>
/// A tap on the screen makes the player jump, unless a UI button claimed that press.
/// </summary>
public class TouchManager : MonoBehaviour
{
	private Player _Player;
	private bool _IsPause;

	void Awake()
	{
		_Player = GetComponent<Player>();
	}

	void Update()
	{
		if (Input.GetMouseButtonDown(0)) {
			if (!_IsPause) _Player.Jump();
			_IsPause = false;
		}
	}

	/// <summary>
	/// UIボタンの押下ならtrue
	/// </summary>
	public void setPause(bool pause)
	{
		_IsPause = pause;
	}
}
