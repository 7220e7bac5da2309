/*
 * Pause-menu and result-screen buttons. OnClick dispatches on the name of the button's parent
 * object. Pausing saves the touch mode, pauses all sound and sets Time.timeScale to 0. Continuing,
 * going back to "Loading" or restarting first runs OnGameResume, which undoes all of that.
 */
using UnityEngine;

public class SP_UI : SCGameBase
{
    public GameObject backbutton;
    public GameObject backInterface;

    /// <summary>
    /// Static, so the mode saved by the back button's instance is visible to the instance on the
    /// continue button.
    /// </summary>
    private static int _gGameTouchState = 0;
    public void OnClick()
    {
        // Only backbutton, smallback and smallgoon are dispatched; any other parent, or no parent,
        // does nothing.
        if (transform.parent == null)
        {
            return;
        }
        string O = transform.parent.gameObject.name;
        if (O == "backbutton")
        {
            OnPressBackButton();
        }
        else if (O == "smallback")
        {
            OnPressGoBack();
        }
        else if (O == "smallgoon")
        {
            OnPressGoOn();
        }
    }

    private void OnPressBackButton()
    {
        SP_Sound.window_tanchu03();
        SCSound.getSingleton().PauseBackgroundMusic();
        SCSound.getSingleton().PauseAll();
        backbutton.SetActive(false);
        backInterface.SetActive(true);

        _gGameTouchState = SCTouchBaseRoot.GGState;
        SCTouchBaseRoot.SetCustomMode(0);
        // Freezes SP_Director's countdown and any WaitForSeconds waits until OnGameResume.
        Time.timeScale = 0;
    }

    private void OnPressGoBack()
    {
        // Resumes before loading, because Time.timeScale carries over into the next scene.
        OnGameResume();

        Application.LoadLevel("Loading");
        SP_Sound.window_tanchu04();
    }

    private void OnPressGoOn()
    {
        backbutton.SetActive(true);
        backInterface.SetActive(false);

        OnGameResume();

        SP_Sound.window_tanchu04();
    }

    private void OnPressRebuild()
    {
        OnGameResume();

        // Reloads the current scene, which starts the game again.
        Application.LoadLevel(Application.loadedLevel);
        SP_Sound.window_tanchu04();
    }

    private void OnGameResume()
    {
        Time.timeScale = 1;
        SCTouchBaseRoot.SetCustomMode(_gGameTouchState);

        SCSound.getSingleton().ResumeBackgroundMusic();
        SCSound.getSingleton().ResumeAll();
    }

    private void OnScoreBack()
    {
        SP_Sound.button_fanhui_dianji03();
        // Result-screen buttons: this one goes back to "Loading" and OnScoreReStart reloads the
        // current scene. Neither needs OnGameResume, because SP_Score leaves timeScale unchanged.
        Application.LoadLevel("Loading");
    }

    private void OnScoreReStart()
    {
        SP_Sound.button_fanhui_dianji03();
        Application.LoadLevel(Application.loadedLevel);
    }
}
