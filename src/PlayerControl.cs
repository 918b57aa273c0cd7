/*
 * Moves the player's rigidbody using one input scheme, chosen by the saved "Controls" preference.
 * Start fetches the joystick images from the GameController and binds the delegate cs to one input
 * method. FixedUpdate calls cs each physics step, caps the result at length 1, fires movement
 * start and stop audio events, steers the velocity toward the target and drives the animator. Each
 * input method returns a ground-plane direction with y = 0, and screen or device y maps to world
 * z.
 */
using UnityEngine;
using UnityEngine.UI;

public enum ControlType { Joystick = 0, TouchOrClick, Accelerometer, NumControls}

public class PlayerControl : MonoBehaviour
{
	public Image joystickBase;
	public Image joystickStick;

	public float animSpeed = 1.5f;
	public float moveSpeed = 1.5f;

	public float Accel = 3.0f;

	public Vector3 CalibratedAccel;

	private Vector3 _previousMove = Vector3.zero;

    public float JoyStickDisp = 10;

	private Text touch1;
	private Text touch2;
	private Vector3 touchStart = Vector3.zero;

    private Animator anim;
    private ControlScheme cs;

	private ControlType control;

	private delegate Vector3 ControlScheme();

    /// <summary>
    /// The visibility of the joystick base also serves as the flag for an active joystick drag, and
    /// setting it shows or hides both images together.
    /// </summary>
    private bool Touching { 
		get { return joystickBase.enabled; }
		set { joystickBase.enabled = value; joystickStick.enabled = value; }
    }
    					
	private void Start()
	{
		GameController controller = FindObjectOfType<GameController>();
		joystickBase = controller.jsBase;
		joystickStick = controller.jsStick;
		touch1 = controller.touch1;
		touch2 = controller.touch2;
		Touching = false;

        control = (ControlType) PlayerPrefs.GetInt("Controls");

        anim = gameObject.GetComponent<Animator>();

		UpdateControlSystem(control);
	}

	private void UpdateControlSystem(ControlType cont)
	{
		switch (control)
		{
			case ControlType.Joystick:
				cs = JoystickControl;
				break;

			case ControlType.TouchOrClick: 
				cs = TouchControl;
				break;

			case ControlType.Accelerometer:
				cs = AccelerometerControl;
				break;
		}
	}
	
	private void FixedUpdate()
	{ 
		Vector3 move = cs();
        // Only vectors longer than 1 are shortened, so a touch or click target nearer than one
        // unit gives proportionally slower movement.
        if(move.sqrMagnitude > 1) move.Normalize();

		if (move != _previousMove)
		{
			// Audio events fire only on transitions: from zero to non-zero starts the movement
			// sound, and from non-zero to zero stops it. A change of direction while moving fires
			// nothing.
			if (_previousMove == Vector3.zero)
				MasterAudio.FireCustomEvent("PlayerMovementStart", transform.position); 
			else if (move == Vector3.zero)
				MasterAudio.FireCustomEvent("PlayerMovementStop", transform.position);
		}
		_previousMove = move;

		// Velocity is eased toward this target rather than set: each step adds (target - velocity)
		// * Accel * deltaTime. For example, target 1.5, velocity 0, Accel 3 and deltaTime 0.02 add
		// 0.09. Kinematic bodies are left alone.
		move *= moveSpeed;

		// Acceleration vector
		var changeVelocity = (move - this.rigidbody.velocity) * Accel;

		//Update velocity
		if(!this.rigidbody.isKinematic) this.rigidbody.velocity += changeVelocity * Time.deltaTime;

		// Update animator
		anim.SetFloat("Speed", move.magnitude);
		anim.speed = animSpeed;

		// Set Y rotation == direction of movement
		if(this.rigidbody.velocity.magnitude > 0.2f)
			transform.LookAt(transform.position + move);
	}

	private Vector3 JoystickControl()
	{
		if (Input.touchCount == 0)
			return Vector3.zero;

		Touch touch = Input.GetTouch(0);

		switch (touch.phase)
		{
			case TouchPhase.Began:
				touchStart = touch.position;
				// A touch that begins in the top-left corner (left 5% of the width, top 10% of the
				// height) leaves the joystick hidden, so later Moved or Stationary phases of that
				// touch return zero.
				if(touchStart.x < Screen.width*0.05f && touchStart.y > Screen.height*.9f)
					break;
				
				joystickBase.rectTransform.position = touchStart;
				joystickStick.rectTransform.position = touchStart;
				Touching = true; 
				break;
				
			case TouchPhase.Canceled:
			case TouchPhase.Ended:
				Touching = false;
				break;
				
			case TouchPhase.Moved:
			case TouchPhase.Stationary:
				if (!Touching)
					break;
				// The offset is in pixels from where the touch began, and anything over one pixel
				// is normalized. The joystick therefore gives only a direction at full speed, and
				// the stick image sits at most JoyStickDisp pixels from the base.
				Vector3 offset = (Vector3)touch.position - touchStart;
				if (offset.magnitude > 1)
					offset.Normalize();
				joystickStick.rectTransform.position = joystickBase.rectTransform.position + offset * JoyStickDisp;
				return new Vector3(offset.x, 0, offset.y);
		}
		return Vector3.zero;
	}

	private Vector3 ClickControl()
	{
		Vector3 touchLocation = Vector3.zero;

		bool touchFound = false;
		if(Input.GetMouseButton(0))
		{
			touchLocation = Input.mousePosition;

			touchFound = true;
		}
		
		if(touchFound)
		{
			// The player heads toward the point the ray hits, flattened to the player's height. If
			// the ray hits nothing, the player stops.
			Ray toWorldSpace = Camera.main.ScreenPointToRay (touchLocation);
			RaycastHit collidee;
			
			if(Physics.Raycast(toWorldSpace, out collidee))
			{
				return new Vector3(collidee.point.x, transform.position.y, collidee.point.z) - transform.position;
			}
		}
		return Vector3.zero;
	}
	
	private Vector3 TouchControl()
	{
		Vector3 touchLocation = Vector3.zero;
		
		bool touchFound = false;
		if(Input.touchCount > 0)
		{
			touchLocation = Input.GetTouch(0).position;
			
			touchFound = true;
		}
		
		if(touchFound)
		{
			Ray toWorldSpace = Camera.main.ScreenPointToRay (touchLocation);
			RaycastHit collidee;
			
			if(Physics.Raycast(toWorldSpace, out collidee))
			{
				return new Vector3(collidee.point.x, transform.position.y, collidee.point.z) - transform.position;
			}
		}

		return Vector3.zero;
	}

	private Vector3 KeyboardControl()
    {
		return new Vector3 (Input.GetAxis("Horizontal"), 0, Input.GetAxis("Vertical"));
	}

	private Vector3 AccelerometerControl()
	{
		Vector3 rtrn = Vector3.zero;

		Vector3 dir = Input.acceleration - CalibratedAccel;

		rtrn.x = dir.x;
		rtrn.z = dir.y;

		// Any tilt of more than 0.05 g away from the calibration gives full speed. Less, such as
		// sensor noise, stands still.
		return rtrn.magnitude > 0.05f ? rtrn.normalized : Vector3.zero;
	}

	/// <summary>
	/// The movement sound stops and the joystick hides whenever this component is disabled, for
	/// example when PlayerManager.PlayerDead turns it off.
	/// </summary>
	protected void OnDisable()
    {
		MasterAudio.FireCustomEvent("PlayerMovementStop", transform.position);
		Touching = false;
	}
}
