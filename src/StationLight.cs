/*
 * At start, stores each light's intensity and sets it to zero. Once the game hour reaches 18,
 * fades every light up to its stored intensity over one second.
 */
using UnityEngine;

public class StationLight : MonoBehaviour
{
	public Light[] lights;
	private float[] baseIntensity;
	
	private float startTime = 0f;
	
	void Start()
	{
		baseIntensity = new float[lights.Length];
		for(int i=0; i < lights.Length; i++)
		{
			baseIntensity[i] = lights[i].intensity;
			lights[i].intensity = 0;
		}	
	}
	
	void Update()
	{
		if(GameManager.instance.time_hour >= 18)
		{
			// Zero means the fade has not started, so the start time is recorded on the first
			// frame at or after hour 18.
			if(startTime == 0)
			{
				startTime = Time.time;
			}
			
			float duration = 1;
			// Lerp clamps percent to 1, so after one second each light holds its base intensity;
			// half a second in gives half of it.
			float percent = (Time.time-startTime)/duration;
			for(int i=0; i < lights.Length; i++)
			{
				lights[i].enabled = true;
				lights[i].intensity = Mathf.Lerp(0, baseIntensity[i], percent);
			}
		}
	}
}
