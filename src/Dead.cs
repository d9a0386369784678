using UnityEngine;

public class Dead : MonoBehaviour {
	public GameObject hit;

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {

	}

	/// <summary>
	/// 敵に当たって死んだ時のエフェクトだよ★
	/// </summary>
	void OnCollisionEnter2D(Collision2D collision)
	{
		//タグがデッドだったら
		if (collision.gameObject.tag == "Dead") {
			// Dead() is not called again once the player is dead.
			if (GameObject.FindWithTag ("Player").GetComponent<Player> ().state != Player.StateDead) {
				GameObject.FindWithTag ("Player").GetComponent<Player> ().Dead ();
				foreach (ContactPoint2D point in collision.contacts) {
					// If the hit prefab carries the "Hit" tag, only the first contact spawns an
					// effect. Later ones find it and skip.
					GameObject[] hits = GameObject.FindGameObjectsWithTag ("Hit"); 
					if (hits.Length == 0) {
						GameObject hitEffect = Instantiate (hit);
						hitEffect.transform.position = new Vector3 (point.point.x, point.point.y, 0);
					}
				}
			}
		}
			
	}

}
