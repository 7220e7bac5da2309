/*
 * Title-screen start control. Touch stays off until AnimFuncLoadingStop, run when the intro
 * animation finishes, enables it and sets the animator speed to 0. A press is refused while an ad
 * panel or the quit panel is showing. A release shrinks the button, plays a click and loads the
 * "Shape" scene one second later. The Anim* methods play the title sound cues.
 */
using UnityEngine;

public class SP_LoadingText : SCTouchBase
{
    public GameObject button;

    void Start()
    {
        SCTouchBaseRoot.SetRunningMode();
        CloseTouchEvent();
    }
    // 动画播放完成时
    public void AnimFuncLoadingStop()
    {
        OpenTouchEvent();
        animator.speed = 0;

        if (debug)
        {
            print("Y");
        }
    }

    public override bool OnTouchDown(Vector3 T)
    {
        if (IsAd())
        {
            return false;
        }

        if (VQuitPanelScript.IsGameQuit())
        {
            return false;
        }

        return base.OnTouchDown(T);
    }

    public override bool OnTouchUp(Vector3 T)
    {
        ButtonClickEvent();
        return base.OnTouchUp(T);
    }

    public override void OnTouchOver(Vector3 T)
    {
        base.OnTouchOver(T);
    }

    private void ButtonClickEvent()
    {
        CloseTouchEvent();

        if (debug)
        {
            print("click event!");
        }

        // 停止动画
        animator.enabled = false;

        // 按钮效果
        iTween.ScaleTo(button, iTween.Hash("scale", Vector3.zero, "time", 0.8f, "easetype", iTween.EaseType.easeInBack));
        // The 1 s delay lets the 0.8 s shrink finish before the scene changes.
        Invoke("WaitForLoadLevel", 1);
        SP_Sound.button_kaishi_dianji();
    }

    private void OnUpdateAlpha(float a)
    {
        // Changes only the alpha of the button sprite and keeps its color.
        SpriteRenderer sr = button.GetComponent<SpriteRenderer>();
        var f = sr.color;
        f.a = a;
        sr.color = f;
    }

    private void WaitForLoadLevel()
    {
        Application.LoadLevel("Shape");
    }

    private void AnimTextEnd()
    {
        SP_Sound.title_wenzi();
    }

    private void AnimQuanJump()
    {
        SP_Sound.title_tiantianquan();
    }

    private void AnimShowBeginButton()
    {
        SP_Sound.title_kaishianniu();
    }

    private bool IsAd()
    {
        // GameObject.Find returns only active objects, so this is true only while the ad panel is
        // active.
        GameObject g = GameObject.Find("Ad/UIRoot/PanelAd");

        if (g != null)
        {
            return true;
        }
        return false;
    }
}
