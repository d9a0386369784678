/*
 * On any trigger entry, moves the Player-tagged object to 0.6 units above this object, keeping its
 * x and z.
 */
using UnityEngine;

public class colUp : MonoBehaviour
{
	void OnTriggerEnter2D(Collider2D collision)
	{
		Transform t = GameObject.FindGameObjectWithTag ("Player").GetComponent<Transform> ();
		t.position = new Vector3 (t.position.x, transform.position.y + 0.6F, t.position.z);

	}
}
