/*
 * Turns raw mouse movement into first-person look in each LateUpdate. Input is smoothed over
 * recent frames, then yaw is applied to the character's transform and yaw plus pitch to the view
 * camera. Angles are re-read from the current transforms each frame, so rotations set elsewhere
 * carry over.
 */
using UnityEngine;
using System.Collections.Generic;
using ProGrids2;

public class FPSCamera : MonoBehaviour {

	public Camera viewCamera;

	CharacterController characterController;

	protected float m_Pitch = 0F, m_Yaw = 0F;
	public Vector2 m_MouseSensitivity = new Vector2(5, 5);
	public int m_MouseSmoothSteps = 10;
	public float m_MouseSmoothWeight = 0.5f;
	public bool m_MouseAcceleration = false;
	public float m_MouseAccelerationThreshold = 0.4f;
	/// <summary>
	/// Frame time scaled so that it equals 1 at 60 frames per second.
	/// </summary>
	private float Delta { get { return Time.deltaTime * 60f; } }
	protected Vector2 m_MouseMove = Vector2.zero;
	protected List<Vector2> m_MouseSmoothBuffer = new List<Vector2>();
	public Vector2 m_RotationPitchLimit = new Vector2(-90f, 90f);
	public Vector2 m_RotationYawLimit = new Vector2(-360f, 360F);
	protected Vector2 m_InitialRotation = Vector2.zero;

	void Awake()
	{
		// Stored as (yaw, pitch); later yaw is measured relative to this value.
		m_InitialRotation = new Vector2(transform.eulerAngles.y, transform.eulerAngles.x);
	}

	void Start () 
	{
		characterController = GetComponent<CharacterController>();
	}

	void LateUpdate () 
	{
		m_MouseMove.x = Input.GetAxisRaw("Mouse X");
		m_MouseMove.y = Input.GetAxisRaw("Mouse Y");

		m_MouseSmoothSteps = Mathf.Clamp(m_MouseSmoothSteps, 1, 20);
		m_MouseSmoothWeight = Mathf.Clamp01(m_MouseSmoothWeight);

		while (m_MouseSmoothBuffer.Count > m_MouseSmoothSteps) m_MouseSmoothBuffer.RemoveAt(0);
		m_MouseSmoothBuffer.Add(m_MouseMove);
		float weight = 1;
		Vector2 average = Vector2.zero;
		float sum = 0;
		// Newer samples weigh more. With weight 0.5 at 60 fps, the newest counts 1, the one before
		// 0.5, then 0.25, and the total is divided by the sum of the weights.
		for (int i = m_MouseSmoothBuffer.Count - 1; i > 0; i--)
		{
			average += m_MouseSmoothBuffer[i] * weight;
			sum += 1 * weight;
			weight *= m_MouseSmoothWeight / Delta;
		}
		sum = Mathf.Max(1, sum);
		Vector2 smoothMove = average / sum;

		float mouseAccelerationX = 0f;
		float mouseAccelerationY = 0f;
		float mouseAccelerationTotal = 0f;
		mouseAccelerationX = Mathf.Abs(smoothMove.x);
		mouseAccelerationY = Mathf.Abs(smoothMove.y);
		if (m_MouseAcceleration)
		{
			mouseAccelerationTotal = Mathf.Sqrt((mouseAccelerationX * mouseAccelerationX) + (mouseAccelerationY * mouseAccelerationY)) / Delta;
			mouseAccelerationTotal = mouseAccelerationTotal <= m_MouseAccelerationThreshold ? 0 : mouseAccelerationTotal;
		}

		m_Yaw = transform.rotation.eulerAngles.y - m_InitialRotation.x;
		m_Pitch = viewCamera.transform.rotation.eulerAngles.x;
		// Converts Unity's 0 to 360 x angle into a signed pitch with up as positive: 350 becomes
		// 10 and 20 becomes -20.
		if(m_Pitch > 180 ) {
			m_Pitch = 360 - m_Pitch;
		} else {
			m_Pitch = -m_Pitch;
		}

		float speed = 2.5f;

		m_Yaw += smoothMove.x * speed;
		m_Pitch += smoothMove.y * speed;
		m_Yaw = m_Yaw < -360f ? m_Yaw += 360f : m_Yaw;
		m_Yaw = m_Yaw > 360f ? m_Yaw -= 360F : m_Yaw;
		m_Yaw = Mathf.Clamp(m_Yaw, m_RotationYawLimit.x, m_RotationYawLimit.y);
		m_Pitch = m_Pitch < -360f ? m_Pitch += 360f : m_Pitch;
		m_Pitch = m_Pitch > 360f ? m_Pitch -= 360f : m_Pitch;
		m_Pitch = Mathf.Clamp(m_Pitch, m_RotationPitchLimit.x, m_RotationPitchLimit.y);

		Quaternion rotationYaw = Quaternion.AngleAxis(m_Yaw + m_InitialRotation.x, Vector3.up);
		Quaternion rotationPitch = Quaternion.AngleAxis(0, Vector3.left);
		// The body only turns about the vertical axis, so its forward vector stays horizontal.
		characterController.transform.rotation = rotationYaw * rotationPitch;

		rotationPitch = Quaternion.AngleAxis(m_Pitch - m_InitialRotation.y, Vector3.left);
		viewCamera.transform.rotation = rotationYaw * rotationPitch;	
	}
}
