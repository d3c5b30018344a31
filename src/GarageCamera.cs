/*
 * Moves the garage camera between the car row and the poster in two tweened legs, then tells
 * GarageScript the move has finished. GoToPoster first slides to positionCars over a time that
 * grows with the car index, then moves and turns to positionPoster over 0.75 s. GoToCars runs the
 * reverse, ending at the given per-car camera position. carSelected and actualCarCameraPosition
 * are stored so the completion callbacks can use them.
 */
using UnityEngine;


public class GarageCamera : MonoBehaviour {

	public Transform positionPoster;
	public Transform positionCars;

	int carSelected = 0;

	GarageScript garageScript;
	Vector3 actualCarCameraPosition;

	void Awake()
	{
		// Needs a scene object named GarageManager that has a GarageScript, or the lookup fails
		// here.
		garageScript = GameObject.Find("GarageManager").GetComponent<GarageScript>();
	}

	void Update()
	{
	}

	public void GoToPoster(int _carSelected)
	{
		carSelected = _carSelected;
		// The first leg takes carSelected*0.25 seconds: car 0 takes 0 s and car 4 takes 1 s.
		LeanTween.move(gameObject, positionCars.position, carSelected*0.25f).setEase(LeanTweenType.easeInOutSine).setOnComplete(SecondStepPoster);
	}

	private void SecondStepPoster()
	{
		LeanTween.move(gameObject, positionPoster.position, 0.75f).setEase(LeanTweenType.easeInOutSine).setOnComplete(ArrivedAtPoster);
		// The rotation runs alongside the move, and only the move's completion starts the next
		// step.
		LeanTween.rotate(gameObject, positionPoster.rotation.eulerAngles, 0.75f).setEase(LeanTweenType.easeInOutSine);
	}

	private void ArrivedAtPoster()
	{
		garageScript.DoneTransitionToPoster();
	}

	public void GoToCars(int _carSelected, Vector3 _carPositionCamera)
	{
		carSelected = _carSelected;
		actualCarCameraPosition = _carPositionCamera;
		LeanTween.move(gameObject, positionCars.position, 0.75f).setEase(LeanTweenType.easeInOutSine).setOnComplete(SecondStepCars);
		LeanTween.rotate(gameObject, positionCars.rotation.eulerAngles, 0.75f).setEase(LeanTweenType.easeInOutSine);
	}

	private void SecondStepCars()
	{
		// This leg has no rotation, so the camera keeps the rotation it reached at positionCars.
		LeanTween.move(gameObject, actualCarCameraPosition, carSelected*0.25f).setEase(LeanTweenType.easeInOutSine).setOnComplete(ArrivedAtGarage);
	}

	private void ArrivedAtGarage()
	{
		garageScript.DoneTransitionToGarage();
	}
}
