/*
 * Resumes play: after the decision sound and a 0.3-second unscaled wait it restores timeScale to 1
 * and destroys the pause menu held in GameController.pauseUIInstance.
 */
using System;
using System.Collections;
using UnityEngine;

public class ButtonContinue : Token
{
    public void OnClick()
    {
        SoundPlayer.instance.playSE("decisionSE");
        base.StartCoroutine("TimeScaleManage");
    }

    private IEnumerator TimeScaleManage()
    {
        yield return base.StartCoroutine(TimeUtil.WaitForSecondsIgnoreTimeScale(0.3f));
        Time.timeScale = 1f;
        UnityEngine.Object.Destroy(GameController.pauseUIInstance);
        yield break;
    }
}
