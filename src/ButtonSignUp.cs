/*
 * Registers a new NCMB user from the two input fields, then logs in with the same credentials. On
 * success it also saves a Score row holding the name and a starting score of 600, and records the
 * name in the static currentPlayerName that ButtonLogin and ButtonSpeedRun use.
 */
using System.Collections;
using NCMB;
using UnityEngine;
using UnityEngine.UI;

public class ButtonSignUp : Token
{
    public void OnClick()
    {
        string id = GameObject.Find("NameInputField").GetComponent<InputField>().text;
        string password = GameObject.Find("PassInputField").GetComponent<InputField>().text;
        SoundPlayer.instance.playSE("decisionSE");
        base.StartCoroutine(this.SignUp(id, password));
    }

    public IEnumerator SignUp(string id, string password)
    {
        NCMBUser ncmbuser = new NCMBUser
        {
            UserName = id,
            Password = password
        };
        // Set inside the callback so the loop below can tell the request has finished, whether it
        // succeeded or failed.
        bool answered = false;
        ncmbuser.SignUpAsync(delegate(NCMBException e)
        {
            answered = true;
            if (e == null)
            {
                NCMBObject ncmbobject = new NCMBObject("Score");
                ncmbobject["Name"] = id;
                ncmbobject["Score"] = 600;
                // The save is started without waiting for its result.
                ncmbobject.SaveAsync();
                Debug.Log("現在のユーザー" + id + "で新しくクラスScoreを作成しました。");
                ButtonSignUp.currentPlayerName = id;
                Debug.Log("Signup成功" + ButtonSignUp.currentPlayerName);
            }
            else
            {
                GameObject.Find("Error").GetComponent<Text>().text = e.ErrorMessage;
            }
        });
        // Login begins once the sign-up callback has run, so a new account exists by then.
        while (!answered)
        {
            yield return null;
        }
        // The login step runs after either outcome of the sign-up request.
        ButtonLogin buttonLogin = new ButtonLogin();
        yield return base.StartCoroutine(buttonLogin.Login(id, password));
        yield break;
    }

    /// <summary>
    /// ButtonSpeedRun treats null here as no logged-in player.
    /// </summary>
    public static string currentPlayerName;
}
