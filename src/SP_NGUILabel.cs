/*
 * Writes the level number and the countdown into two NGUI labels as two-digit strings and plays
 * ticking cues as the countdown changes.
 */
using UnityEngine;

public class SP_NGUILabel : Singleton<SP_NGUILabel>
{
    public UILabel level;
    public UILabel time;

    public void SetGameLevel(int x)
    {
        // Two digits: 3 gives "03" and 10 gives "10"; 100 or more gives extra digits.
        int a = x / 10;
        int b = x % 10;
        if (level != null)
        {
            level.text = a.ToString() + b.ToString();
        }
    }

    public void SetGameTime(float t)
    {
        // Truncates to whole seconds, so 9.7 gives "09".
        int a = (int)t / 10;
        int b = (int)t % 10;

        if (time != null)
        {
            string s = a.ToString() + b.ToString();
            // Cues fire only when the text changes, so once per second. There is a heartbeat from
            // 09 down to 01, nothing at 00, and UI_daojishi, which plays nothing, from 10 up.
            if (time.text != s)
            {
                if (a <= 0)
                {
                    if (b > 0)
                    {
                        Singleton<SP_UITime>.Single.HeartbeatOnce();
                        SP_Sound.UI_daojishi_xintiao();
                    }
                }
                else
                {
                    SP_Sound.UI_daojishi();
                }
            }

            time.text = s;
        }
    }
}
