/*
 * Plays the decision sound, waits 0.3 seconds of unscaled time, stores "Normal" in the static
 * GameController.difficulty, then loads the main scene.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

public class ButtonNormal : Token
{
    public void OnClick()
    {
        SoundPlayer.instance.playSE("decisionSE");
        base.StartCoroutine("SceneManage");
    }

    private IEnumerator SceneManage()
    {
        yield return base.StartCoroutine(TimeUtil.WaitForSecondsIgnoreTimeScale(0.3f));
        GameController.difficulty = "Normal";
        SceneManager.LoadScene("main");
        yield break;
    }
}
