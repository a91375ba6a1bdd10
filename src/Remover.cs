/*
 * Destroys any object tagged Vehicle that enters this trigger.
 */
using UnityEngine;

public class Remover : MonoBehaviour
{
	void OnTriggerEnter(Collider other)
	{
		if(other.tag == "Vehicle")
		{
			Destroy(other.gameObject);
		}
	}
}
