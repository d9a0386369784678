using UnityEngine;
using UnityEngine.UI;

public class Coin : MonoBehaviour
{
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}

	void OnTriggerEnter2D(Collider2D collision)
	{
		// A hidden sprite marks a coin already taken.
		if (collision.tag.Equals("Player") && GetComponent<SpriteRenderer> ().enabled) {
			Singleton<GameManager>.Instance.GetCoin();
			// Only the sprite is hidden, not the object, so the optional Effect child can still
			// play.
			GetComponent<SpriteRenderer> ().enabled = false;
			Transform effect = transform.Find("Effect");
			if (effect != null)
				effect.gameObject.SetActive (true);
			Singleton<SoundManager>.Instance.PlaySe (SoundManager.Se.Coin);
		}
	}
}
