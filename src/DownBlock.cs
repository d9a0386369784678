/*
 * Makes a block fall once the player lands on it from above. The landing sets move, after which
 * gravity scale 2 applies and Update sets a downward velocity of speed each frame. While the
 * falling player stays in contact, they are pulled down at the same speed. The block is destroyed
 * once it is more than 10 units above or below its starting height.
 */
using UnityEngine;

public class DownBlock : MonoBehaviour {
	bool move;
	float floatY;
	public float speed;

	// Use this for initialization
	void Start () {
		floatY = transform.position.y;

	}
	
	// Update is called once per frame
	void Update () {
		if (move) {
			GetComponent<Rigidbody2D> ().velocity = new Vector3 (0, -speed, 0);
		}
	}

	void FixedUpdate()
	{
		// For example, a block that starts at y = 5 is destroyed below -5 or above 15.
		if (transform.position.y < floatY - 10 || transform.position.y > floatY + 10) {
			Destroy (gameObject);
		}
	}

	void OnCollisionEnter2D(Collision2D collision) {

		if (collision.gameObject.tag.Equals ("Player")) {
			Player p = collision.gameObject.GetComponent<Player> ();

			if (p.GetComponent<Rigidbody2D> ().velocity.y < 0) {
				float top = GetComponent<Transform> ().position.y;
				// It counts as a landing only if the player is falling and their y is above the
				// block's y plus half the player's height.
				if (top + p.sizeY / 2 < p.GetComponent<Transform> ().position.y) {
					move = true;
				}
			}
		}

		if (move) {
			GetComponent<Rigidbody2D> ().gravityScale = 2;
		}
	}

	void OnCollisionStay2D(Collision2D coll)
	{
				//クリボーの背中の甲羅でキャラクターを動かしても踏みつけたことにして、スピードをあげる
		if (coll.gameObject.tag.Equals("Player")) {
			Player p = coll.gameObject.GetComponent<Player> ();


			if (p.GetComponent<Rigidbody2D> ().velocity.y < 0) {
				float top = GetComponent<Transform> ().position.y;
				if (top + p.sizeY / 2 < p.GetComponent<Transform> ().position.y) {
					// The player is snapped onto the top and sped up. The velocity line below then
					// makes any falling player in contact move down at the block's speed, whether
					// or not they are above it.
					p.GetComponent<Transform> ().position = new Vector3 (p.GetComponent<Transform> ().position.x, top + p.sizeY, p.GetComponent<Transform> ().position.z);
					p.setSpeed ();
					move = true;
				}
				p.GetComponent<Rigidbody2D> ().velocity = new Vector3 (p.GetComponent<Rigidbody2D> ().velocity.x, -speed, 0);
			}

		}
	}
}
