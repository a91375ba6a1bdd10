/*
 * Models a fuel nozzle in three states: carried by the player (isUsing), locked to a vehicle's
 * fuelFiller (vehicle), or loose while isRunning, when it jitters and spills. The property setters
 * switch visibility, rigidbody constraints and effects when the state changes. FixedUpdate
 * positions the body, and Update moves fuel, changes the shared score and picks the particles and
 * sounds. A fast-moving rope end forces a drop.
 */
using UnityEngine;

public class FuelGun : MonoBehaviour
{
    public ParticleSystem liquidParticle;
    public ParticleSystem overflowParticle;
    public AudioSource overflowSound;
    public AudioSource pourSound;
    Rope rope;

    private bool _isUsing = false;
    public bool isUsing
    {
        set
        {
            // Picking up hides the nozzle, stops spilling and freezes physics; putting it down
            // unfreezes it only when it is not attached to a vehicle.
            if (value)
            {
                renderer.enabled = false;
                isRunning = false;
                rigidbody.constraints = RigidbodyConstraints.FreezeAll;
                overflowSound.Stop();
            }
            else
            {
                renderer.enabled = true;

                if (vehicle == null)
                {
                    rigidbody.constraints = RigidbodyConstraints.None;
                }
            }
            _isUsing = value;
        }
        get
        {
            return _isUsing;
        }
    }

    Vehicle _vehicle;
    public Vehicle vehicle
    {
        get
        {
            return _vehicle;
        }
        set
        {
            if (value)
            {
                renderer.enabled = true;
                transform.rotation = value.fuelFiller.rotation;
                isRunning = true;
                rigidbody.constraints = RigidbodyConstraints.FreezeAll;
            }
            else
            {
                // Detaching leaves isRunning unchanged, so a nozzle pulled off while running keeps
                // spilling until the player picks it up again.
                if (!isUsing)
                {
                    rigidbody.constraints = RigidbodyConstraints.None;
                }
                if (overflowParticle)
                {
                    overflowParticle.Stop();
                }
                pourSound.Stop();
                overflowSound.Stop();
            }
            _vehicle = value;
        }
    }

    private bool _isRunning = false;
    public bool isRunning
    {
        get
        {
            return _isRunning;
        }
        set
        {
            _isRunning = value;
        }
    }
    void Awake()
    {
        rope = GetComponent<Rope>();

    }

    void FixedUpdate()
    {
        if (isUsing)
        {
            rigidbody.MovePosition(GamePlayer.instance.transform.position + Vector3.up);
            rigidbody.MoveRotation(GamePlayer.instance.transform.rotation);
        }
        if (vehicle != null && vehicle.fuelFiller)
        {
            // Sits 0.15 units behind the filler along the nozzle's forward axis and matches the
            // filler's rotation.
            rigidbody.MovePosition(vehicle.fuelFiller.position - (transform.forward * 0.15f));
            rigidbody.MoveRotation(vehicle.fuelFiller.rotation);
        }
        if (isRunning && !isUsing && vehicle == null)
        {
            // When loose and running, it gets a random velocity kick of 3 on each physics step,
            // which makes it thrash.
            rigidbody.AddForce(Random.onUnitSphere * 3, ForceMode.VelocityChange);
        }
    }
    void Update()
    {
        bool isOverflow = false;
        if (vehicle)
        {
            // Fuel rises 5 units per second. Below 100, each second adds 5 to the score; at or
            // above 100 it costs 3 and shows overflow. For example, fuel 98 reaches 100 after 0.4
            // s.
            vehicle.fuel += 5f * Time.deltaTime;
            if(vehicle.fuel < 100f)
            {
                GameManager.instance.score += 5f * Time.deltaTime;
            }
            else
            {
                GameManager.instance.score -= 3f * Time.deltaTime;
                if (overflowParticle.isStopped)
                {
                    overflowParticle.Play();
                }
                isOverflow = true;
            }
        }
        else if(isRunning)
        {
            // A running nozzle that is attached to nothing costs 5 score per second.
            GameManager.instance.score -= 5f * Time.deltaTime;
        }

        // If either rope end reaches speed 30, the player drops the nozzle and it detaches from
        // any vehicle.
        if (rope.firstSegment.rigidbody.velocity.magnitude >= 30 || rope.lastSegment.rigidbody.velocity.magnitude >= 30)
        {
            GamePlayer.instance.Drop();
            if (vehicle)
            {
                vehicle = null;
            }
        }
        liquidParticle.transform.LookAt(liquidParticle.transform.position + transform.forward + Vector3.up);

        if(isRunning && vehicle == null && !overflowSound.isPlaying)
        {
            overflowSound.Play();
        }
        else if(!isRunning && vehicle == null)
        {
            overflowSound.Stop();
        }

        if (isRunning && !isUsing && vehicle == null && liquidParticle.isStopped)
        {
            liquidParticle.Play();
            overflowSound.Play();
        }
        if (!isRunning && liquidParticle.isPlaying)
        {
            liquidParticle.Stop();
            overflowSound.Stop();
        }
        if (isRunning && vehicle)
        {
            if (isOverflow)
            {
                pourSound.Stop();
                if (!overflowSound.isPlaying)
                    overflowSound.Play();
            }
            else
            {
                overflowSound.Stop();
                if (!pourSound.isPlaying)
                    pourSound.Play();
            }
        }
    }

    public void Use()
    {
        // Each call toggles between carried and not carried.
        isUsing = !isUsing;
    }
}
