/*
 * Places a quit button at the top-left corner of the orthographic main camera, inset by half the
 * sprite width plus 15 units. E.g. orthographic size 384, aspect 4:3 and width 100 give (-447,
 * 319). The button is hidden on iPhone, and a click quits the application.
 */
using UnityEngine;

public class SP_HomeButton : SCTouchButton
{
    void Start()
    {
        SP_Sound.onInitstance();
        if (!SCSound.getSingleton().IsBackgroundMusicPlaying())
        {
            SCSound.getSingleton().ResumeBackgroundMusic();
        }

        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            gameObject.SetActive(false);
            return;
        }

        Camera c = Camera.main;
        Vector3 v = new Vector3(-(c.orthographicSize * c.aspect), c.orthographicSize, 0);
        float width = this.sprender.sprite.rect.width;
        
        v.z = this.transform.position.z;
        v += new Vector3(width / 2 + 15f, -(width / 2 + 15f), 0);

        this.transform.position = v;
    }

    public override void OnClick()
    {
        Application.Quit();
    }
}
