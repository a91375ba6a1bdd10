/*
 * After all updates each frame, copies the main camera's rotation and leaves this object's
 * position unchanged.
 */
using UnityEngine;

public class SkydomeCamera : MonoBehaviour
{
	void LateUpdate()
	{
		transform.rotation = Camera.main.transform.rotation;
	}	
}
