using UnityEngine;

/// <summary>
/// Keeps the main camera on the player's x while the player lives.
/// </summary>
public class AutoTrace : MonoBehaviour
{
	private Player _Player;
	private float _OffsetX;

	public bool IsTrace { get { return _Player != null && _Player.state != Player.StateDead; } }

	void Start()
	{
		_Player = GameObject.FindWithTag(Tag.Player).GetComponent<Player>();
		_OffsetX = transform.position.x - _Player.transform.position.x;
	}

	void LateUpdate()
	{
		if (IsTrace) Respawn();
	}

	/// <summary>
	/// プレイヤーの位置に合わせる
	/// </summary>
	public void Respawn()
	{
		var pos = transform.position;
		pos.x = _Player.transform.position.x + _OffsetX;
		transform.position = pos;
	}
}
