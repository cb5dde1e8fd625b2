/*
 * Keeps the round clock in the static fields minute, seconds and totalTime, counting down to 0 or
 * up to 600 depending on CountDown. Each frame, totalTime is rebuilt from minute and seconds, so
 * values other scripts write there take effect. The display changes only when the whole-second
 * value changes.
 */
using UnityEngine;
using UnityEngine.UI;

public class Timer : Token
{
    public GameObject Canvas;
    public static float totalTime;
    public static int minute;
    public static float seconds;
    private float oldSeconds;
    public static bool CountDown = true;
    Text timerText;

    // Start is called before the first frame update
    void Start()
    {
        // Setting oldSeconds to 0 means a count-up from 0:00 first redraws the text after one full
        // second.
        totalTime = minute * 60 + seconds;
        oldSeconds = 0f;
        timerText = GetComponentInChildren<Text>();
    }

    // Update is called once per frame
    void Update()
    {
        // カウントダウン
        if (CountDown)
        {
            if(totalTime <= 0.0f)
            {
                // Once the clock has reached zero it stays frozen there; GameController watches
                // for this to end the round.
                return;
            }

            // For example, minute 1 and seconds 59.7 rebuild 119.7, from which the frame time is
            // then subtracted.
            totalTime = minute * 60 + seconds;
            totalTime -= Time.deltaTime;
        }
        // カウントアップ
        else
        {
            // The 600-second cap matches the SpeedRun game-over check in GameController.
            if (totalTime >= 600.0f)
            {
                return;
            }

            totalTime = minute * 60 + seconds;
            totalTime += Time.deltaTime;
        }
        // 119.2 becomes minute 1 and seconds 59.2, which displays as "01:59".
        minute = (int)totalTime / 60;
        seconds = totalTime - minute * 60;
        if ((int)seconds != (int)oldSeconds)
        {
            timerText.text = minute.ToString("00") + ":" + ((int)seconds).ToString("00");
        }
        oldSeconds = seconds;
    }
}
