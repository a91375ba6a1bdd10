/*
 * Gives each fuel-needing vehicle that enters the trigger a random stop and lane.
 */
using UnityEngine;

public class EntrancePoint : MonoBehaviour
{
    public Transform[] lanes;
    public Transform[] stopPoint;

    void OnTriggerEnter(Collider other)
    {
        Vehicle v = other.GetComponent<Vehicle>();
        if (v && v.isNeedFuel)
        {
            // Stops 0 to 5 map in pairs to lanes 0 to 2, so six stops and three lanes are needed.
            int stop = Random.Range(0, 6);
            int lane = stop / 2;
            v.stopPoint = stopPoint[stop];
            v.targetPoint = lanes[lane];
        }
    }
}
