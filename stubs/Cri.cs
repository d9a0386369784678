// Stand-in for the CRI ADX2 sound middleware's CriAtomSource: the members the game calls. It
// plays nothing; it prints what it is asked to play and its volume.
using UnityEngine;

public class CriAtomSource : MonoBehaviour
{
    private bool _Paused;

    public bool androidUseLowLatencyVoicePool;
    public float volume = 1f;

    public void Play()
    {
        Debug.Log(string.Format("CRI {0} play (volume {1})", name, volume));
    }

    public void Pause(bool sw)
    {
        if (sw != _Paused) Debug.Log(string.Format("CRI {0} {1}", name, sw ? "paused" : "resumed"));
        _Paused = sw;
    }
}
