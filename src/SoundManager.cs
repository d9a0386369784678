/*
 * Plays pooled background music and sound effects from one object that survives scene loads. Awake
 * builds AudioSource pools from the inspector arrays; the order of the PoolBgm and PoolSe entries
 * maps them onto the Bgm and Se enum values. Music switches between two BgmData slots, so one
 * track can fade out while the next fades in. PlayBgm and StopBgm only set the fade state, and
 * UpdateBgm applies the curve to the volume each frame. A sound effect takes the first idle source
 * in its pool and returns that source's index, which StopSe and PlayingSe use to find it later.
 */
using UnityEngine;
using System.Collections.Generic;

public class SoundManager : Singleton<SoundManager>
{
    /// <summary>
    /// Num is the number of sources made for the clip, so up to Num copies of it can play at the
    /// same time.
    /// </summary>
    [System.Serializable]
    public class SoundPool
    {
        public AudioClip Clip;
        public int Num;
    }

    /// <summary>
    /// Fade state for one music slot; a null Source means the slot has not been used yet.
    /// </summary>
    private class BgmData
    {
        public float FadeTimer { get; set; }
        public float FadeTimerMax { get; set; }
        public VolumeFade VolFade { get; set; }
        public float CurveTimer { get; set; }
        public AudioSource Source { get; set; }
    }

    public enum Bgm
    {
        /// <summary>
        /// None means nothing is playing; Stage1 starts at 0 and matches the first PoolBgm entry.
        /// </summary>
        None = -1,
        Stage1,
        Stage2,
        Stage3,
        Stage4,
    }

    public enum Se
    {
        Voice,
        Coin,
        Start,
    }

    private enum VolumeFade
    {
        None,
        In,
        Out,
    }

    /// <summary>
    /// Evaluated with fade progress from 0 to 1, and its output scales the music volume.
    /// </summary>
    [SerializeField]
    public AnimationCurve BgmCurve;

    public SoundPool[] PoolBgm;
    public SoundPool[] PoolSe;

    /// <summary>
    /// Which of the two _BgmData slots holds the current track, 0 or 1.
    /// </summary>
    private int _CurrentBgmIndex = 0;
    /// <summary>
    /// Counted down toward zero by UpdateSe while it is positive.
    /// </summary>
    private float _ElecInterval = 0.0f;

    private readonly string NameBgmObj = "Bgm";
    private readonly string NameSeObj = "Se";

    /// <summary>
    /// PlayBgm only ever uses the first source of each list.
    /// </summary>
    private Dictionary<Bgm, List<AudioSource>> _Bgm = new Dictionary<Bgm, List<AudioSource>>();
    private Dictionary<Se, List<AudioSource>> _Se = new Dictionary<Se, List<AudioSource>>();
    /// <summary>
    /// Two slots let the outgoing track fade out while the incoming one fades in.
    /// </summary>
    private BgmData[] _BgmData = new BgmData[2];

    /// <summary>
    /// 現在のBGM
    /// </summary>
    private Bgm _PlayingBgm = Bgm.None;
    public Bgm PlayingBgm { get { return this._PlayingBgm; } }

    private float _DefaultBgmVolume = 1.0f;

    // BGM（コンフィグ）
    public float BgmConfigVolume { get; set; }

    /// <summary>
    /// 動画再生中かどうか
    /// </summary>
    public bool IsPlayingVideo { get; set; }

    /// <summary>
    ///  BGMを再生中かどうか
    /// </summary>
    public bool IsPlayingBgm { get { return this._PlayingBgm != Bgm.None; } }

    /// <summary>
    /// ミュートかどうか
    /// </summary>
    public bool IsMute { get; set; }

    void Awake()
    {
        // Any copy other than the one Instance returns destroys itself, so a second prefab loaded
        // with a new scene does not duplicate the sounds.
        if (this != Singleton<SoundManager>.Instance)
        {
            Destroy(this.gameObject);
            return;
        }

        DontDestroyOnLoad(this.gameObject);

        for (var i = 0; i < this._BgmData.Length; ++i)
        {
            this._BgmData[i] = new BgmData();
        }

        // プーリング
        var bgm = Bgm.Stage1;
        var bgmRoot = this.transform.Find(NameBgmObj);
        // Keys are given in array order starting at Stage1; for example, the third PoolBgm entry
        // becomes Stage3.
        foreach (var pool in this.PoolBgm)
        {
            var list = new List<AudioSource>();
            for (var i = 0; i < pool.Num; ++i)
            {
                var source = bgmRoot.gameObject.AddComponent<AudioSource>();
                // Each source gets its own instantiated copy of the clip.
                source.clip = Instantiate(pool.Clip);
                source.playOnAwake = false;
                source.loop = true;
                list.Add(source);
            }
            this._Bgm.Add(bgm++, list);
        }

        var se = Se.Voice;
        var seRoot = this.transform.Find(NameSeObj);
        Debug.Log(seRoot);
        // Effect sources keep their loop setting until PlaySe or PlaySeLoop sets it at play time.
        foreach (var pool in this.PoolSe)
        {
            var list = new List<AudioSource>();
            for (var i = 0; i < pool.Num; ++i)
            {
                var source = seRoot.gameObject.AddComponent<AudioSource>();
                source.clip = Instantiate(pool.Clip);
                source.playOnAwake = false;
                list.Add(source);
            }
            this._Se.Add(se++, list);
        }
    }

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        // The music volume is worked out before effects each frame.
        this.UpdateBgm();
        this.UpdateSe();
    }

    /*------------------------------------*/
    /// <summary>
    /// インスタンスを作成
    /// </summary>
    /*------------------------------------*/
    public static void CreateInstance()
    {
        // The prefab is loaded only when no SoundManager is found; its Awake then marks it
        // DontDestroyOnLoad.
        if (Singleton<SoundManager>.Instance == null)
        {
            var prefab = Resources.Load<GameObject>("SoundManager");
            var obj = Instantiate(prefab);
            obj.name = "SoundManager";
        }
    }

    /// <summary>
    /// BGM再生
    /// </summary>
    /// <param name="bgm"></param>
    public void PlayBgm(Bgm bgm, float time = 1.0f)
    {
        // 鳴らすものがなしなら終了
        if (bgm == Bgm.None)
        {
            // None is ignored here; StopBgm is how the music is stopped.
            return;
        }

        // 鳴っているものと同じなら終了
        if (this._PlayingBgm == bgm)
        {
            // Asking for the track that is already playing does nothing, so this can be called
            // repeatedly.
            return;
        }

        // 現在のBGMの終了
        if (this._BgmData[this._CurrentBgmIndex].Source != null && this._BgmData[this._CurrentBgmIndex].Source.isPlaying)
        {
            // The outgoing slot always fades over one second, whatever time was passed in. The
            // index then moves to the other slot, 0 to 1 or 1 to 0.
            this.StopBgm(this._CurrentBgmIndex, 1.0f);
        }

        // インデックス切り替え
        this._CurrentBgmIndex = (int)Mathf.Repeat(this._CurrentBgmIndex + 1, this._BgmData.Length);

        // 現在のインデックス上の音源が残っていたら止める
        if (this._BgmData[this._CurrentBgmIndex].Source != null && this._BgmData[this._CurrentBgmIndex].Source.isPlaying)
        {
            // The slot being reused may still be fading out from an earlier switch, so it is cut
            // off at once.
            this._BgmData[this._CurrentBgmIndex].Source.Stop();
        }

        this._PlayingBgm = bgm;
        var data = this._BgmData[this._CurrentBgmIndex];
        // A slot of two may still hold this same source from a recent switch, which the loop below
        // handles.
        data.Source = this._Bgm[bgm][0];
        // A slot still fading out this same source lets go of it, so that fade cannot stop the new
        // play.
        foreach (var other in this._BgmData)
        {
            if (other != data && other.Source == data.Source)
            {
                other.Source = null;
            }
        }
        data.Source.Play();
        // With a fade time, play starts from silence and UpdateBgm raises the volume. For example,
        // with time 1, the curve is evaluated at 0.5 after half a second.
        if (time > 0)
        {
            data.Source.volume = 0;
            data.CurveTimer = 0f;
            data.VolFade = VolumeFade.In;
            data.FadeTimer = 0.0f;
            data.FadeTimerMax = time;
        }
        else
        {
            // With no fade time, the track starts at full volume times the config volume.
            data.Source.volume = this._DefaultBgmVolume * this.BgmConfigVolume;
        }
    }

    public void StopBgm(int index = -1, float time = 1.0f)
    {
        // A negative index means stop the current track and clear _PlayingBgm. PlayBgm passes a
        // slot index instead, so its new track stays recorded.
        if (index < 0)
        {
            this._PlayingBgm = Bgm.None;
            index = this._CurrentBgmIndex;
        }

        var data = this._BgmData[index];
        if (time > 0)
        {
            data.CurveTimer = 0f;
            // UpdateBgm advances this fade and stops the source once FadeTimer reaches
            // FadeTimerMax.
            data.VolFade = VolumeFade.Out;
            data.FadeTimer = 0.0f;
            data.FadeTimerMax = time;
        }
        else
        {
            data.Source.Stop();
        }
    }

    public void PauseBgm()
    {
        if (this._PlayingBgm == Bgm.None)
        {
            return;
        }

        // Only the current slot is paused; a slot still fading out keeps playing.
        this._BgmData[this._CurrentBgmIndex].Source.Pause();
    }

    public void ResumeBgm()
    {
        if (this._PlayingBgm == Bgm.None)
        {
            return;
        }

        this._BgmData[this._CurrentBgmIndex].Source.UnPause();
    }


    /// <summary>
    /// SE再生
    /// </summary>
    /// <param name="type"></param>
    public int PlaySe(Se type)
    {
        if (this.IsMute)
        {
            // While muted, no effect plays, and -1 is returned as if none were free.
            return -1;
        }

        try
        {


            // An Se with no pool throws KeyNotFoundException here; the catch turns it into -1.
            var list = this._Se[type];
            int index = 0;
            foreach (var source in list)
            {
                // The first idle source wins. For example, with Num 3 and sources 0 and 1 busy,
                // index 2 plays and 2 is returned; with all three busy, -1 is returned and nothing
                // plays.
                if (source.isPlaying == false)
                {
                    // The loop flag is cleared because PlaySeLoop may have set it on this source
                    // earlier.
                    source.loop = false;
                    source.Play();
                    return index;
                }
                ++index;
            }
        }
        catch (System.Exception e)
        {

        }



        return -1;
    }

    public int PlaySeLoop(Se type)
    {
        if (this.IsMute)
        {
            return -1;
        }

        try
        {


            var list = this._Se[type];
            int index = 0;
            foreach (var source in list)
            {
                if (source.isPlaying == false)
                {
                    // PlaySe clears the flag again when it reuses this source for a one-shot.
                    source.loop = true;
                    // The returned index is needed later, because a looping source only ends
                    // through StopSe.
                    source.Play();
                    return index;
                }
                ++index;
            }
        }
        catch (System.Exception e)
        {

        }


        return -1;
    }

    public void StopSe(Se type, int index)
    {
        // A -1 from PlaySe or PlaySeLoop is ignored, so callers can pass it back unchecked.
        if (index < 0)
        {
            return;
        }

        try
        {


            // An unknown type or an index out of range throws here and is swallowed by the catch.
            var list = this._Se[type];
            var source = list[index];
            source.Stop();
        }
        catch (System.Exception e)
        {

        }
    }

    public bool PlayingSe(Se type, int index)
    {
        // A negative index, an unknown type or an index out of range all report false.
        if (index < 0)
        {
            return false;
        }


        try
        {


            var list = this._Se[type];
            var source = list[index];
            if (source.isPlaying == true)
            {
                return true;
            }
        }
        catch (System.Exception e)
        {

        }

        return false;
    }

    /// <summary>
    /// BGMの更新
    /// </summary>
    private void UpdateBgm()
    {
        // ボリューム
        if (this.IsMute == false)
        {
            // While not muted, this overwrites BgmConfigVolume every frame: 0 during a video,
            // otherwise 1. While muted, the value set by SetSoundVolume is kept.
            this.BgmConfigVolume = this.IsPlayingVideo ? 0f : 1f;
        }

        foreach (var data in this._BgmData)
        {
            if (data.Source == null)
            {
                // Slots never used by PlayBgm are skipped.
                continue;
            }

            // フェード中
            float vol = 0f;
            switch (data.VolFade)
            {
                case VolumeFade.In:
                    data.FadeTimer += Time.deltaTime;
                    // The timer is clamped so the curve input never passes 1. FadeTimerMax is only
                    // set from a positive time, so the division below has a non-zero divisor.
                    if (data.FadeTimer >= data.FadeTimerMax)
                    {
                        data.FadeTimer = data.FadeTimerMax;
                        data.VolFade = VolumeFade.None;
                    }

                    // 下のcaseと計算式は一緒

                    // カーブ設定
                    var volIn = this.BgmCurve.Evaluate(data.FadeTimer / data.FadeTimerMax);
                    // For example, with time 2 and 0.5 seconds passed, the curve is evaluated at
                    // 0.25.
                    vol = volIn * this._DefaultBgmVolume;
                    break;

                case VolumeFade.Out:
                    data.FadeTimer += Time.deltaTime;
                    if (data.FadeTimer >= data.FadeTimerMax)
                    {
                        data.FadeTimer = data.FadeTimerMax;
                        data.VolFade = VolumeFade.None;
                        // The source stops at the end of a fade-out, so a faded slot does not keep
                        // playing silently.
                        data.Source.Stop();
                    }

                    // カーブ設定
                    var volOut = this.BgmCurve.Evaluate(1f - (data.FadeTimer / data.FadeTimerMax));
                    vol = volOut * this._DefaultBgmVolume;
                    break;

                default:

                    // With no fade running, a playing source gets full volume and a stopped one
                    // gets 0.
                    if (data.Source.isPlaying)
                    {
                        vol = this._DefaultBgmVolume;
                    }
                    break;
            }

            // The final volume is the fade volume times the config volume. For example, a curve
            // output of 0.5 with config 1 gives 0.5, and muted gives 0.
            data.Source.volume = vol * this.BgmConfigVolume;
        }
    }

    /// <summary>
    /// SEの更新
    /// </summary>
    private void UpdateSe()
    {
        if (this._ElecInterval > 0.0f)
        {
            // Nothing here acts when the countdown reaches zero; it only stops decreasing.
            this._ElecInterval -= Time.deltaTime;
        }
    }

    /// <summary>
    /// サウンドの設定
    /// </summary>
    /// <param name="isMute"></param>
    public void SetSoundVolume(bool isMute)
    {
        this.IsMute = isMute;
        // Muting sets the config volume to 0, and UpdateBgm then leaves it alone; unmuting sets it
        // back to 1.
        this.BgmConfigVolume = this.IsMute == false ? 1f : 0f;
    }

    //ステージ毎にBGMを鳴らす
    public void PlayStageBgm()
    {
        // Easy, Normal and Hard map to Stage1 to Stage3. Calling again at the same level does
        // nothing, because PlayBgm returns early for the track already playing.
        switch (Singleton<StageManager>.Instance.Level)
        {
            case StageManager.LevelId.Easy:
                this.PlayBgm(Bgm.Stage1, 1.0f);
                break;
            case StageManager.LevelId.Normal:
                this.PlayBgm(Bgm.Stage2, 1.0f);
                break;

            case StageManager.LevelId.Hard:
                this.PlayBgm(Bgm.Stage3, 1.0f);
                break;
        };
    }
}
