/*
 * Logs in through the NCMB user service with the name and password typed into the two input
 * fields, after the decision sound and a 0.3-second unscaled wait. The coroutine ends as soon as
 * the request starts; the callback does the rest. On success the name becomes
 * ButtonSignUp.currentPlayerName and the main scene loads; on failure the service's error message
 * appears in the Error text.
 */
using System.Collections;
using NCMB;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class ButtonLogin : Token
{
    public void OnClick()
    {
        string id = GameObject.Find("NameInputField").GetComponent<InputField>().text;
        string password = GameObject.Find("PassInputField").GetComponent<InputField>().text;
        SoundPlayer.instance.playSE("decisionSE");
        base.StartCoroutine(this.Login(id, password));
    }

    public IEnumerator Login(string id, string password)
    {
        yield return base.StartCoroutine(TimeUtil.WaitForSecondsIgnoreTimeScale(0.3f));
        Debug.Log("Login試行中" + ButtonSignUp.currentPlayerName);
        NCMBUser.LogInAsync(id, password, delegate(NCMBException e)
        {
            if (e == null)
            {
                ButtonSignUp.currentPlayerName = id;
                Debug.Log("Login成功" + ButtonSignUp.currentPlayerName);
                SceneManager.LoadScene("main");
            }
            else
            {
                GameObject.Find("Error").GetComponent<Text>().text = e.ErrorMessage;
            }
        });
        yield break;
    }
}
