/*
 * Plays the decision sound, waits 0.3 seconds of real time so the delay also runs while paused,
 * then restores timeScale to 1 and loads the title scene.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

public class ButtonBacktoTitle : Token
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
        SceneManager.LoadScene("title");
        yield break;
    }
}
