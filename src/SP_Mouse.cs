/*
 * A mouse that sits on a shape and eats it unless it is tapped within 2.5 seconds.
 */
using UnityEngine;

public class SP_Mouse : SCTouchBase
{


	void Start () {
	
	}
	
    // time 
    private float ctime;
	/// <summary>
	/// Removes itself as soon as the countdown stops. Left alone for 2.5 s, it destroys its
	/// grandparent, taking the shape with it, and through the "game" object counts that shape
	/// toward clearing the level and adds an error.
	/// </summary>
	public override void OnUpdate () {
        if(!Singleton<SP_Director>.Single.IsGameTime())
        {
            Destroy(this.gameObject);
            return;
        }

        ctime += Time.deltaTime;
        if (ctime >= 2.5f)
        {
            Destroy(this.transform.parent.parent.gameObject);

            GameObject g = GetGame("game");
            if (g != null)
            {
                g.SendMessage("HitCountCake");
                g.SendMessage("HitErrorBox");
            }

            SP_Sound.cuowu_zhengdong02();
        }
	}

    /// <summary>
    /// A tap removes only the mouse, with a star effect at its position; the shape stays.
    /// </summary>
    public override bool OnTouchDown(Vector3 T)
    {
        GameObject g = GetGame("game");
        if (g != null)
        {
            g.SendMessage("PlayStarEffect", this.transform.position);
        }

        SP_Sound.xingxing_danti02();
        Destroy(this.gameObject);
        return false;
    }

    private void AnimEating()
    {
        SP_Sound.laoshu_chidongxi();
    }
}
