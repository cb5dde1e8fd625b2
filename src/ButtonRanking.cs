/*
 * Opens the ranking panel and fills it with up to three of the lowest scores below 599 from the
 * NCMB Score class, each shown with its player name as minutes and seconds.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using NCMB;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class ButtonRanking : Token
{
    public void OnClick()
    {
        SoundPlayer.instance.playSE("decisionSE");
        base.StartCoroutine("GetScore");
    }

    private IEnumerator GetScore()
    {
        yield return base.StartCoroutine(TimeUtil.WaitForSecondsIgnoreTimeScale(0.3f));
        UnityEngine.Object.Instantiate(Resources.Load("Prefabs/RankingUI"));
        NCMBQuery<NCMBObject> query = new NCMBQuery<NCMBObject>("Score");
        // The starting score of 600 that sign-up saves falls outside this filter, so accounts with
        // only that value are not listed.
        query.WhereLessThan("Score", 599);
        query.OrderByAscending("Score");
        query.Limit = 3;
        query.FindAsync(delegate(List<NCMBObject> objList, NCMBException e)
        {
            // On a query error the panel stays exactly as instantiated.
            if (e != null)
            {
                return;
            }
            // Fills rows 1Name/1Score through 3Name/3Score from objList; rows without a score stay
            // as they are.
            for (int i = 1; i <= Math.Min(3, objList.Count); i++)
            {
                GameObject.Find(i + "Name").GetComponent<Text>().text = Convert.ToString(objList[i - 1]["Name"]);
                GameObject.Find(i + "Score").GetComponent<Text>().text = this.FormatScore(Convert.ToInt32(objList[i - 1]["Score"]));
            }
        });
        yield break;
    }

    /// <summary>
    /// Treats Score as seconds: 125 gives 2 minutes and 5 seconds, shown as 02:05.
    /// </summary>
    private string FormatScore(int Score)
    {
        int minutes = Score / 60;
        int seconds = Score - minutes * 60;
        return minutes.ToString("00") + ":" + seconds.ToString("00");
    }
}
