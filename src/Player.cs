using UnityEngine;

/// <summary>
/// Runs right at its speed, jumps on a tap, and on death opens the game-over screens.
/// </summary>
public class Player : MonoBehaviour
{
	public const int StateRun = 0;
	public const int StateDead = 9;

	[SerializeField]
	private float _Speed = 5f;
	[SerializeField]
	private float _JumpPower = 8f;

	public int state = StateRun;
	public float sizeY = 1f;

	private Rigidbody2D _Rigid;

	/// <summary>
	/// 死んだ位置 (x)
	/// </summary>
	public float PosDead { get; private set; }

	void Awake()
	{
		_Rigid = GetComponent<Rigidbody2D>();
	}

	void Start()
	{
		setSpeed();
	}

	/// <summary>
	/// 走る速さに戻す
	/// </summary>
	public void setSpeed()
	{
		if (state == StateDead) return;
		_Rigid.velocity = new Vector2(_Speed, _Rigid.velocity.y);
	}

	public void Jump()
	{
		if (state == StateDead) return;
		_Rigid.velocity = new Vector2(_Rigid.velocity.x, _JumpPower);
		Cri().playSEjump();
	}

	public void Dead()
	{
		state = StateDead;
		_Rigid.velocity = Vector2.zero;
		PosDead = transform.position.x;
		Cri().Dead();

		// リザルトを出して、その上にコンティニュー画面
		var gameOver = FindObjectOfType<Result>();
		gameOver.Show();
		gameOver.GetComponent<Continue>().Show();
	}

	/// <summary>
	/// 移動したスタートブロックの上から走り直す
	/// </summary>
	public void Respawn()
	{
		var start = GameObject.Find("stage_start").transform.position;
		transform.position = new Vector3(start.x, start.y + sizeY, transform.position.z);
		_Rigid.velocity = Vector2.zero;
		state = StateRun;
		setSpeed();
	}

	private CriManager Cri()
	{
		return GameObject.FindWithTag("CriManager").GetComponent<CriManager>();
	}
}
