/*
 * Singleton holding six area flags; the first instance to wake becomes the shared instance.
 */
using UnityEngine;

public class StationManager : MonoBehaviour 
{
	public static StationManager instance;
	public bool[] areaState = new bool[6];

	void Awake()
	{
		if(instance == null)
		{
			instance = this;
		}
	}
}
