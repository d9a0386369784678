/*
 * Declares a component that gets trigger-enter events and does nothing with them.
 */
using UnityEngine;

public class ContinuePointTrigger : MonoBehaviour {

	private void OnTriggerEnter (Collider col) {
	}
}
