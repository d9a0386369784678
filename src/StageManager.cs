/*
 * Builds an endless course ahead of the player from stage prefabs listed in a Resources text
 * asset, and works out score and difficulty from how far the camera has moved. Start reads
 * StageList, files each name under a level by the number after its underscore divided by 100, and
 * starts a coroutine that places two stages. Each frame, UpdateLevel turns camera distance into
 * score and level, and Update starts another stage when the next placement point is less than 30
 * units ahead of the player. Each placed stage is registered with TraceManager by its x range.
 * After a respawn, Continue rebuilds the stages that remain from the player's death position.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class StageManager : Singleton<StageManager>
{
    /// <summary>
    /// Max is not a level; it sizes the arrays indexed by level.
    /// </summary>
    public enum LevelId
    {

        Easy,
        Normal,
        Hard,

        Max,
    }

    /// <summary>
    /// Number of stages placed when play begins.
    /// </summary>
    private const int CreateNum = 2;

    /// <summary>
    /// Goes up by one for each stage spawned; Continue sorts by it to restore the placement order.
    /// </summary>
    private int Sorting;

    /// <summary>
    /// World width of one block; StagePrefab.SetPos uses the same value to find a stage's end.
    /// </summary>
    public const float Width = 0.5f;
    public const float Height = 0.5f;
    /// <summary>
    /// Every stage is placed at this fixed height.
    /// </summary>
    private const float Y = 4f;

    private const float distance = 0f;

    /// <summary>
    /// Highest score for each level, where -1 marks the last level as having no limit. For example,
    /// 1500 is over 999 but within 1999, so it is Normal.
    /// </summary>
    private int[] LevelDistance = new int[(int)LevelId.Max] {
        999,
        1999,
        -1,
    };

    private Player _Player;

    /// <summary>
    /// Prefab cache index-aligned with _ListStageName; null means the prefab has not been loaded.
    /// </summary>
    private List<GameObject>[] _ListStagePrefab = new List<GameObject>[(int)LevelId.Max];
    private List<string>[] _ListStageName = new List<string>[(int)LevelId.Max];

    /// <summary>
    /// x of the start block at Awake, used as an offset when Continue moves that block.
    /// </summary>
    private  float _PosStageStartBlock;

    private Transform _MainCamera;
    private float _StartPosition;

    /// <summary>
    /// Room left for the start block before the first stage.
    /// </summary>
    private const float StartBlockDistance = 5.5f;
    /// <summary>
    /// How far ahead of the player the course must reach before another stage is built.
    /// </summary>
    private const float AddCreateDistance = 30f;
    /// <summary>
    /// Multiplier from world distance to score.
    /// </summary>
    private const float ScalingWorld = 4.0f;

    /// <summary>
    /// Maximum draws when trying to avoid a recently used stage.
    /// </summary>
    private const int RaffleNum = 6;
    /// <summary>
    /// How many recent picks are remembered for the repeat check.
    /// </summary>
    private const int RecentlyNum = 4;

    /// <summary>
    /// Left edge of the next stage; each placed stage moves it forward by its own width.
    /// </summary>
    private float _CreatePosX = StartBlockDistance;
    private Queue<int> _RecentlyStageIndex = new Queue<int>();

    /// <summary>
    /// レベル
    /// </summary>
    public LevelId Level { get; private set; }
    /// <summary>
    /// Progress through the current level, from 0 to 1; Hard is fixed at 1.
    /// </summary>
    public float LevelRate { get; private set; }
    /// <summary>
    /// Keeps Update from starting a second CreateStage while one is running or waiting on an async
    /// load.
    /// </summary>
    private bool _IsLoadingStage;


    void Awake()
    {
        // カメラ取得
        this._MainCamera = Camera.main.transform;

        // プレイヤー取得
        this._Player = GameObject.FindWithTag(Tag.Player).GetComponent<Player>();

        // The scene needs an object named stage_start when Awake runs.
        this._PosStageStartBlock = GameObject.Find("stage_start").transform.position.x;

        // リスト初期化
        for (var level = LevelId.Easy; level < LevelId.Max; ++level)
        {
            // Each level gets empty lists for Start to fill.
            this._ListStagePrefab[(int)level] = new List<GameObject>();
            this._ListStageName[(int)level] = new List<string>();
        }
    }

    // Use this for initialization
    void Start()
    {
        // ステージリストを読み込む
        var stageList = Resources.Load<TextAsset>("StageList");

        // 改行で分ける
        var stageNames = stageList.text.Split(new char[] { '\r', '\n' }, System.StringSplitOptions.RemoveEmptyEntries);

        // リストに保存しておく
        foreach (var stageName in stageNames)
        {
            // 数字抽出
            var stageIndex = int.Parse(stageName.Substring(stageName.IndexOf("_") + 1));

            // レベル抽出
            var levelId = Mathf.FloorToInt(stageIndex / 100);

            // リストに追加
            this._ListStageName[levelId].Add(stageName);
            // Each name needs an underscore followed by an integer; for example, a name ending
            // _105 gives 105, and 105/100 = 1 files it under Normal. A value of 300 or more would
            // index past the level arrays. The null keeps the prefab list index-aligned with the
            // names.
            this._ListStagePrefab[levelId].Add(null);
        }

        // ステージ生成
        this.StartCoroutine(this.CreateStage(CreateNum));

        // The camera x is taken here as the zero point for score.
        this._StartPosition = this._MainCamera.transform.position.x;
    }

    // Update is called once per frame
    void Update()
    {
        this.UpdateLevel();

        if (this._IsLoadingStage == false)
        {
            // For example, with _CreatePosX at 40 and the player at 12, the gap is 28, which is
            // under 30, so another stage is built.
            if (this._CreatePosX - this._Player.transform.position.x < AddCreateDistance)
            {
                this.StartCoroutine(this.CreateStage());
            }
        }

    }

    /// <summary>
    /// ステージのレベル更新
    /// </summary>
    private void UpdateLevel()
    {
        // カメラ位置から距離を取る
        var distance = (this._MainCamera.position.x - this._StartPosition) * ScalingWorld;

        // Score is the camera distance times 4, rounded up; for example, a distance of 250.2 gives
        // 1000.8, which becomes 1001.
        var score = Mathf.CeilToInt(distance);
        var oldLevel = this.Level;
        // Score, level and rate only change on a new best score while the player is alive.
        if (score > Singleton<GameManager>.Instance.Score && this._Player.state != Player.StateDead)
        {
            Singleton<GameManager>.Instance.Score = score;

            int min = 0;
            int max = 0;
            for (var check = LevelId.Easy; check < LevelId.Max; ++check)
            {
                // For example, score 1500: Easy's limit of 999 is passed, so min becomes 1000;
                // 1500 is within Normal's 1999, so Normal is chosen with max 1999.
                max = LevelDistance[(int)check];
                if (score <= LevelDistance[(int)check] || LevelDistance[(int)check] < 0)
                {
                    this.Level = check;
                    break;
                }

                min = LevelDistance[(int)check] + 1;
            }

            if (this.Level == LevelId.Hard)
            {
                // Hard has no upper limit to interpolate toward, so its rate is fixed.
                this.LevelRate = 1f;
            }
            else
            {
                // For the 1500 example, InverseLerp(1000, 1999, 1500) is about 0.5.
                this.LevelRate = Mathf.InverseLerp(min, max, score);
            }

            if (this.Level != oldLevel)
            {
                // When the level changes, the cached prefabs of the old level are released; a
                // later use loads them again.
                for (var i = 0; i < this._ListStagePrefab[(int)oldLevel].Count; ++i)
                {
                    this._ListStagePrefab[(int)oldLevel][i] = null;
                }
            }
        }
    }

    /// <summary>
    /// ステージ生成
    /// </summary>
    /// <param name="count"></param>
    /// <returns></returns>
    private IEnumerator CreateStage(int count = 1)
    {
        this._IsLoadingStage = true;
        
        for (var i = 0; i < count; ++i)
        {
            // どのレベルを使用するか
            var lv = this.Level;
            // The level comes from where the stage will sit, not from the camera, and can only
            // move up from the current level. For example, at Easy with _CreatePosX 260, the score
            // is 1040, which is over 999, so Normal is used. At Hard the -1 limit never breaks the
            // loop, and lv stays Hard.
            var score = this._CreatePosX * ScalingWorld;
            for (var check = this.Level; check < LevelId.Max; ++check)
            {
                lv = check;
                if (score <= LevelDistance[(int)lv])
                {
                    break;
                }
            }

            var no = 0;

            // 重複しないステージを選択 最大6回試行
            // Up to six tries avoid the last four picks; after that the last draw is kept even if
            // repeated.
            for (var j = 0; j < RaffleNum; ++j)
            {
                // The result is used as an index into this level's prefab list. The recent queue
                // holds indexes from all levels together, so a pick from another level can also
                // count as a repeat.
                no = Utility.GetRandom(this._ListStagePrefab[(int)lv].Count);
                if (this._RecentlyStageIndex.Contains(no) == false)
                {
                    break;
                }
            }

            // 記録しておく
            this._RecentlyStageIndex.Enqueue(no);
            // Only the last four picks are kept.
            if (this._RecentlyStageIndex.Count > RecentlyNum)
            {
                this._RecentlyStageIndex.Dequeue();
            }

            // 未ロードならロードして
            if (this._ListStagePrefab[(int)lv][no] == null)
            {
                // The coroutine yields one frame at a time until the load is done, and
                // _IsLoadingStage stays true meanwhile.
                var req = Resources.LoadAsync<GameObject>(this._ListStageName[(int)lv][no]);
                while (req.isDone == false)
                {
                    yield return null;
                }
                this._ListStagePrefab[(int)lv][no] = req.asset as GameObject;
            }

            // そのプレハブを生成
            var go = Instantiate(this._ListStagePrefab[(int)lv][no]);
            var stage = go.GetComponent<StagePrefab>();
            // The (Clone) suffix is removed so the name still parses in Continue and matches the
            // TraceManager entry.
            go.name = go.name.Substring(0, go.name.IndexOf("(Clone)"));

            stage.Sorting = Sorting++;

            // 決まったy座標に生成
            stage.SetPos(new Vector2(this._CreatePosX, Y));

            // インデックスを保存しておく
            stage.IndexList = no;


            // トレースマネージャー
            Singleton<TraceManager>.Instance.Add(go.name, this._CreatePosX, this._CreatePosX + stage.WidthBlockNum * Width);

            // 生成座標更新
            this._CreatePosX += stage.WidthBlockNum * Width;
        }

        // The flag is only cleared after all count stages are placed, so Update adds one stage at
        // a time.
        this._IsLoadingStage = false;
    }

    /// <summary>
    /// 途中からゲームを再開した時に呼ばれる
    /// </summary>
    public void Continue()
    {
        // プレイヤーの死んだ位置からクリエイトを開始
        this._CreatePosX = this._Player.PosDead - StartBlockDistance;

        // とりあえず今持っているやつは全部消す
        Singleton<TraceManager>.Instance.Clear();

        // スタートブロックを移動
        var start = GameObject.Find("stage_start");
        // The start block keeps its original offset from the placement point. For example, a death
        // at 100 sets placement to 94.5, the block moves to 94.5 plus its Awake x, and placement
        // then moves on to 100.
        var pos = start.transform.position;
        pos.x = this._CreatePosX + this._PosStageStartBlock;
        start.transform.position = pos;
        this._CreatePosX += StartBlockDistance;

        // リストを生成順にソートしておく
        var list = FindObjectsOfType<StagePrefab>().ToList();
        // Ascending Sorting puts the stages back in the order they were first placed.
        list.Sort((a, b) => { return a.Sorting - b.Sorting; });

        // トレースマネージャーのクリア
        Singleton<TraceManager>.Instance.Clear();

        // 生成
        foreach (var stage in list)
        {
            // 死んだ位置より先まで続くステージのみ生成
            if (this._Player.PosDead >= stage.EndPos)
            {
                // Stages that end at or before the death position are not rebuilt; they are
                // destroyed with the rest below.
                continue;
            }

            // レベル抽出
            var stageIndex = int.Parse(stage.name.Substring(stage.name.IndexOf("_") + 1));
            // The level comes from the name, the same way Start files it.
            var levelId = Mathf.FloorToInt(stageIndex / 100);

            // 未ロードならロードして
            if (this._ListStagePrefab[levelId][stage.IndexList] == null)
            {
                // This load is synchronous, unlike the async load in CreateStage, so Continue
                // finishes in one call.
                this._ListStagePrefab[levelId][stage.IndexList] = Resources.Load<GameObject>(this._ListStageName[levelId][stage.IndexList]);
            }

            // そのプレハブを生成
            var go = GameObject.Instantiate(this._ListStagePrefab[levelId][stage.IndexList]);
            if (go != null)
            {
                // 色々元に戻す
                var nStage = go.GetComponent<StagePrefab>();
                // The (Clone) suffix is removed, as in CreateStage.
                go.name = go.name.Substring(0, go.name.IndexOf("(Clone)"));
                nStage.Sorting = Sorting++;

                // 決まったy座標に生成
                nStage.SetPos(new Vector2(this._CreatePosX, Y));

                // インデックスを保存しておく
                nStage.IndexList = stage.IndexList;


                // トレースマネージャー
                Singleton<TraceManager>.Instance.Add(go.name, this._CreatePosX, this._CreatePosX + nStage.WidthBlockNum * Width);

                // 生成座標更新
                this._CreatePosX += nStage.WidthBlockNum * Width;
            }
        }

        // 生成し終わったあとに削除
        foreach (var stage in list)
        {
            // The old instances are destroyed only after the new ones are built. The list was
            // taken before building, so the new stages are not in it.
            GameObject.Destroy(stage.gameObject);
        }
    }
}
