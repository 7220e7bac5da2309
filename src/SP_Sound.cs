/*
 * Static wrappers that play named clips through the SCSound singleton, one method per gameplay
 * cue, called by the scene's scripts. onInitstance sets SCSound.defaultPath to "Shape/";
 * SP_Director and SP_HomeButton call it in Start before playing anything. Several wrappers share
 * one clip: the window_tanchu, cuowu_zhengdong, xingxing_danti, guoguan_guli and
 * button_fanhui_dianji variants.
 */
using UnityEngine;

public class SP_Sound : SCSound
{
    //initstance
    public static void onInitstance()
    {
        // default path!!!!!!!!!
        SCSound.defaultPath = "Shape/";
    }

    //title
    public static void title_wenzi()
    {
        // Title animation cues, played from SP_LoadingText.
        Single.Play("title_wenzi", false);
    }

    public static void title_tiantianquan()
    {
        Single.Play("title_tiantianquan", false);
    }

    public static void title_laoshu()
    {
        Single.Play("title_laoshu", false);
    }

    public static void title_kaishianniu()
    {
        Single.Play("title_kaishianniu", false);
    }

    ////scene 01
    public static void button_fanhui_dianji01()
    {
        Single.Play("button_fanhui_dianji", false);
    }

    public static void button_kaishi_dianji()
    {
        // Start button on the title screen.
        Single.Play("button_kaishi_dianji", false);
    }


    ////scene 02
    public static void window_tanchu01()
    {
        // SP_UI plays the 03 variant when it opens the pause menu.
        Single.Play("window_tanchu", false);
    }

    public static void window_tanchu02()
    {
        Single.Play("window_tanchu", false);
    }

    public static void window_tanchu03()
    {
        Single.Play("window_tanchu", false);
    }

    public static void window_tanchu04()
    {
        // The only variant that passes true; SP_UI plays it when leaving the pause menu.
        Single.Play("window_tanchu", true);
    }

    /// <summary>
    /// Plays nothing; SP_NGUILabel calls it each second while 10 or more seconds remain.
    /// </summary>
    public static void UI_daojishi()
    {
    }

    public static void UI_daojishi_xintiao()
    {

        // Heartbeat for the last seconds, paired with SP_UITime.HeartbeatOnce.
        Single.Play("UI_daojishi_xintiao", false);
    }

    public static void timeisupOfPromp()
    {
        // Played by SP_Score when time runs out.
        Single.Play("timeisup_yinyue", false);
    }

    public static void timeisupPlaying()
    {
        Single.Play("", false);
    }

    ////scene 03
    public static void button_fanhui_dianji03()
    {
        Single.Play("button_fanhui_dianji", false);
    }

    public static void tongguan_yuyin_great()
    {
        // SP_Score plays great for a score of 1, amazing for 2 and notbad for 3.
        Single.Play("tongguan_yuyin_great", false);
    }

    public static void tongguan_yuyin_amazing()
    {
        Single.Play("tongguan_yuyin_amazing", false);
    }

    public static void tongguan_yuyin_notbad()
    {
        Single.Play("tongguan_yuyin_notbad", false);
    }

    public static void tongguan_xingxing()
    {
        Single.Play("tongguan_xingxing", false);
    }

    public static void tongguan_yingyue()
    {
        Single.Play("tongguan_yingyue", false);
    }

    ////other
    public static void button_dianji()
    {
        Single.Play("button_dianji", false);
    }

    public static void chuansongdai()
    {
        // Started with index 1 so that StopChuansongdai can stop it by the same index.
        Single.Play("chuansongdai", 1);
    }

    public static void StopChuansongdai()
    {
        Single.Stop(1);
    }

    public static void hezi_tanchu()
    {
        Single.Play("hezi_tanchu", false);
    }

    public static void hezi_dakai()
    {
        Single.Play("hezi_dakai", false);
    }

    public static void daoju_dianji()
    {
        Single.Play("daoju_dianji", false);
    }

    public static void daoju_tanhui()
    {
        Single.Play("daoju_tanhui", false);
    }

    public static void xingxing_danti01()
    {
        // A matched drop in SP_Director.
        Single.Play("xingxing_danti", false);
    }

    public static void cuowu_zhengdong01()
    {
        // A wrong drop in SP_Director; the 02 variant is a mouse eating a shape in SP_Mouse.
        Single.Play("cuowu_zhengdong", false);
    }

    public static void laoshu_chuxian()
    {
        Single.Play("laoshu_chuxian", false);
    }

    public static void laoshu_chidongxi()
    {
        Single.Play("laoshu_chidongxi", false);
    }

    public static void cuowu_zhengdong02()
    {
        Single.Play("cuowu_zhengdong", false);
    }

    public static void xingxing_danti02()
    {
        // Tapping a mouse.
        Single.Play("xingxing_danti", false);
    }

    public static void guoguan_guli_01()
    {
        // Played together with guoguan_hezi_yichu from the second level on.
        Single.Play("guoguan_guli_01", false);
    }

    public static void guoguan_guli_02()
    {
        Single.Play("guoguan_guli_01", false);
    }

    public static void guoguan_guli_03()
    {
        Single.Play("guoguan_guli_01", false);
    }

    public static void guoguan_hezi_yichu()
    {
        Single.Play("guoguan_hezi_yichu", false);
    }

    public static void BGM_04()
    {

        Single.PlayBackgroundMusic("BGM_04", 1f);
    }

    public static void xingzhuang_zhengfangxing()
    {
        // SP_Shape chooses among these shape-name clips by the last digit of its name.
        Single.Play("xingzhuang_zhengfangxing", false);
    }

    public static void xingzhuang_changfangxing()
    {
        Single.Play("xingzhuang_changfangxing", false);
    }

    public static void xingzhuang_yuanxing()
    {
        Single.Play("xingzhuang_yuanxing", false);
    }

    public static void xingzhuang_tuoyuanxing()
    {
        Single.Play("xingzhuang_tuoyuanxing", false);
    }

    public static void xingzhuang_sanjiaoxing()
    {
        Single.Play("xingzhuang_sanjiaoxing", false);
    }

    public static void xingzhuang_tixing()
    {
        Single.Play("xingzhuang_tixing", false);
    }

    public static void xingzhuang_huaban()
    {
        Single.Play("xingzhuang_huaban", false);
    }

    public static void xingzhuang_xingxing()
    {
        Single.Play("xingzhuang_xingxing", false);
    }

    public static void xingzhuang_hongxin()
    {
        Single.Play("xingzhuang_hongxin", false);
    }

    public static void xingzhuang_lingxing()
    {
        Single.Play("xingzhuang_lingxing", false);
    }

    public static void xingzhuang_wubianxing()
    {
        Single.Play("xingzhuang_wubianxing", false);
    }
}
