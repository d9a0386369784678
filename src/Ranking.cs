/*
 * Talks to NCMB for a shared leaderboard and a global play counter. Its results live in static
 * fields, so every Ranking instance sees the same list, fetch time and counts. FetchTopRanker
 * loads up to MaxRanking valid scores in descending order, then runs CheckHacking, which sets a
 * local IsHack flag if the server holds an invalid record for this device's UserId. FetchMyRank
 * computes a rank from the cached list. SaveRanking uploads a score and mirrors it locally through
 * AddRankingData, and FetchPlayerNum batches play-count increments in PlayerPrefs before pushing
 * them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using NCMB;


/// <summary>
/// ランキング, NCMBでのアクセスを担当.
/// </summary>
public class Ranking
{
	public class RankingData
	{
		public int Score{ get; set; }
		public string Name{ get; set; }
	}

	public const int MaxRanking = 200;

	private const float IntervalSec = 600f; //10分 再アクセスまでの時間
	private const string ClassName = "Ranking";
	private const string ClassNamePlayNum = "PlayCount"; //プレイ数
	private const int IntervalCommunicationCount = 5; //プレイ数増加の通信を行う間隔の数

	private const string KeyCommunicationPlayNum = "IntervalCommunicationPlayNum";

	private static float _FetchTime; //取得した時刻, 再取りにいく
	/// <summary>
	/// Holds the server's order from FetchTopRanker and is re-sorted and trimmed by AddRankingData.
	/// </summary>
	private static List<RankingData> _RankingList = new List<RankingData>(MaxRanking);
	private static bool _IsFetch;
	private static bool _IsFetching;
	public int Rank{ get; set; }

	private static int _PlayerNum;
	public int PlayerNum{ get{ return _PlayerNum; } }
	public bool IsFetchingPlayerNum{ get; set; }
	private static NCMBObject _PlayerNumObject;
	private static bool? _IsOnceComitPlayerNum; //一度でも足したことあるか, 通信を避けるためにPlayerPrefsに保存


	public List<RankingData> RankingList { 
		get{
			return _RankingList;
		}
	}

	/// <summary>
	/// ランキング情報取得
	/// </summary>
	public void FetchTopRanker() {
		// Example: a list fetched at 100 s is kept until realtimeSinceStartup reaches 700 s, then
		// cleared and queried again; a fetch still in flight also blocks a new one in that window,
		// because _FetchTime is set when a query starts.
		if (_RankingList.Count > 0 || _IsFetching) {
			//既に取得済みである Or 取得中, 時間が経過してたら取り直す
			if (Time.realtimeSinceStartup - _FetchTime < IntervalSec) {
				return ;
			}
			_RankingList.Clear();
		}
		_IsFetching = true;
		_FetchTime = Time.realtimeSinceStartup;

		NCMBQuery <NCMBObject> query = new NCMBQuery<NCMBObject> (ClassName);
		query.OrderByDescending("Score");
		query.WhereEqualTo ("Invalid", false); //改竄されたものは除外
		query.Limit = MaxRanking;
		// The callback runs CheckHacking even when the query failed; only success sets _IsFetch,
		// which FetchMyRank reads.
		query.FindAsync ((List<NCMBObject> objList, NCMBException e) => {
			_IsFetching = false;
			//Fetch Success
			if (e == null) {
				_IsFetch = true;

				foreach(var obj in objList) {
					var data = new RankingData();
					data.Score = Convert.ToInt32(obj["Score"]);
					data.Name = Convert.ToString(obj["Name"]);
					_RankingList.Add(data);
				}
			}
			CheckHacking();
		});
	}

	/// <summary>
	/// 改竄していたらDeviceToken（主にAndroid端末依存）を無効にかけるため、バレないようにフラグだけを立てる
	/// </summary>
	private void CheckHacking() {
		var userId = PlayerPrefs.GetString("UserId", string.Empty); //(固有、端末落ちたら終わりという事情のため、仮)
		// Skipped once IsHack is stored or while no UserId exists; otherwise the check repeats on
		// each top-ranker fetch.
		if (!PlayerPrefs.HasKey("IsHack") && !string.IsNullOrEmpty(userId)) { //アプリ落ちた場合を考慮
			NCMBQuery <NCMBObject> query = new NCMBQuery<NCMBObject> (ClassName);
			query.WhereEqualTo("UserId", userId);
			query.WhereEqualTo ("Invalid", true); //改竄されたもの
			query.FindAsync((List<NCMBObject> objList, NCMBException e) => {
			 	//何か落ちてる
				if (e != null) {
					return;
				}
			 	//検索該当あり
				if (objList.Count > 0) {
					PlayerPrefsX.SetBool("IsHack", true);
				}
			});
		}
	}

	/// <summary>
	/// 自己の順位を把握する.
	/// </summary>
	public void FetchMyRank(int score, System.Action cb) {
		//ランキングリストに存在しない場合、データ一件分増やす.
		Rank = _RankingList.Count > 0 ? _RankingList.Count + 1 : 0;
		//RankingListの取得自体に失敗している
		Rank = (Rank == 0 && _IsFetch) ? 1 : Rank;

		// Example: with list scores {500, 300, 100}, a score of 300 beats neither 500 nor 300 but
		// beats 100, so Rank = 3; a score of 50 keeps the default 4. A tie ranks below the stored
		// entry. With an empty list and no successful fetch, Rank stays 0.
		for (int i = 0; i < _RankingList.Count; i++) {
			if (score > _RankingList[i].Score) {
				Rank = i + 1;
				break;
			}
		}
		// The callback runs synchronously, before this method returns.
		cb.Invoke ();
	}

	/// <summary>
	/// 名前とスコアをサーバ上に保存する.
	/// </summary>
	public void SaveRanking(string name, System.Action success, System.Action failure) {
		// A flagged device only gets a local entry and a success callback; nothing is sent.
		if (PlayerPrefs.HasKey("IsHack")) {
			AddRankingData(name);
			success();
			return;
		}

		var userId = PlayerPrefs.GetString("UserId", string.Empty); //(固有、端末落ちたら終わりという事情のため、仮)
		NCMBObject obj = new NCMBObject (ClassName);
		obj ["Score"] = Singleton<GameManager>.Instance.Score;
		obj ["Name"] = name;
		obj ["Invalid"] = false;
		// Sends the local play total that Result increments each game; PlayerPrefs stores it under
		// the same name as the play-count class.
		obj [ClassNamePlayNum] = PlayerPrefsX.GetInt(ClassNamePlayNum);
		obj ["Continue"] = Singleton<GameManager>.Instance.ContinueNum;
		obj ["Coin"] = Singleton<GameManager>.Instance.CoinTotal;
		obj ["PlayTime"] = Singleton<GameManager>.Instance.PlayTime;
		obj ["UserId"] = userId;

		obj.SaveAsync ((NCMBException e) => {
			if (e == null) {
				AddRankingData(name);
				//認証系不備の場合はここから拾う
				if (string.IsNullOrEmpty(userId)) {
					userId = obj.ObjectId;
					obj["UserId"] = userId;
					PlayerPrefsX.SetString("UserId", userId);
					obj.SaveAsync();
				}				
				success ();
			} else {
				failure ();
			}
		});
	}

	private void AddRankingData(string name) {
		var data = new RankingData();
		data.Name = name;
		data.Score = Singleton<GameManager>.Instance.Score;
		_RankingList.Add(data);
		// b.Score - a.Score sorts from highest to lowest.
		_RankingList.Sort((RankingData a, RankingData b) => {
			return b.Score - a.Score;
		});
		//1端末での保存時に制限数をオーバーしないようここでも減らす
		while (_RankingList.Count > MaxRanking) {
			_RankingList.RemoveAt(_RankingList.Count - 1);
		}
	}

	/// <summary>
	/// プレイヤーの人数を取得する.
	/// </summary>
	public void FetchPlayerNum(bool increment) {

		//人数の通信を行う間隔
		var count = PlayerPrefs.GetInt(KeyCommunicationPlayNum, 0);
		if (increment) {
			_PlayerNum++;
			count++;
			//PlayerPrefsで人数プラス保存処理
			// Saved before the query starts, so a send that finishes at once keeps its reset to 0.
			PlayerPrefs.SetInt(KeyCommunicationPlayNum, count);
		}

		//未だ取得してない場合 or フラグが立っている場合 or 通信間隔数に達している場合
		if (_PlayerNumObject == null || !_IsOnceComitPlayerNum.HasValue || count >= IntervalCommunicationCount) {
			IsFetchingPlayerNum = true;
			NCMBQuery <NCMBObject> query = new NCMBQuery<NCMBObject> (ClassNamePlayNum);
			query.FindAsync((List<NCMBObject> objList, NCMBException e) => {
				IsFetchingPlayerNum = false;
				if (objList != null && objList.Count > 0) {
					//取得した時点で一度、加算してるかどうか.
					//加算しているスコアが0の場合は加算しないとみなすため、加算した場合のみ判定
					if (!_IsOnceComitPlayerNum.HasValue && count > 0) {
						_IsOnceComitPlayerNum = false;
						if (!PlayerPrefs.HasKey("OnceComitPlayerNum")) {
							_IsOnceComitPlayerNum = true;
							PlayerPrefsX.SetBool("OnceComitPlayerNum", true);
						}
					}
					_PlayerNumObject = objList[0];
					_PlayerNum = Convert.ToInt32(_PlayerNumObject["Count"]);
					// The shown total adds local plays not yet pushed.
					_PlayerNum += count;

					//一度加算した場合は無条件に足す, 加算してない場合は通信間隔を確かめる
					if (count >= IntervalCommunicationCount || (_IsOnceComitPlayerNum.HasValue && _IsOnceComitPlayerNum.Value)) {
						_IsOnceComitPlayerNum = false;
						_PlayerNumObject.Increment("Count", count);
						_PlayerNumObject.SaveAsync();
						PlayerPrefs.SetInt(KeyCommunicationPlayNum, 0);
					}
				}
			});
		}
	}
}
