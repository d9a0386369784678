/*
 * Restores a saved position at start. A PlayerPrefs string "x:y" moves the camera to x, keeping
 * its own y and z, and moves the player to (x, y), taking z from the camera. A saved "0" leaves
 * both where they are.
 */
using UnityEngine;

public class ContinuePoint : MonoBehaviour {
	GameObject continuePointList;
	GameManager gameManager;
	public Transform cameraMainTransform;
	public Transform plaeyerTransform;

	// Use this for initialization
	private void Start () {

		if (PlayerPrefs.HasKey ("ContinuePoint"))
		{
			string savedPoint = PlayerPrefs.GetString ("ContinuePoint");
			if (!System.Object.Equals(savedPoint, "0")) {
				// The string is split on ':', so for example "12.5:3" gives x = 12.5 and y = 3.
				string[] spArray = savedPoint.Split (":"[0]);
				float x = float.Parse (spArray [0]);
				float y = float.Parse (spArray [1]);
				
				cameraMainTransform.position = new Vector3 (x, cameraMainTransform.position.y, cameraMainTransform.position.z);
				plaeyerTransform.position = new Vector3 (x, y, cameraMainTransform.position.z);
				
			}

		}


		if (PlayerPrefs.HasKey ("ContinuePoint")) {
			for (int i = 0; i < transform.childCount; i++) {
				Transform child = transform.GetChild (i);

			}
		}
		
	}
	
	// Update is called once per frame
	private void Update () {
		
	}
}
