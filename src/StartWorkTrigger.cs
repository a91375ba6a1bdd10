/*
 * When the player enters, starts the GameManager timer and destroys this trigger so it fires only
 * once.
 */
using UnityEngine;

public class StartWorkTrigger : MonoBehaviour
{
	void OnTriggerEnter(Collider other)
	{
		if(other.tag == "Player")
		{
			GameManager.instance.isRunningTimer = true;
			Destroy(gameObject);
		}
	}
}
