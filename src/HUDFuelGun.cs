/*
 * Plays or stops the particle system whose array index equals the numeric value of fuelType.
 */
using UnityEngine;

public class HUDFuelGun : MonoBehaviour
{
	public FuelType fuelType;
	public ParticleSystem[] particles;
	
	public void TurnOn()
	{
		particles[(int)fuelType].Play();
	}
	
	public void TurnOff()
	{
		particles[(int)fuelType].Stop();
	}
}
