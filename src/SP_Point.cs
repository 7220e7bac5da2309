/*
 * Draws a radius-5 gizmo sphere at the position of each child.
 */
using UnityEngine;

public class SP_Point : SCGameBase {

    protected override void OnDraw()
    {
        if (transform.childCount > 0)
        {
            for (int i = 0; i < transform.childCount; i++)
            {
                Gizmos.DrawSphere(transform.GetChild(i).position, 5);
            }
        }
    }
}
