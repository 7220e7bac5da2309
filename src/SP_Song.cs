/*
 * Conveyor that SP_Director moves at each level start, with a sliding motion and a looping sound.
 */
using UnityEngine;
using System.Collections;

public class SP_Song : SCGameBase
{
    private float srcOffsetX;
	// Use this for initialization
	void Start () {
        srcOffsetX = this.transform.position.x;
	}

    public void MSGTransform()
    {
        StartCoroutine(ProcessTransform());
    }

    private IEnumerator ProcessTransform()
    {
        // The sound started here is ended by StopChuansongdai after the 5 s move, matching
        // SP_Director's 5 s wait before the level starts.
        SP_Sound.chuansongdai();

        Vector3 T = this.transform.position;
        // Resetting x first makes every level's move start from the same point, even after the
        // previous move ended 1200 units to the right.
        T.x = srcOffsetX;
        this.transform.position = T;

        T.x += 1200;
        iTween.MoveTo(this.gameObject, iTween.Hash("position", T, "time", 5, "easetype", iTween.EaseType.linear));
        yield return new WaitForSeconds(5);

        SP_Sound.StopChuansongdai();
    }
}
