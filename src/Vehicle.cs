using UnityEngine;

/// <summary>
/// Drives to its lane (targetPoint), then to its stop point, and waits there until GamePlayer ends the wait;
/// with neither point set it drives straight on.
/// </summary>
public class Vehicle : MonoBehaviour
{
	public Transform fuelFiller;
	public bool isNeedFuel = true;
	public Transform stopPoint;
	public Transform targetPoint;
	public float fuel;
	public bool isWait;
	public float speed = 5f;

	void Update()
	{
		if(isWait)
		{
			return;
		}

		Transform point = targetPoint ? targetPoint : stopPoint;
		if(point == null)
		{
			transform.position += transform.forward * speed * Time.deltaTime;
			return;
		}

		Vector3 toPoint = point.position - transform.position;
		float step = speed * Time.deltaTime;
		if(toPoint.magnitude > step)
		{
			transform.LookAt(point.position);
			transform.position += toPoint.normalized * step;
			return;
		}

		transform.position = point.position;
		if(targetPoint)
		{
			targetPoint = null;
		}
		else
		{
			stopPoint = null;
			isWait = true;
		}
	}
}
