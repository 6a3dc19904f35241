// Stand-in for the CN Controls joystick: only the members that PlayerController calls.
using UnityEngine;

public class CNJoystick : MonoBehaviour {
	// How far, in pixels, a drag must go to give a full axis.
	const float Radius = 50;
	bool _enabled = true;
	bool _held;
	Vector3 _origin;

	// Notes where a touch goes down.
	void Update () {
		if (!_enabled || !Input.GetMouseButton (0)) {
			_held = false;
		} else if (!_held) {
			_held = true;
			_origin = Input.mousePosition;
		}
	}

	public void EnableJoystic (bool enable) {
		_enabled = enable;
	}

	public float GetAxX () {
		return Drag ().x;
	}

	public float GetAxY () {
		return Drag ().y;
	}

	// The drag from where the touch went down, in radii, kept within the unit circle.
	Vector3 Drag () {
		if (!_enabled || !_held || !Input.GetMouseButton (0))
			return Vector3.zero;
		Vector3 drag = (Input.mousePosition - _origin) * (1 / Radius);
		if (drag.sqrMagnitude > 1)
			drag.Normalize ();
		return drag;
	}
}
