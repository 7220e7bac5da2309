/*
 * Shifts this object left as the screen widens beyond 4:3.
 */
using UnityEngine;

public class SP_Stove : MonoBehaviour {

	// Use this for initialization
	void Start () {
        float x = 214.66632f;
        float n = Camera.main.aspect;

        Vector3 T = this.transform.position;
        // At aspect 1.33333 (4:3) x is -600. At 16:9 it is about -695.4, moving 214.67 units left
        // per unit of extra aspect.
        T.x = -(600 + x * (n - 1.33333f));
        this.transform.position = T;
	}
}
