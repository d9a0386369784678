using UnityEngine;

/// <summary>
/// Score and coins of one play. The owned coins are saved masked under "Coin", as StoreUI reads
/// and writes them, and the high score under "HighScore".
/// </summary>
public class GameManager : Singleton<GameManager>
{
	// コンティニューに必要なコイン
	private const int ContinueCost = 100;
	// 動画広告を見たときのボーナスコイン
	private const int VideoBonusCoin = 50;

	private readonly Protector _Protector = new Protector(69280004, true);
	private readonly Ranking _Ranking = new Ranking();

	public int Score { get; set; }
	public int Coin { get; private set; }
	public int CoinTotal { get; private set; }
	public int HighScore { get; private set; }
	public bool IsCoinBonus { get; private set; }
	public int ContinueNum { get; private set; }
	public float PlayTime { get; private set; }
	public int ContinuePoint { get { return ContinueCost; } }
	public bool CanContinue { get { return CoinTotal >= ContinuePoint; } }
	public Ranking Ranking { get { return _Ranking; } }

	void Awake()
	{
		CoinTotal = _Protector.Mask(PlayerPrefsX.GetInt("Coin"));
		HighScore = PlayerPrefsX.GetInt("HighScore");
	}

	void Update()
	{
		PlayTime += Time.deltaTime;
	}

	public void GetCoin()
	{
		Coin++;
		CoinTotal++;
	}

	public void CalcContinueCoin()
	{
		CoinTotal -= ContinuePoint;
		ContinueNum++;
	}

	/// <summary>
	/// The video bonus is given once a play.
	/// </summary>
	public void CalcVideoCoin()
	{
		if (IsCoinBonus) return;
		IsCoinBonus = true;
		Coin += VideoBonusCoin;
		CoinTotal += VideoBonusCoin;
		SaveCoin();
	}

	public void CalcResultCoin()
	{
		HighScore = Mathf.Max(HighScore, Score);
		PlayerPrefsX.SetInt("HighScore", HighScore);
		SaveCoin();
	}

	private void SaveCoin()
	{
		PlayerPrefsX.SetInt("Coin", _Protector.Mask(CoinTotal));
	}
}
