/*
 * Shows a frames-per-second readout refreshed about every half second, plus a label that mirrors
 * TraceManager.IsAuto and is flipped by a toggle handler.
 */
using UnityEngine;
using UnityEngine.UI;

public class DebugText : MonoBehaviour {
    //実行間隔[sec]
    const float Interval = 0.5f;

    public Text	text;
    public Text text1;
    //経過時間
    float	_OldTime;
    //総フレーム数
    int		_Frame;
    //フレームレート
    float	_FrameRate;

    void Awake(){
        // Starts hidden, so Start and Update run only once something activates the object.
        gameObject.SetActive(false);
    }

    void Start () {
        _OldTime = Time.realtimeSinceStartup;
        if (text1 != null)text1.text = "Auto " +( TraceManager.IsAuto? "ON":"OFF");
    }
	
	void Update () {

        _Frame++;
        float time = Time.realtimeSinceStartup - _OldTime;
        if (time >= Interval) {
            // Averages over the elapsed window, e.g. 30 frames in 0.5 seconds gives 60.00.
            _FrameRate = _Frame / time;
            text.text = string.Format("FPS:{0:f2}", _FrameRate);
            _OldTime = Time.realtimeSinceStartup;
            _Frame = 0;
        }
    }

    public void OnAutoTrace(){
        TraceManager.IsAuto = !TraceManager.IsAuto;
        text1.text = "Auto " + (TraceManager.IsAuto ? "ON" : "OFF");
    }
}
