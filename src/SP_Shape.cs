/*
 * Draggable food shape. A press plays a click and the shape's name clip. Each move puts the shape
 * under the touch, enlarges it and reports the hover to SP_Director. On release SP_Director judges
 * the drop. Between drags OnUpdate restores the scale and pulls the shape back to its anchor.
 */
using UnityEngine;

public class SP_Shape : SCTouchBase
{
    private Vector3 SP;

    /// <summary>
    /// Set by each OnTouchMove and cleared by the next OnUpdate, so the enlarged scale lasts only
    /// while move events keep arriving.
    /// </summary>
    private bool IsTouchEvent;
    void Start()
    {

    }

    public override void OnUpdate()
    {
        if (IsTouchEvent)
        {
            IsTouchEvent = false;
            transform.localScale = Vector3.one * 1.25f;
        }
        else
        {
            transform.localScale = Vector3.one;

            Vector3 v = transform.localPosition;

            //收缩
            float distance = Vector3.Distance(Vector3.zero, v);
            if (distance > 2f)
            {
                // Moves the shape at most 50 units per update toward its anchor; once it is within
                // 2 units the collider is re-enabled.
                transform.localPosition = Vector3.MoveTowards(v, Vector3.zero, 50f);
            }
            else
            {
                collider.enabled = true;
            }
        }
    }

    public override bool OnTouchDown(Vector3 T)
    {
        SP_Sound.daoju_dianji();
        _onclickSoundRead();
        return base.OnTouchDown(T);
    }

    public override bool OnTouchMove(Vector3 T)
    {
        IsTouchEvent = true;
        // 固定物体的Z轴
        T.z = -6;
        this.transform.position = T;
        // 找到点中的碰撞体
        Singleton<SP_Director>.Single.MSGSearchHitBox(collider);
        return base.OnTouchMove(T);
    }

    public override bool OnTouchUp(Vector3 T)
    {
        // Release is handled in OnTouchOver instead.
        return false;
    }

    public override void OnTouchOver(Vector3 T)
    {
        // False means the countdown was off, time was nearly out, or no box was hit. The shape
        // then plays a bounce sound and slides back in OnUpdate.
        if (!Singleton<SP_Director>.Single.MSGHandleShapeHitBox(this))
        {
            // 碰撞失败音效
            SP_Sound.daoju_tanhui();
        }
        base.OnTouchOver(T);
    }

    private int GetLastNameChar(UnityEngine.Object o)
    {
        return o.name[o.name.Length - 1] - '0';
    }

    private void _onclickSoundRead()
    {
        // Names ending in 0–9 each play a shape-name clip; other endings play nothing.
        switch (GetLastNameChar(this))
        {
            case 0:
                SP_Sound.xingzhuang_yuanxing();
                break;
            case 1:
                SP_Sound.xingzhuang_tuoyuanxing();
                break;
            case 2:
                SP_Sound.xingzhuang_zhengfangxing();
                break;
            case 3:
                SP_Sound.xingzhuang_lingxing();
                break;
            case 4:
                SP_Sound.xingzhuang_sanjiaoxing();
                break;
            case 5:
                SP_Sound.xingzhuang_hongxin ();
                break;
            case 6:
                SP_Sound.xingzhuang_wubianxing();
                break;
            case 7:
                SP_Sound.xingzhuang_tixing();
                break;
            case 8:
                SP_Sound.xingzhuang_huaban();
                break;
            case 9:
                SP_Sound.xingzhuang_xingxing();
                break;
        }
    }

}
