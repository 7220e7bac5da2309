/*
 * Bobs the object up and down along its local y axis at a constant speed, between fixed offsets
 * above and below its starting local position.
 */
using UnityEngine;

public class MoveUpAndDown : MonoBehaviour {

    public float speed = 0.2F;

    public float maxtTopDistance = 0.1F;

    public float maxBottomDistance = -0.1F;

    Vector3 srcPosition = Vector3.zero;

    int dir = 1;

    // Use this for initialization
    void Start() {

        // Signs are normalised so speed and the top offset are positive and the bottom offset
        // negative, whatever the inspector holds.
        speed = Mathf.Abs(speed);

        maxtTopDistance = Mathf.Abs(maxtTopDistance);
        maxBottomDistance = -(Mathf.Abs(maxBottomDistance));

        srcPosition = transform.localPosition;

    }

    // Update is called once per frame
    void Update() {

        // dir is 1 or -1 and flips only after a limit is crossed, so the object overshoots by up
        // to one frame's step; at speed 0.2 and 60 fps that is about 0.0033.
        transform.localPosition += Vector3.up * dir * speed * Time.deltaTime;

        if (dir > 0) {
            if (transform.localPosition.y > (srcPosition.y + maxtTopDistance)) {
                dir *= -1;
            }
        }

        if (dir < 0) {
            if (transform.localPosition.y < (srcPosition.y + maxBottomDistance)) {
                dir *= -1;
            }
        }



    }
}
