using UnityEngine;
using GoogleMobileAds.Api;

public class AdInterstitial : MonoBehaviour 
{
    private static InterstitialAd _Interstitial = null;
    private static AdRequest _Request;

	void Awake () 
	{
		DontDestroyOnLoad (this);

	}

	void Start () 
	{
		AppLovin.InitializeSdk();
		LoadRequest ();
    }

	void Update () 
	{

	}

    //REQUEST NEW AD
    private static void LoadRequest()
    {
        _Interstitial = new InterstitialAd("YOUR_ADMOB_INTERSTITIAL_AD_UNIT_ID");
        _Request = new AdRequest.Builder().Build();
        _Interstitial.LoadAd(_Request);
        // Closing destroys this ad and loads the next, so a later show finds one ready.
        _Interstitial.OnAdClosed += (sender, args) => { _Interstitial.Destroy(); LoadRequest(); };
    }

	//OPEN INTERSTITIAL
	public static void ShowForce()
	{
		// Null until Start runs; if not loaded, it is destroyed and a new request replaces it.
		if (_Interstitial != null && _Interstitial.IsLoaded()) 
		{
			_Interstitial.Show ();
		} 
		else 
		{
			if (_Interstitial != null) _Interstitial.Destroy();
			LoadRequest ();
		}
	}

}
