/*
 * Spins the object around Z at 60 degrees per second after a game camera first renders it,
 * starting from a fixed angle set in Start. _IsReverse selects both the start angle (-60 or 240
 * degrees) and the direction of the spin.
 */
using UnityEngine;

public class RotationBlock : MonoBehaviour {


	[SerializeField]
	private bool _IsReverse;

	private const float Speed = 60f;
	private const float DefaultAngle = 60f;

	private bool _IsVisible = false;

	private void Start ()
	{
		transform.localEulerAngles = new Vector3(0f,0f,_IsReverse ? -DefaultAngle : DefaultAngle * 4f);
	}

	void Update ()
	{
		if (_IsVisible) {
			// Reverse spins at +60 degrees per second and the default spins at -60.
			var rotationOffset = _IsReverse ? DefaultAngle : -DefaultAngle;
			transform.Rotate(0,0,rotationOffset * Time.deltaTime);
			// The local position is reset to zero every frame, so the object stays at its parent's
			// origin while it spins.
			transform.localPosition = Vector3.zero;
		}
	}

	void OnWillRenderObject()
	{
		if (_IsVisible == false && Camera.current.cameraType == CameraType.Game)
		{
			this._IsVisible = true;
			
		}
	}
}
