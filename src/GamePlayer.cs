/*
 * First-person player controller driven from Update: movement buttons are passed to the
 * CharacterPhysics on the same object, a 2.5-unit ray from the main camera drives picking up,
 * toggling or hanging a fuel gun on left click, and a 15-unit ray shows the vehicle info panel for
 * a waiting vehicle. The held gun lives in fuelGun. Drop releases it, and it is called both on
 * right click and when the gun is hung on a filler.
 */
using UnityEngine;

public class GamePlayer : MonoBehaviour
{
	public static GamePlayer instance = null;
	
	public Transform fuelGunModel;
	public HUDFuelGun hudFuelGun;
	
	/// <summary>
	/// Only the setter writes this; Update reads it to decide whether to lock the cursor.
	/// </summary>
	private bool _freeLook = true;
	public bool freeLook
	{
		set 
		{
			if(value)
			{
				GetComponent<FPSCamera>().enabled = true;
			}
			else
			{
				GetComponent<FPSCamera>().enabled = false;
			}
		
			_freeLook = value;
		}
	}
	
	private CharacterPhysics characterPhysics;
	private FuelGun fuelGun;
	
	/// <summary>
	/// The first player to wake becomes the shared instance, and OnDestroy clears it only if this
	/// player is that instance.
	/// </summary>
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
	
	void Start()
	{
		characterPhysics = GetComponent<CharacterPhysics>();
		
		transform.rotation = Quaternion.Euler(new Vector3(0f, 90f, 0f));
	}
	
	void Update()
	{
		// The lock is reapplied every frame while free look is on; turning free look off does not
		// unlock the cursor here.
		if(_freeLook)
		{
			Screen.lockCursor = true;
		}
		
		if(Input.GetButton("Forward"))
		{
			characterPhysics.MoveForward();
		}
		if(Input.GetButton("Back"))
		{
			characterPhysics.MoveBack();
		}
		if(Input.GetButton("Right"))
		{
			characterPhysics.MoveRight();
		}
		if(Input.GetButton("Left"))
		{
			characterPhysics.MoveLeft();
		}
		if(Input.GetButton("Jump"))
		{
			characterPhysics.Jump();
		}
		
		Transform cam = Camera.main.transform;
		
		//cast ray for collision checker
		RaycastHit[] hitList = Utils.RaycastAll(cam.position, cam.forward, 2.5f);
		// Takes the first hit that is not the player itself, in the order Utils.RaycastAll
		// returns.
		Transform hit = null;
		foreach(RaycastHit h in hitList)
		{
			if(h.transform != transform)
			{
				hit = h.collider.transform;
				break;
			}
		}
		
		if(Input.GetMouseButtonDown(0))
		{
			if(fuelGun)
			{
				// Clicking a fuel filler hangs the held gun. The local copy is needed because Drop
				// clears fuelGun, and the filler's parent Vehicle becomes the gun's vehicle.
				if(hit && hit.transform.tag == "FuelFiller")
				{
					FuelGun fg = fuelGun;
					Drop();
					fg.vehicle = hit.transform.parent.GetComponent<Vehicle>();
				
				}
				else
				{
					// Anywhere else, the click switches the held gun on or off, and the HUD
					// particles follow.
					fuelGun.isRunning = !fuelGun.isRunning;
					if(fuelGun.isRunning)
					{
						hudFuelGun.TurnOn();
					}
					else
					{
						hudFuelGun.TurnOff();
					}
				}
			}
			else if(hit)
			{
				FuelGun fg = hit.transform.GetComponent<FuelGun>();
				
				if(fg)
				{
					fuelGun = fg;
					fg.Use();
					// Taking a gun off a waiting vehicle whose fuel is 90 or more ends its wait.
					// The gun is then detached from any vehicle.
					if(fuelGun.vehicle && fuelGun.vehicle.isWait && fuelGun.vehicle.fuel >= 90)
					{
						fuelGun.vehicle.isWait = false;
					}
					fuelGun.vehicle = null;
					
					if(fuelGunModel)
					{
						fuelGunModel.gameObject.SetActive(true);
					}
				}
			}
		}
		
		// Hidden every frame and shown again below only while a waiting vehicle is aimed at.
		UIVehicleInfo.instance.gameObject.SetActive(false);
		
		hitList = Utils.RaycastAll(cam.position, cam.forward, 15f);
		hit = null;
		foreach(RaycastHit h in hitList)
		{
			// Fuel guns are skipped so that a gun hanging on a vehicle does not block the vehicle
			// behind it.
			if(h.transform != transform && h.transform.GetComponent<FuelGun>() == null)
			{
				hit = h.collider.transform;
				break;
			}
		}
		if(hit)
		{
			Vehicle v;
			// The Vehicle is read from the hit's parent when it has one, otherwise from the hit
			// itself.
			if(hit.parent)
			{
				v = hit.parent.GetComponent<Vehicle>();
			}
			else
			{
				v = hit.GetComponent<Vehicle>();
			}
			
			if(v && v.isWait)
			{
				UIVehicleInfo.instance.gameObject.SetActive(true);
				UIVehicleInfo.instance.SetInfo(v);
			}
		}
		
		if(Input.GetMouseButtonDown(1))
		{
			Drop();
		}
	}
	
	public void Drop()
	{
		if(fuelGun)
		{
			if(fuelGunModel)
			{
				fuelGunModel.gameObject.SetActive(false);
			}
			
			fuelGun.Use();
			// The released gun is thrown along the camera's view direction.
			fuelGun.rigidbody.AddForce(Camera.main.transform.forward*2000);
			fuelGun = null;
		}
	}
}
