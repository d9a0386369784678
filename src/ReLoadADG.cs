/*
 * Retries loading one of two rectangle ads after an ad callback reports trouble: a failed receive
 * retries after 1 second, and a filler, the error limit or a missing connection retries after 10.
 * reLoadAdg acts only when the network is reachable, and it picks the ad by an id string in the
 * callback message; any other message does nothing.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ReLoadADG : MonoBehaviour {

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}


	// 指定時間待機して任意の処理を行うメソッド
	private IEnumerator DelayMethod(float waitTime, System.Action action) 
	{
		// 指定時間待機
		yield return new WaitForSeconds(waitTime);
		// 任意の関数を実行する
		action();
	}

	void ADGReceiveAd(string str){
		//広告取得成功[成功コールバック]
	}
	void ADGFailedToReceiveAd(string str){
		//広告取得失敗[失敗時コールバック]
		StartCoroutine(DelayMethod(1f, () => {
			reLoadAdg(str);
		}));
	}

	void ADGReceiveFiller(string str){
		//フィラー広告を受信[フィラー受信時コールバック]
		StartCoroutine(DelayMethod(10f, () => {
			reLoadAdg(str);
		}));
	}

	void ADGExceedErrorLimit(string str){
		//連続エラー回数が表示上限に達した。[指定エラー回数表示上限オーバー時コールバック]
		StartCoroutine(DelayMethod(10f, () => {
			reLoadAdg(str);
		}));
	}

	void ADGNeedConnection(string str){
		//ネットワーク疎通に失敗した。[ネットワーク疎通失敗コールバック]
		StartCoroutine(DelayMethod(10f, () => {
			reLoadAdg(str);
		}));
	}

	private void reLoadAdg(string str){

		if(Application.internetReachability != NetworkReachability.NotReachable){

			if(str.Contains("51366")){
				AdRectanglePause.Load();
				return;
			}
			if(str.Contains("51367")){
				AdRectangleGotap.Load();
				return;
			}
		}
	}
}
