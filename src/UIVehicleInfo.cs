using UnityEngine;

/// <summary>
/// Panel shown while the player looks at a waiting vehicle; GamePlayer hides and shows it every frame.
/// </summary>
public class UIVehicleInfo : MonoBehaviour
{
	public static UIVehicleInfo instance;

	public UILabel fuelLabel;

	void Awake()
	{
		if(instance == null)
		{
			instance = this;
		}
	}

	void OnDestroy()
	{
		if(instance == this)
		{
			instance = null;
		}
	}

	public void SetInfo(Vehicle v)
	{
		fuelLabel.text = ""+(int)v.fuel;
	}
}
