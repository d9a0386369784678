/*
 * Scrolls this object right by a fixed 0.01 units on every physics step, leaving y and z
 * unchanged.
 */
using UnityEngine;
using UnityEngine.UI;

public class CameraBack : MonoBehaviour
{
    private float speed = 0.01f;

	// Use this for initialization
	void Start () {
		
	}

    void FixedUpdate()
    {
        transform.position = new Vector3(transform.position.x + speed, transform.position.y, gameObject.transform.position.z);
    }
}
