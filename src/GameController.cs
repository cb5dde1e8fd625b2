/*
 * Runs one round of play from the static difficulty string. Start copies that difficulty's tuning
 * into static fields on Dendriticcell, Bacteria and Timer, and picks the background music.
 * FixedUpdate drops clusters of bacteria at random points, one cluster every span seconds, until
 * createtime clusters have been made. Update checks each frame for a clear (no Bacteria-tagged
 * objects left) or a loss (the timer reaching its limit); either one shows a UI prefab and freezes
 * time. Escape opens the pause UI. In SpeedRun a clear also sends the elapsed seconds to the NCMB
 * "Score" class, and the stored value is replaced only when the new time is lower.
 */
using NCMB;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GameController : Token
{
    /// <summary>
    /// Number of clusters spawned so far. Start resets it, FixedUpdate caps it at createtime, and
    /// the clear checks require it to be nonzero so the empty field before the first spawn is not a
    /// win.
    /// </summary>
    public static int burstCount;
    /// <summary>
    /// Starts at 0, so the first cluster spawns on the first fixed step.
    /// </summary>
    float timeleft;
    public float span;
    public float createtime;
    /// <summary>
    /// It is a float compared against the int loop counter, so a fractional value rounds up: 2.5
    /// spawns 3 bacteria (j = 0, 1, 2).
    /// </summary>
    public float createnum;
    /// <summary>
    /// Only the exact strings tested in Start and Update have an effect; any other value leaves the
    /// Bacteria, Dendriticcell and Timer statics as they were and runs no clear or loss check.
    /// </summary>
    public static string difficulty;
    public float xMin, xMax, yMin, yMax;
    // With no time recorded yet, any time is lower.
    private int HighScore = int.MaxValue;
    [SerializeField]
    private GameObject pauseUIPrefab;
    /// <summary>
    /// Update null-checks these instances so each overlay is created only once, even though its
    /// condition stays true on later frames.
    /// </summary>
    public static GameObject pauseUIInstance;
    [SerializeField]
    private GameObject gameclearUIPrefab;
    public static GameObject gameclearUIInstance;
    [SerializeField]
    private GameObject gameoverUIPrefab;
    public static GameObject gameoverUIInstance;
    [SerializeField]
    private GameObject tutorialPrefab;
    public static GameObject tutorialInstance;

    // Start is called before the first frame update
    void Start()
    {
        burstCount = 0;
        // The default is a two-minute countdown. SpeedRun later switches to counting up from zero,
        // and Tutorial raises the limit to five minutes; Timer builds its totalTime from these
        // statics.
        Timer.minute = 2;
        Timer.seconds = 0;
        Timer.CountDown = true;
        // The main clip is assigned before the difficulty blocks so that Extra and SpeedRun can
        // replace it; the Play call at the end starts whichever clip was assigned last.
        GameObject.Find("Canvas").GetComponent<AudioSource>().clip 
            = (AudioClip)Resources.Load("Sounds/mainBGM");

        if (difficulty == "Easy")
        {
            Dendriticcell.cprate = 0.01f;
            Bacteria.divisionrate = 19.0f;
            Bacteria.maxbacteria = 100;
            Bacteria.gaincp = 6f;
        }
        if (difficulty == "Normal")
        {
            Dendriticcell.cprate = 0.03f;
            Bacteria.divisionrate = 39.0f;
            Bacteria.maxbacteria = 200;
            Bacteria.gaincp = 4f;
        }
        if (difficulty == "Hard")
        {
            Dendriticcell.cprate = 0.05f;
            Bacteria.divisionrate = 59.0f;
            Bacteria.maxbacteria = 300;
            Bacteria.gaincp = 2f;
        }
        if (difficulty == "Extra")
        {
            Dendriticcell.cprate = 0.05f;
            Bacteria.divisionrate = 99f;
            Bacteria.maxbacteria = 300;
            Bacteria.gaincp = 2f;
            GameObject.Find("Canvas").GetComponent<AudioSource>().clip
                = (AudioClip)Resources.Load("Sounds/extraBGM");
        }
        if (difficulty == "SpeedRun")
        {
            Dendriticcell.cprate = 0.05f;
            Bacteria.divisionrate = 79.0f;
            Bacteria.maxbacteria = 300;
            Bacteria.gaincp = 2f;
            Timer.minute = 0;
            Timer.seconds = 0;
            Timer.CountDown = false;
            GameObject.Find("Canvas").GetComponent<AudioSource>().clip
                = (AudioClip)Resources.Load("Sounds/speedrunBGM");
        }
        if (difficulty == "Tutorial")
        {
            Dendriticcell.cprate = 0.01f;
            Bacteria.divisionrate = 19.0f;
            Bacteria.maxbacteria = 100;
            Bacteria.gaincp = 6f;
            Timer.minute = 5;
            tutorialInstance = Instantiate(tutorialPrefab);
        }
        GameObject.Find("Canvas").GetComponent<AudioSource>().Play();
    }

    void FixedUpdate()
    {
        // Inside FixedUpdate, Time.deltaTime gives the fixed step length, so timeleft counts down
        // in game seconds and stops while timeScale is 0.
        timeleft -= Time.deltaTime;
        // With span 3 and createtime 5, clusters spawn at about 0, 3, 6, 9 and 12 seconds, and
        // then spawning stops for the rest of the round.
        if (timeleft <= 0.0f && burstCount < createtime)
        {
            timeleft = span;

            // 細菌の生成場所を範囲内でランダムに決定
            float x = Random.Range(xMin, xMax);
            float y = Random.Range(yMin, yMax);

            // 生成場所に細菌を生成
            for (int j = 0; j < createnum; j++)
            {
                // Each bacterium is offset by up to 0.2 on each axis from the shared centre, so
                // one burst forms a tight cluster.
                float rdx = x + Random.Range(-0.2f, 0.2f);
                float rdy = y + Random.Range(-0.2f, 0.2f);
                Bacteria.Add(rdx, rdy);
            }
            burstCount++;
        }
    }

    /// <summary>
    /// Clear is tested before loss in each branch, so if the last bacterium disappears on the frame
    /// the clock runs out, the round counts as a win.
    /// </summary>
    void Update()
    {
        // 難易度ごとに、ゲームクリア・オーバー判定を変更
        if (difficulty == "Easy" || difficulty == "Normal" || difficulty == "Hard" || difficulty == "Extra" || difficulty == "Tutorial")
        {
            // ゲームクリア判定
            if (GameObject.FindGameObjectsWithTag("Bacteria").Length == 0
                && gameclearUIInstance == null
                && burstCount != 0)
            {
                // Unit sounds and the BGM are stopped before the clear jingle plays, so the jingle
                // is heard alone.
                StopAllSE();
                GameObject.Find("Canvas").GetComponent<AudioSource>().Stop();
                Singleton<SoundPlayer>.instance.playSE("gameclearSE");
                gameclearUIInstance = Instantiate(gameclearUIPrefab);
                GameObject.Find("DifficultyText").GetComponent<Text>().text = difficulty;
                // A timeScale of 0 halts FixedUpdate, deltaTime-driven movement and the Timer
                // countdown, which freezes the field behind the overlay.
                Time.timeScale = 0;
            }

            // ゲームオーバー判定
            else if (Timer.totalTime <= 0.0f
                && gameoverUIInstance == null)
            {
                StopAllSE();
                GameObject.Find("Canvas").GetComponent<AudioSource>().Stop();
                Singleton<SoundPlayer>.instance.playSE("gameoverSE");
                gameoverUIInstance = Instantiate(gameoverUIPrefab);
                Time.timeScale = 0;
            }
        }
        // SpeedRun has no countdown: the clear screen shows the elapsed time instead of the
        // difficulty name, and a loss comes when the count-up reaches 600 seconds, the same cap
        // Timer uses.
        if (difficulty == "SpeedRun")
        {
            // ゲームクリア判定
            if (GameObject.FindGameObjectsWithTag("Bacteria").Length == 0
                && gameclearUIInstance == null
                && burstCount != 0)
            {
                StopAllSE();
                GameObject.Find("Canvas").GetComponent<AudioSource>().Stop();
                Singleton<SoundPlayer>.instance.playSE("gameclearSE");
                gameclearUIInstance = Instantiate(gameclearUIPrefab);
                GameObject.Find("DifficultyText").GetComponent<Text>().text
                    = Timer.minute.ToString("00") + ":" + ((int)Timer.seconds).ToString("00");
                // The score is elapsed time truncated to whole seconds, so a lower number is
                // better.
                PostScore((int)Timer.totalTime);
                Time.timeScale = 0;
            }

            // ゲームオーバー判定
            else if (Timer.totalTime >= 600.0f
                && gameoverUIInstance == null)
            {
                StopAllSE();
                GameObject.Find("Canvas").GetComponent<AudioSource>().Stop();
                Singleton<SoundPlayer>.instance.playSE("gameoverSE");
                gameoverUIInstance = Instantiate(gameoverUIPrefab);
                Time.timeScale = 0;
            }
        }

        // Escでポーズ
        if (Time.timeScale == 1f
            && Input.GetKeyDown(KeyCode.Escape)
            && pauseUIInstance == null)
        {
            // Because the timeScale == 1 test is required, Escape cannot open pause on top of the
            // clear or game-over screens, which have already set timeScale to 0.
            StopAllSE();
            Singleton<SoundPlayer>.instance.playSE("decisionSE");
            pauseUIInstance = Instantiate(pauseUIPrefab);
            Time.timeScale = 0;
        }
    }

    // 時間停止中に止まるようにSEを止める
    void StopAllSE()
    {
        // Only objects tagged Neutrophil or Bcell are silenced, and each of them is expected to
        // carry an AudioSource.
        foreach (GameObject n in GameObject.FindGameObjectsWithTag("Neutrophil"))
        {
            n.GetComponent<AudioSource>().Stop();
        }
        foreach (GameObject b in GameObject.FindGameObjectsWithTag("Bcell"))
        {
            b.GetComponent<AudioSource>().Stop();
        }
    }

    private void PostScore(int Score)
    {
        // The query runs asynchronously; the comparison and the save happen later, inside the
        // callback, not before this method returns.
        NCMB.NCMBQuery<NCMB.NCMBObject> query = new NCMB.NCMBQuery<NCMB.NCMBObject>("Score");

        //whereEqualTo("Name",プレイヤー名)を追加
        //現在表示されているプレイヤー名と一致するときだけ
        //結果を返してもらうになる
        query.WhereEqualTo("Name", ButtonSignUp.currentPlayerName);

        // Only the first returned record for the current player name is read or written.
        query.FindAsync((List<NCMB.NCMBObject> objList, NCMB.NCMBException e) =>
        {
            if (e == null)
            {
                //NCMb上の値を変数にしています
                //NCMB上のScoreカラムの値がnullか判定
                //ハイスコアを記録していないプレーヤーだと
                //値が存在しないためnullとなる
                if (objList[0]["Score"] != null)
                {
                    // HighScore starts at int.MaxValue, so when the record has no Score value, any
                    // finishing time is lower and gets saved.
                    HighScore = System.Convert.ToInt32(objList[0]["Score"]);
                }
                Debug.Log("オブフェクト検索成功。現在のハイスコア" + HighScore + "現在のユーザー" + ButtonSignUp.currentPlayerName + "で読み込みました。");
                Debug.Log("現在のハイスコア" + HighScore + "現在のスコア" + Score);
                //scoreがUnity,NCMB両方の値より小さい場合のみ
                //NCMBの値をscoreで上書き
                if (Score < HighScore)
                {
                    // SaveAsync is called without a callback, so this method does not learn
                    // whether the save succeeded.
                    objList[0]["Score"] = Score;
                    objList[0].SaveAsync();
                    Debug.Log("現在のハイスコア" + Score + "現在のユーザー" + ButtonSignUp.currentPlayerName + "で保存しました。");
                }
            }
            else
            {
                Debug.Log("オブフェクト検索失敗。ロードできません。");
            }
        });
    }
}
