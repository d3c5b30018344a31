using UnityEngine;

/// <summary>
/// Turns the device's side tilt into a steering value for tilt control: resultantRotation.x runs
/// from -1 (tilted fully left) to 1 (fully right), reached at maxTilt g; a small dead zone keeps
/// it at exactly 0 when held level, and it follows the tilt at responseSpeed units a second.
/// </summary>
public class AccelerometerControllerPribevo : MonoBehaviour {

	public float maxTilt = 0.5f;
	public float deadZone = 0.05f;
	public float responseSpeed = 6.0f;
	public Vector3 resultantRotation;

	void Update() {
		float tilt = Input.acceleration.x;
		float target = Mathf.Abs(tilt) < deadZone ? 0.0f : Mathf.Clamp(tilt / maxTilt, -1.0f, 1.0f);
		resultantRotation.x = Mathf.MoveTowards(resultantRotation.x, target, responseSpeed * Time.deltaTime);
	}
}
