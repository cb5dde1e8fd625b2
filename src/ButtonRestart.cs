/*
 * Plays the decision sound, waits 0.3 unscaled seconds, restores timeScale to 1, since it carries
 * across scene loads, and reloads the main scene.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

public class ButtonRestart : Token
{
    public void OnClick()
    {
        SoundPlayer.instance.playSE("decisionSE");
        base.StartCoroutine("SceneManage");
    }

    private IEnumerator SceneManage()
    {
        yield return base.StartCoroutine(TimeUtil.WaitForSecondsIgnoreTimeScale(0.3f));
        Time.timeScale = 1f;
        SceneManager.LoadScene("main");
        yield break;
    }
}
