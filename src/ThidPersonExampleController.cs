using UnityEngine;

/// <summary>
/// Attach this for a player control.
/// </summary>
[RequireComponent(typeof(CharacterController))]
public class ThidPersonExampleController : MonoBehaviour 
{
	/// <summary>
	/// Movement speed.
	/// </summary>
	public float MovementSpeed = 10;

	private Transform _mainCameraTransform;
	private Transform _transform;
	private CharacterController _characterController;

	/// <summary>
	/// Camera.main must exist when this is enabled; it is cached once, so a later camera change is
	/// not seen.
	/// </summary>
	private void OnEnable()
	{
		// Cache it for performance
		_mainCameraTransform = Camera.main.GetComponent<Transform>();
		_characterController = GetComponent<CharacterController>();
		_transform = GetComponent<Transform>();
	}

	/// <summary>
	/// Use input from control manager
	/// </summary>
	public void Update()
	{
		Vector3 moveVector = new Vector3(CnControls.CnInputManager.GetAxis("Horizontal"), CnControls.CnInputManager.GetAxis("Vertical"));

		Vector3 movement = Vector3.zero;

		// A dead zone of 0.001 squared is about 0.03 stick deflection.
		if(moveVector.sqrMagnitude > 0.001f)
		{
			// Transform joystick input to world space
			movement = _mainCameraTransform.TransformDirection(moveVector);
			// Dropping y before normalizing keeps camera pitch from tilting or shortening the
			// ground move.
			movement.y = 0;
			movement.Normalize();

			// Rotate the character
			_transform.forward = movement;
			movement *= MovementSpeed;
		}

		// Apply gravity
		movement += Physics.gravity;

		// Move the character
		_characterController.Move(movement * Time.deltaTime);
	}
}
