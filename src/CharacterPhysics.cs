/*
 * Moves a CharacterController from per-frame input flags. MoveForward, MoveBack, MoveLeft,
 * MoveRight and Jump set flags that Update turns into acceleration, gravity, a jump impulse and
 * damping, then clears them, so callers must repeat them on every frame they want movement.
 * Velocity persists between frames and can be read or overwritten through the property.
 */
using UnityEngine;
using ProGrids2;

[RequireComponent (typeof (CharacterController))]
public class CharacterPhysics : MonoBehaviour {
	CharacterController controller;
	float forward;
	float strafe;
	float jump;
	Vector3 _velocity = Vector3.zero;
	public Vector3 velocity
	{
		get {
			return _velocity;
		}
		set {
			_velocity = value;
		}
	}
	public float acceleration = 100f;
	public float maxSpeed = 20f;
	public float damping = 7f;
	public float jumpForce = 10f;
	public float gravityScale = 2f;
	bool flyLastFrame;

	void Start () {
		controller = GetComponent<CharacterController>();
	}
	
	void Update () {
		// Apply key movement
		Vector3 dir = Vector3.zero;
		dir += transform.forward * forward;
		dir += transform.right * strafe;
		// Normalizing keeps diagonal input as strong as straight input; with no input the zero
		// vector stays zero.
		dir.Normalize();

		_velocity += dir * acceleration * Time.deltaTime;

		// Only the horizontal part is capped. For example, (30, 5, 40) has horizontal speed 50 and
		// becomes (12, 5, 16).
		if( new Vector3(_velocity.x, 0, _velocity.z).magnitude > maxSpeed )
		{
			Vector3 vel = new Vector3(_velocity.x, 0, _velocity.z).normalized * maxSpeed;
			_velocity = new Vector3(vel.x, _velocity.y, vel.z);
		}

		if( !controller.isGrounded )
		{
			_velocity += Physics.gravity * gravityScale * Mathf.Min(Time.deltaTime, .03f);
			flyLastFrame = true;
		}
		else if(controller.isGrounded && flyLastFrame)
		{
			// On the first grounded frame after falling, the built-up downward speed is replaced
			// by a small push that keeps the controller pressed to the ground.
			_velocity.y = -.1f;
			flyLastFrame = false;
		}

		_velocity.y += jumpForce * jump;

		controller.Move(_velocity * Mathf.Min(Time.deltaTime, .03f));		

		Vector3 horizontal = _velocity;
		Vector3 damp = -(horizontal * damping) * Time.deltaTime;
		// Each frame removes the fraction damping times deltaTime (7 x 0.016, about 11%); speed is
		// zeroed only when that fraction exceeds one. The y value computed here is discarded
		// below.
		if(horizontal.magnitude < damp.magnitude)
			horizontal = Vector3.zero;
		else
			horizontal += damp;

		_velocity = new Vector3(horizontal.x, _velocity.y, horizontal.z);

		forward = 0;
		strafe = 0;
		jump = 0;
	}

	public void MoveForward()
	{
		forward = 1f;
	}

	public void MoveBack()
	{
		forward = -1f;
	}

	public void MoveLeft()
	{
		strafe = -1f;
	}

	public void MoveRight()
	{
		strafe = 1f;
	}

	public void Jump()
	{
		if( controller.isGrounded )
			jump = 1f;
	}

	void OnControllerColliderHit(ControllerColliderHit hit)
	{
		Rigidbody body = hit.collider.attachedRigidbody;

		// no rigidbody
		if(body == null || body.isKinematic)
			return;

		// We dont want to push objects below us
		if(hit.moveDirection.y < -0.3f)
			return;

		// Calculate push direction from move direction,
		// we only push objects to the sides never up and down
		Vector3 pushDir = new Vector3(hit.moveDirection.x, 0, hit.moveDirection.z);
		
		// Apply the push
		body.AddForce(pushDir * 20f);
	}
}
