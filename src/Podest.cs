/*
 * Raises the main camera in steps as the climb gets higher. Start takes the camera position as
 * both the start and the target, IncreaseCounter lifts the target by MovementDistance once the
 * highest cat is MaxDistance or more from this object vertically, and FixedUpdate eases the camera
 * toward the target. Reset snaps the camera back to the start.
 */
using UnityEngine;

public class Podest : MonoBehaviour {
	public int MovementStep = 1;
	public float StepMovementDistance = 0.25f;
	public float StepMovementSmoothing = 0.4f;

	private static Podest _instance;

	private float _currentMovementSmoothing = 0.0f;
	private Vector3 _initialPosition;
	private Transform _mainCameraTransform = null;
	private Vector3 _targetPosition;
	public float MaxDistance = 2.0f;
	public float MovementDistance = 2.0f;
	public float MovementSmoothing = 0.08f;

	public static Podest Instance {
		get {
			return _instance;
		}
	}

	private void Awake () {
		_instance = this;
	}

	private void Start () {
		_mainCameraTransform = Camera.main.transform;
		_initialPosition = _targetPosition = _mainCameraTransform.position;
	}

	private void FixedUpdate () {
		// Smoothing is zero until the first raise, so the interpolation factor is zero and the
		// camera holds still before then.
		_mainCameraTransform.position = Vector3.Slerp(_mainCameraTransform.position, _targetPosition, Time.deltaTime * _currentMovementSmoothing);
	}

	private bool CheckMaxDistanceReached () {
		bool maxDistanceReached = false;

		// The absolute value makes the distance count in both directions; e.g. 0.5 against 2.6
		// gives 2.1, which reaches a MaxDistance of 2.
		float distance = Mathf.Abs(transform.position.y - CatScript.HighestCatPosition.y);
		if (distance >= MaxDistance) {
			maxDistanceReached = true;
		}

		return maxDistanceReached;
	}

	public void IncreaseCounter () {
		if (CheckMaxDistanceReached()) {
			AudioPlayer.GetInstance().PlaySound("platformMovesUp", 1.0f);
			_targetPosition = new Vector3(_targetPosition.x, _targetPosition.y + MovementDistance, _targetPosition.z);
			_currentMovementSmoothing = MovementSmoothing;
			BackgroundManager.Instance.CheckBackground();
		}
	}

	public void Reset () {
		_mainCameraTransform.position = _targetPosition = _initialPosition;
	}
}
