/*
 * Holds the Atom sound sources for sound effects and BGM, and uses them for scene music, mute, and
 * the death, goal and continue cues. Start creates the SoundManager, applies the saved mute
 * setting and starts BGM based on the active scene's name. SceneMove either loads a scene or sends
 * share text, through the move coroutine. Mute stores its setting in PlayerPrefs, and Start reads
 * it back on the next load. The Android helpers scan the installed applications for an exact
 * package name.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;
using System.Collections.Generic;
using UnityEngine.UI;

public class CriManager : MonoBehaviour
{
	public CriAtomSource atomSource_SE_button;
	public CriAtomSource atomSource_SE_jump;
	public CriAtomSource atomSource_SE_pouse;

	public CriAtomSource atomSource_BGM_title;
	public CriAtomSource atomSource_BGM_select;
	public CriAtomSource atomSource_BGM_play;
	public CriAtomSource atomSource_BGM_dead;
	public CriAtomSource atomSource_BGM_goal;

	//現在設定している音量
	int muteSet;

	//Twitter連携
	private const string TWITTER_URL1 = "http://games.example/chosenjo/";
	private const string TWITTER_URL2 = "https://t.co/0zhNqTlVh5";
	private string shareURL = "https://goo.gl/TKyMDb";

	//首を横に曲げてハハッてなる奴初回だけ表示するように
	private static bool IsFirst = false;

	private void Start()
	{
		// The SoundManager must exist before mute runs, because mute calls its SetSoundVolume.
		SoundManager.CreateInstance();

		//現在音量設定を読み込んでCMに反映
		muteSet = PlayerPrefs.GetInt("mute", 0);
		
		// Any nonzero saved value counts as muted, and mute writes back only 0 or 1.
		if (muteSet == 0)
		{
			mute(false);
		}
		else
		{
			mute(true);
		}

		//鳴らしたときにほかの音もキャンセルしちゃうのを防ぐ
		atomSource_SE_button.androidUseLowLatencyVoicePool = true;
		atomSource_SE_jump.androidUseLowLatencyVoicePool = true;
		atomSource_SE_pouse.androidUseLowLatencyVoicePool = true;
		// On Title, the SoundManager BGM is stopped before the title cue plays. Stage and Game
		// share PlayStageBgm, and Select starts nothing here.
		switch (SceneManager.GetActiveScene().name)
		{
            case "Title":
                //ゲーム終了画面からロード
		        Singleton<SoundManager>.Instance.StopBgm(-1, 0.1f);
		        atomSource_BGM_title.Play();
                break;
            case "Select":
                break;
            case "Stage":
            case "Game":
                Singleton<SoundManager>.Instance.PlayStageBgm();
                break;
            default:
                break;
		}
	}

	/// <summary>
	/// アプリURL
	/// </summary>
	private string APP_LINK_URL()
	{
		return "https://play.google.com/store/apps/details?id=com.newapp.eggpeople";
	}

	public void OnApp()
	{
		Application.OpenURL(APP_LINK_URL());
	}

	public void playSEbutton()
	{
		atomSource_SE_button.Play();
	}

	public void playSEjump()
	{
		atomSource_SE_jump.Play();
	}

	/// <summary>
	/// シーン名が渡されたらシーンをロード
	/// </summary>
	/// <param name="scene">シーン名(ここにゲームオーバー時のツイート渡す用文言とか入れてもいいかもしれない)</param>
	public void SceneMove(string scene)
	{
		// The coroutine is started by name and runs up to its first yield right away, so the load
		// or share request is made before the sound and popup below.
		StartCoroutine("move", scene);
		if (scene == "Game")
		{
			//ゲームスタート
			Singleton<SoundManager>.Instance.PlaySe(SoundManager.Se.Start);
		    // IsFirst is static, so it survives scene loads and the popup appears once per app
		    // run.
		    if (!IsFirst)
		    {
                Debug.Log("LiveOps");
		        Singleton<NewAdManager>.Instance.ShowLiveOpsPopUp();
                IsFirst = true;
            }
        }
	}

	void OnApplicationFocus(bool focusFlag)
	{
		// Each listed source is paused when focus is lost and resumed when it returns.
		atomSource_SE_button.Pause(!focusFlag);
		atomSource_SE_jump.Pause(!focusFlag);
		atomSource_SE_pouse.Pause(!focusFlag);
		atomSource_BGM_title.Pause(!focusFlag);
		atomSource_BGM_select.Pause(!focusFlag);
		atomSource_BGM_dead.Pause(!focusFlag);
		atomSource_BGM_goal.Pause(!focusFlag);
	}

	/// <summary>
	/// 死んだときのツイート作ってあげる君
	/// </summary>
	private IEnumerator move(string scene)
	{
		// Time is set back to normal before loading, so the next scene doesn't start with time
		// paused.
		Time.timeScale = 1f;

		if (scene != null)
		{
			switch (scene)
			{
				case "Title":
					SceneManager.LoadScene("Title");
					break;
				case "Select":
					SceneManager.LoadScene("Select");
					break;
				case "Game":
					SceneManager.LoadScene("Game");
					break;
				// Each of the codes "200" to "231" loads the scene "Stage" plus that code, so
				// "205" loads "Stage205". A string that matches no case does nothing.
				case "200":
				case "201":
				case "202":
				case "203":
				case "204":
				case "205":
				case "206":
				case "207":
				case "208":
				case "209":
				case "210":
				case "211":
				case "212":
				case "213":
				case "214":
				case "215":
				case "216":
				case "217":
				case "218":
				case "219":
				case "220":
				case "221":
				case "222":
				case "223":
				case "224":
				case "225":
				case "226":
				case "227":
				case "228":
				case "229":
				case "230":
				case "231":
					SceneManager.LoadScene("Stage" + scene);
					break;
				case "shareTitle":
					string shareTitle = "これもまた無理ゲーやな\n#ジョンレノの挑戦状\n【DL】" + TWITTER_URL1 + "\n" + TWITTER_URL2;
					Singleton<NewAdManager>.Instance.RequestTwitter(shareTitle);
					break;
				case "shareGameOver":
					// The share text starts with the current score from GameManager.
					string shareGameOver = Singleton<GameManager>.Instance.Score + "m突破やな" + "\n" + "#ジョンレノの挑戦状" + "\n" + "【DL】" + TWITTER_URL1 + "\n" + TWITTER_URL2;
					Singleton<NewAdManager>.Instance.RequestTwitter(shareGameOver);
					break;
			}
		}

		yield return null;
	}

	/// <summary>
	/// ミュート処理
	/// </summary>
	public void mute(bool mute)
	{
		// The setting is saved before it is applied, so Start in a later scene can restore it.
		PlayerPrefs.SetInt("mute", mute ? 1 : 0);

		if (mute)
		{
			atomSource_SE_button.volume = 0f;
			atomSource_SE_jump.volume = 0f;
			atomSource_SE_pouse.volume = 0f;
			atomSource_BGM_title.volume = 0f;
			atomSource_BGM_select.volume = 0f;
			atomSource_BGM_dead.volume = 0f;
			atomSource_BGM_goal.volume = 0f;
			// The select scene's camera has an AudioSource, which is muted along with the Atom
			// sources when present.
			if (GameObject.FindWithTag("MainCameraSelect") != null)
			{
				GameObject.FindWithTag("MainCameraSelect").GetComponent<AudioSource>().mute = true;
			}
		}
		else if (!mute)
		{
			atomSource_SE_button.volume = 1f;
			atomSource_SE_jump.volume = 1f;
			atomSource_SE_pouse.volume = 1f;
			// When unmuted, the title BGM plays at half volume and the other listed sources play
			// at full volume.
			atomSource_BGM_title.volume = 0.5f;
			atomSource_BGM_select.volume = 1f;
			atomSource_BGM_dead.volume = 1f;
			atomSource_BGM_goal.volume = 1f;
			if (GameObject.FindWithTag("MainCameraSelect") != null)
			{
				GameObject.FindWithTag("MainCameraSelect").GetComponent<AudioSource>().mute = false;
			}
		}

		// タイトルの音楽ポーズ＆再開
		atomSource_BGM_title.Pause(mute);

		SoundManager sm = Singleton<SoundManager>.Instance;
		// mute can be called without a SoundManager. In that case only the Atom sources and the
		// camera change.
		if (sm == null)
			return;

		sm.SetSoundVolume(mute);

	}

	public void Dead()
	{
		// The stage BGM is stopped through SoundManager before the death cue plays.
		Singleton<SoundManager>.Instance.StopBgm(-1, 1f);
		atomSource_BGM_dead.Play();
	}

	public void Clear()
	{
		atomSource_BGM_goal.Play();
	}

	public void Continue()
	{
		Singleton<SoundManager>.Instance.PlayStageBgm();
	}

	public void Pause(bool pause)
	{
		if (pause)
		{
			atomSource_SE_pouse.Play();
		}
		else if (!pause)
		{
			atomSource_SE_pouse.Play();
		}
	}

	/// <summary>
	/// パッケージがインストールされているかどうか
	/// </summary>
	/// <param name="packageName">パッケージ名</param>
	/// <returns></returns>
	private bool CheckInstalledPackage(string packageName)
	{
		// インストールされているかどうか
		var isInstalled = false;

		// The thread is attached and a local frame is pushed, and the frame is popped in finally
		// so that Java local references are freed even when a call throws.
		AndroidJNI.AttachCurrentThread();

		// スレッドのフレームスタックにラベルを挿入127までしかネストできない
		AndroidJNI.PushLocalFrame(0);

		try
		{
			using (var CUnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer")) {
				using (var AOCurrent = CUnityPlayer.GetStatic<AndroidJavaObject> ("currentActivity")) {
					using (var AOPackageManager = AOCurrent.Call<AndroidJavaObject> ("getPackageManager", new object[0])) {
						// The installed applications are read one by one through GetPackageName,
						// which pushes and pops its own nested frame for each entry.
						using (var outer = AOPackageManager.Call<AndroidJavaObject> ("getInstalledApplications", new object[] {0}))
						{
							var count = outer.Call<int>("size", new object[0]);
							for (int i = 0; i < count; i++)
							{
								var pkgName = GetPackageName(outer, i);
								// The match must be exact. Empty names, which GetPackageName
								// returns on failure, are skipped.
								if (!string.IsNullOrEmpty(pkgName) && packageName.Equals(pkgName))
								{
									isInstalled = true;
									break;
								}
							}
						}
					}
				}
			}
		}
		catch (System.Exception)
		{
			// Unityのインターフェースはちょっとラッパークラスが古いみたいだから、クラッシュ防止にTry-Catchで囲っとけ
		}
		finally
		{
			AndroidJNI.PopLocalFrame(System.IntPtr.Zero);
		}

		return isInstalled;
	}

	/// <summary>
	/// パッケージ名の取得
	/// </summary>
	/// <param name="joApplicationInfoList">アプリケーション情報</param>
	/// <param name="index">パッケージ（添字）</param>
	/// <returns>パッケージ名</returns>
	private string GetPackageName(AndroidJavaObject joApplicationInfoList, int index)
	{
		//戻り値のセッティング
		var packageName = string.Empty;

		AndroidJNI.AttachCurrentThread();

		// スレッドのフレームスタックにラベルを挿入127までしかネストできない
		AndroidJNI.PushLocalFrame(0);

		try
		{
			using (var joApplicationInfo = joApplicationInfoList.Call<AndroidJavaObject>("get", new object[]{index}))
			{
				packageName = joApplicationInfo.Get<string>("packageName");
			}
		}
		catch (System.Exception)
		{
			// The return still goes through finally, so the frame is popped before the empty
			// string comes back.
			return string.Empty;
		}
		finally
		{
			AndroidJNI.PopLocalFrame(System.IntPtr.Zero);
		}

		return packageName;
	}
}
