/*
 * Sets GameController.difficulty to "SpeedRun" after the sound and 0.3-second wait, then loads
 * main only if a player name is recorded; otherwise it opens the login panel, whose successful
 * login loads main with that difficulty already set.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

public class ButtonSpeedRun : Token
{
    public void OnClick()
    {
        SoundPlayer.instance.playSE("decisionSE");
        base.StartCoroutine("SceneManage");
    }

    private IEnumerator SceneManage()
    {
        yield return base.StartCoroutine(TimeUtil.WaitForSecondsIgnoreTimeScale(0.3f));
        GameController.difficulty = "SpeedRun";
        if (ButtonSignUp.currentPlayerName != null)
        {
            SceneManager.LoadScene("main");
        }
        else
        {
            UnityEngine.Object.Instantiate(Resources.Load("Prefabs/LoginUI"));
        }
        yield break;
    }
}
