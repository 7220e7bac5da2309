/*
 * Shows the end-of-game panel. SetScore(x) disables the back button's collider, reveals root,
 * activates only show[x], pauses the music, turns touch off and then plays the result sounds.
 * SP_Director passes 0 for time up and 1–3 for stars. An x outside show's range leaves every entry
 * hidden.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// 保证此东西在Single中有一个
/// </summary>
public class SP_Score : Singleton<SP_Score>
{
    public GameObject backButton;
    public GameObject root;

    public GameObject[] show;

    public void SetScore(int x)
    {
        backButton.collider.enabled = false;
        root.SetActive(true);

        for (int i = 0; i < show.Length; i++)
        {
            if (i == x)
            {
                show[i].SetActive(true);
            }
            else
            {
                show[i].SetActive(false);
            }
        }
        SCSound.getSingleton().PauseBackgroundMusic();
        SCTouchBaseRoot.SetNothingMode();
        StartCoroutine(WaitforReadSound(x));
    }

    IEnumerator WaitforReadSound( int x)
    {
        // Time-up music for 0 and clear music otherwise. After 0.9 s comes a voice clip for 1, 2
        // or 3, and none for 0.
        if (x == 0)
        {
            SP_Sound.timeisupOfPromp();
        }
        else
        {
            SP_Sound.tongguan_yingyue();
        }
        yield return new WaitForSeconds(0.9f);

        if (x == 1)
        {
            SP_Sound.tongguan_yuyin_great();
        }
        if (x == 2)
        {
            SP_Sound.tongguan_yuyin_amazing();
        }
        if (x == 3)
        {
            SP_Sound.tongguan_yuyin_notbad();
        }
    }
    

}
