/*
 * Spins the selected car and orbits the camera around it with touch-driven inertia. Each frame, a
 * moving touch adds to three velocities (car yaw, camera pitch, camera yaw), each clamped to its
 * maximum. Each velocity is then applied scaled by deltaTime and decays linearly to exactly zero.
 * When all three are zero, an idle auto-spin ramps up. The GarageScript on the same object
 * supplies CarSelected and CarCylinders, and SetNewCameraPosition sets the anchor for the
 * horizontal limits.
 */
using UnityEngine;

public class GarageCarsRotation : MonoBehaviour {


	public Transform cameraTransform;
	/// <summary>
	/// The idle spin speed in degrees per second. It climbs from 0 toward carAutoRotationSpeed and
	/// drops back to 0 as soon as any manual motion exists.
	/// </summary>
	float carAutoRotationSpeedActual = 0f;
	float carAutoRotationSpeed = 15f;

	float maxCarRotationSpeed = 140f;
	float rotationCarDecreaseX = 40f;
	float touchSpeedMultiplierX = 3f;
	/// <summary>
	/// Car yaw velocity in degrees per second, kept within ±maxCarRotationSpeed. A drag of -10
	/// pixels on x adds 30 to it.
	/// </summary>
	float actualCarRotationX = 0f;


	float maxCameraRotationSpeedY = 100f;
	float rotationCameraDecreaseY = 6f;
	float touchSpeedCameraMultiplierY = 0.5f;
	/// <summary>
	/// These are world-space y bounds for the camera, not offsets.
	/// </summary>
	float limitCameraPositionTop = 3f;
	float limitCameraPositionBottom = 1.3f;
	float actualCameraRotationY = 0f;


	float maxCameraRotationSpeedX = 100f;
	float rotationCameraDecreaseX = 3f;
	float touchSpeedCameraMultiplierX = 0.25f;
	/// <summary>
	/// These are offsets added to originalCameraPosition.x, so the horizontal bounds move with the
	/// anchor set by SetNewCameraPosition.
	/// </summary>
	float limitCameraPositionLeft = -1.5f;
	float limitCameraPositionRight = 1.5f;
	float actualCameraRotationX = 0f;
	Vector3 originalCameraPosition;
	Quaternion originalCameraRotation;
	/// <summary>
	/// Only stored and exposed here; Update never reads it.
	/// </summary>
	public Quaternion OriginalCameraRotation
	{
		get
		{
			return originalCameraRotation;
		}
	}




	GarageScript garageScript;
	void Awake()
	{
		garageScript = gameObject.GetComponent<GarageScript>();
	}


	void Update() {

		// While this guard returns, the velocities are neither applied nor decayed, so any motion
		// resumes where it stopped.
		if(!StatsCars.GetCarBought(garageScript.CarSelected) || GarageScript.IsMainMenu || OptionsMenuController.IsOpen || CanvasDialogDefault.IsOpen){
			return;
		}



		if (Input.touchCount > 0) {
			if (Input.GetTouch (0).phase == TouchPhase.Moved) {
				Vector2 touchDeltaMove = Input.GetTouch (0).deltaPosition;

				//CAR ROTATION
				actualCarRotationX -= touchDeltaMove.x * touchSpeedMultiplierX;
				if (actualCarRotationX > maxCarRotationSpeed) {
					actualCarRotationX = maxCarRotationSpeed;
				} else if (actualCarRotationX < -maxCarRotationSpeed) {
					actualCarRotationX = -maxCarRotationSpeed;
				}


				//CAMERA ROTATION
				actualCameraRotationY -= touchDeltaMove.y * touchSpeedCameraMultiplierY;
				if (actualCameraRotationY > maxCameraRotationSpeedY) {
					actualCameraRotationY = maxCameraRotationSpeedY;
				} else if (actualCameraRotationY < -maxCameraRotationSpeedY) {
					actualCameraRotationY = -maxCameraRotationSpeedY;
				}

				actualCameraRotationX += touchDeltaMove.x * touchSpeedCameraMultiplierX;
				if (actualCameraRotationX > maxCameraRotationSpeedX) {
					actualCameraRotationX = maxCameraRotationSpeedX;
				} else if (actualCameraRotationX < -maxCameraRotationSpeedX) {
					actualCameraRotationX = -maxCameraRotationSpeedX;
				}

			}
		}



		//CAR
		if(actualCarRotationX != 0)
		{
			// With decay 40 per second, a full 140 deg/s spin comes to rest after 3.5 s. The
			// clamps to 0 stop a frame's decay from flipping the sign.
			garageScript.CarCylinders[garageScript.CarSelected].transform.Rotate(0, actualCarRotationX * Time.deltaTime, 0);
			if(actualCarRotationX > 0)
			{
				actualCarRotationX -= rotationCarDecreaseX * Time.deltaTime;
				if(actualCarRotationX < 0)
				{
					actualCarRotationX = 0;
				}
			}
			else if(actualCarRotationX < 0)
			{
				actualCarRotationX += rotationCarDecreaseX * Time.deltaTime;
				if(actualCarRotationX > 0)
				{
					actualCarRotationX = 0;
				}
			}
		}

		//CAMERA VERTICAL
		if(actualCameraRotationY != 0)
		{
			// The bound only cancels motion that pushes further past it, so the camera can still
			// move back inside. The check runs before this frame's rotation, so the camera can
			// overshoot slightly.
			if(cameraTransform.position.y > limitCameraPositionTop && actualCameraRotationY > 0)
			{
				actualCameraRotationY = 0;
			}
			if(cameraTransform.position.y < limitCameraPositionBottom && actualCameraRotationY < 0)
			{
				actualCameraRotationY = 0;
			}

			// Rotating about the camera's own right axis through the car pivot tilts the view up
			// or down around the car.
			cameraTransform.RotateAround(garageScript.CarCylinders[garageScript.CarSelected].transform.position, cameraTransform.right, actualCameraRotationY * Time.deltaTime);
			if(actualCameraRotationY > 0)
			{
				actualCameraRotationY -= rotationCameraDecreaseY * Time.deltaTime;
				if(actualCameraRotationY < 0)
				{
					actualCameraRotationY = 0;
				}
			}
			else if(actualCameraRotationY < 0)
			{
				actualCameraRotationY += rotationCameraDecreaseY * Time.deltaTime;
				if(actualCameraRotationY > 0)
				{
					actualCameraRotationY = 0;
				}
			}
		}

		//CAMERA HORIZONTAL
		if(actualCameraRotationX != 0)
		{
			// A negative velocity is cut once x passes the right bound, and a positive one once x
			// passes the left bound.
			if(cameraTransform.position.x > (originalCameraPosition.x + limitCameraPositionRight) && actualCameraRotationX < 0)
			{
				actualCameraRotationX = 0;
			}
			if(cameraTransform.position.x < (originalCameraPosition.x + limitCameraPositionLeft) && actualCameraRotationX > 0)
			{
				actualCameraRotationX = 0;
			}

			cameraTransform.RotateAround(garageScript.CarCylinders[garageScript.CarSelected].transform.position, Vector3.up, actualCameraRotationX * Time.deltaTime);
			if(actualCameraRotationX > 0)
			{
				actualCameraRotationX -= rotationCameraDecreaseX * Time.deltaTime;
				if(actualCameraRotationX < 0)
				{
					actualCameraRotationX = 0;
				}
			}
			else if(actualCameraRotationX < 0)
			{
				actualCameraRotationX += rotationCameraDecreaseX * Time.deltaTime;
				if(actualCameraRotationX > 0)
				{
					actualCameraRotationX = 0;
				}
			}
		}
		
		//CAR AUTO ROTATION
		if(actualCameraRotationX == 0 && actualCameraRotationY == 0 && actualCarRotationX == 0)
		{
			// The ramp adds 15*0.05 = 0.75 deg/s every second, so the idle spin reaches 15 deg/s
			// about 20 s after all motion stops.
			if(carAutoRotationSpeedActual < carAutoRotationSpeed)
			{
				carAutoRotationSpeedActual += carAutoRotationSpeed * 0.05f * Time.deltaTime;

				if(carAutoRotationSpeedActual > carAutoRotationSpeed)
				{
					carAutoRotationSpeedActual = carAutoRotationSpeed;
				}
			}
			garageScript.CarCylinders[garageScript.CarSelected].transform.Rotate(0, carAutoRotationSpeedActual * Time.deltaTime, 0);
		}
		else
		{
			carAutoRotationSpeedActual = 0f;
		}
	}


	/// <summary>
	/// Zeroing all three velocities lets the idle auto-spin begin its ramp from 0 on the next
	/// frame.
	/// </summary>
	public void ResetMovement()
	{
		actualCameraRotationX = 0f;
		actualCameraRotationY = 0f;
		actualCarRotationX = 0f;
	}

	public void SetCameraRotation(Quaternion _cameraRotation)
	{
		originalCameraRotation = _cameraRotation;
	}

	/// <summary>
	/// Setting a new anchor also stops all motion, so leftover inertia does not carry into the new
	/// position.
	/// </summary>
	public void SetNewCameraPosition(Vector3 _originalPosition)
	{
		originalCameraPosition = _originalPosition;
		ResetMovement();
	}
}
