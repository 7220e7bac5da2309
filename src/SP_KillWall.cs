/*
 * Destroys any "shape"-tagged object that enters this trigger or collides with it. When the object
 * has a parent, the parent is removed instead, which takes the whole shape object.
 */
using UnityEngine;

public class SP_KillWall : SCGameBase
{
    void OnTriggerEnter(Collider d)
    {
        KillTheMan(d.transform);
    }

    void OnCollisionEnter(Collision d)
    {
        KillTheMan(d.transform);
    }

    void KillTheMan(Transform t)
    {
        if (t.tag == "shape")
        {
            if (t.parent != null)
            {
                Destroy(t.parent.gameObject);
            }
            else
            {
                Destroy(t.gameObject);
            }
        }
    }

}
