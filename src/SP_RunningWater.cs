/*
 * Stores a target equal to its start position with x set to 2000; Update does nothing.
 */
using UnityEngine;

public class SP_RunningWater : SCGameBase
{
    private Vector3 Destination; 

    void Start()
    {
        Destination = transform.position;
        Destination.x = 2000.0f;
    }

	void Update ()
    {
	}
}
