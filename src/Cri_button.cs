using UnityEngine;

public class Cri_button : MonoBehaviour {

    public CriAtomSource atomSource;

    // Use this for initialization
    void Start () {
    
    }
    
    // Update is called once per frame
    void Update () {
        
    }

	public void playSE(){

		// Set before each Play so this sound uses the low-latency pool on Android.
		atomSource.androidUseLowLatencyVoicePool = true;
		atomSource.Play ();

	}
}
