/*
 * Keeps the in-game HUD in step with the GameManager and StageManager singletons by polling them
 * every frame. Update compares score, coin total, progress rate and level against cached copies
 * and touches the UI only when one changes. A level change starts an async load of that level's
 * background-set prefab. It then applies the prefab's fixed-UI sprite, hands the set to the
 * background changer and plays the stage music.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CanvasGameUi : MonoBehaviour
{
    private const float MiniPlayerStart = 25.0f;
    /// <summary>
    /// Anchored x of the mini player at progress rate 0 and at rate 1.
    /// </summary>
    private const float MiniPlayerEnd = 850.0f;
    private const float ImageCoinOffset = 42f;
    public Slider slider;
    public GameObject mainCamera;   // Reference to the main camera
    private float endPosition;
    [SerializeField]
    public Text _TextScore;
    [SerializeField]
    private Text _TextCoin;
    [SerializeField]
    private Image _SliderBg;
    [SerializeField]
    private GameBgChanger _BgChanger;
    [SerializeField]
    public Image _FixedUI;
    [SerializeField]
    private RectTransform _ImageCoin;
    private int stageColor;

    private int _ScoreOld = 0;
    private int _CoinOld = 0;
    private float _DistRateOld = 0;
    /// <summary>
    /// Starts as enum value 0, so a level already equal to 0 at startup triggers no load.
    /// </summary>
    private StageManager.LevelId _LvOld = 0;
    private RectTransform _MiniPlayer;
    private float _ImageCoinBasePosX;
    /// <summary>
    /// Indexed by the level cast to int, so entry order must follow the LevelId values.
    /// </summary>
    private string[] PathBgSet = new string[]{ "BgSetEasy", "BgSetNormal", "BgSetHard" };

    void Awake()
    {
        _MiniPlayer = slider.transform.Find("MiniPlayer").GetComponent<RectTransform>();
        // Captured once so the digit shift in Update is measured from the layout position and
        // never accumulates.
        _ImageCoinBasePosX = _ImageCoin.anchoredPosition.x;
    }

	void Start ()
    {
        slider.value = 0;                                   // Slider value starts at 0
	}
	void Update ()
    {
        int iScore = Singleton<GameManager>.Instance.Score;
        // Only a higher score redraws the text; a lower value keeps the previous display.
        if (iScore > _ScoreOld) {
            _TextScore.text = string.Format("{0}m", iScore);
            _ScoreOld = iScore;
        }
        int iCoinTotal = Singleton<GameManager>.Instance.CoinTotal;
        if (iCoinTotal != _CoinOld) {
            _TextCoin.text = string.Format("{0}", iCoinTotal);
            _CoinOld = iCoinTotal;
            // Shift the coin icon left by one offset per extra digit: 10 to 99 gives 1 (42 px),
            // 100 to 999 gives 2 (84 px), and 0 to 9 gives 0, which puts the icon back in place.
            int nr = (iCoinTotal == 0) ? 0 : (int)Mathf.Log10(iCoinTotal);
            Vector2 pos = _ImageCoin.anchoredPosition;
            pos.x = _ImageCoinBasePosX - ImageCoinOffset * nr;
            _ImageCoin.anchoredPosition = pos;
        }
        float distRate = Singleton<StageManager>.Instance.LevelRate;
        if (distRate != _DistRateOld) {
            slider.value = distRate;
            _DistRateOld = distRate;
            // Mini Player
            Vector2 pos = _MiniPlayer.anchoredPosition;
            // Example: a rate of 0.5 gives 25 + 0.5 * 825 = 437.5. Lerp clamps the rate to 0..1.
            pos.x = Mathf.Lerp(MiniPlayerStart, MiniPlayerEnd, distRate);
            _MiniPlayer.anchoredPosition = pos;
        }
        StageManager.LevelId lv = Singleton<StageManager>.Instance.Level;
        if (lv != _LvOld) {
            _LvOld = lv;
            StartCoroutine(LoadPrefab());       // UI Background Change
            // Play sound effect corresponding to the stage
            Singleton<SoundManager>.Instance.PlayStageBgm();
        }
    }

    private IEnumerator LoadPrefab() {
        ResourceRequest req = Resources.LoadAsync<GameObject>(PathBgSet[(int)_LvOld]);
        while (!req.isDone) {
            yield return null;
        }
        // The instance exists only to read its PrefabBgSet and is destroyed once the data has been
        // passed on.
        GameObject go = Instantiate<GameObject>(req.asset as GameObject);
        PrefabBgSet bgSet = go.GetComponent<PrefabBgSet>();
        _FixedUI.sprite = bgSet.FixUI;
        _BgChanger.Change(_LvOld, bgSet);
        Destroy(go);

        // Each load that reaches Hard lowers the fixed UI by another 100 px from its current
        // position.
        if (_LvOld == StageManager.LevelId.Hard) {
            Vector2 pos = _FixedUI.GetComponent<RectTransform>().anchoredPosition;
            pos.y -= 100f;
            _FixedUI.GetComponent<RectTransform>().anchoredPosition = pos;
        }
    }
}
