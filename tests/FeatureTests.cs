/*
 * Plays each feature of the game through the text commands of Do, then checks scenes, static game
 * values, objects found by name or tag, UI texts and the captured output. Hand-placed cells start
 * from Field, a round with bursts switched off, and a division rate of -1 holds the number of
 * bacteria still.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>One short test for each thing the game does, from the title to the sound.</summary>
public class FeatureTests : GameTest
{
    /// <summary>
    /// Easy loads the round after a delay: still the title at 0.28 s, main by 0.38 s. It sets CP
    /// rate 0.01, division rate 19, a cap of 100 bacteria, 6 CP per kill and a 120 s countdown.
    /// </summary>
    [Fact]
    public void DifficultyFromTheTitle()
    {
        Do("click Easy", "wait 0.28");
        Assert.Equal("title", Scene);
        Do("wait 0.1");
        Assert.Equal("main", Scene);
        Assert.Equal((0.01f, 19f, 100f, 6f), (Dendriticcell.cprate, Bacteria.divisionrate, Bacteria.maxbacteria, Bacteria.gaincp));
        Assert.True(Timer.CountDown);
        Assert.InRange(Timer.totalTime, 119.8f, 120f);
        Assert.Contains("sound: decisionSE", Output);
        Assert.Contains("sound: mainBGM", Output);
    }

    /// <summary>
    /// Without a player name SpeedRun opens the login panel; with one it loads a round whose clock
    /// counts up, logged as Clock: 00:01.
    /// </summary>
    [Fact]
    public void SpeedRunNeedsALogIn()
    {
        Do("click SpeedRun", "wait 0.4");
        Assert.Equal("title", Scene);
        Assert.NotNull(GameObject.Find("LoginUI(Clone)"));
        ButtonSignUp.currentPlayerName = "alice";
        Do("click SpeedRun", "wait 1.5");
        Assert.Equal("main", Scene);
        Assert.False(Timer.CountDown);
        Assert.Contains("Clock: 00:01", Output);
        Assert.Contains("sound: speedrunBGM", Output);
    }

    /// <summary>
    /// Signing up logs in, enters the round and stores one score of 600, which is read back as a
    /// long.
    /// </summary>
    [Fact]
    public void SigningUp()
    {
        Do("click SpeedRun", "wait 0.4", "type NameInputField alice", "type PassInputField secret", "click SignUp", "wait 0.4");
        Assert.Equal("main", Scene);
        Assert.Equal("alice", ButtonSignUp.currentPlayerName);
        Assert.Equal(600L, Assert.Single(Scores("alice"))["Score"]);
    }

    /// <summary>
    /// A wrong password keeps the title and fills the Error text; the right one, typed into the
    /// same panel, logs in.
    /// </summary>
    [Fact]
    public void LoggingIn()
    {
        SignUp("alice", "secret", 600);
        Do("click SpeedRun", "wait 0.4", "type NameInputField alice", "type PassInputField wrong", "click Login", "wait 0.4");
        Assert.Equal("title", Scene);
        Assert.Null(ButtonSignUp.currentPlayerName);
        Assert.NotEqual("", Text("Error"));
        Do("type PassInputField secret", "click Login", "wait 0.4");
        Assert.Equal("main", Scene);
        Assert.Equal("alice", ButtonSignUp.currentPlayerName);
    }

    /// <summary>
    /// The ranking lists the three lowest scores under 599 as mm:ss, so 30 gives 00:30, 125 gives
    /// 02:05 and 598 gives 09:58.
    /// </summary>
    [Fact]
    public void RankingOfSpeedRuns()
    {
        foreach ((string name, int score) in new[] { ("a", 600), ("b", 599), ("c", 598), ("d", 30), ("e", 125) })
        {
            AddScore(name, score);
        }
        Do("click Ranking", "wait 0.4");
        string[] rows = { "1Name", "1Score", "2Name", "2Score", "3Name", "3Score" };
        Assert.Equal(new[] { "d", "00:30", "e", "02:05", "c", "09:58" }, rows.Select(Text));
    }

    /// <summary>
    /// The first frame throws one burst of three bacteria inside x ±6.3 and y ±3.3; destroying them
    /// all with division off wins the round.
    /// </summary>
    [Fact]
    public void ARound()
    {
        Enter("Easy");
        Engine.Run(1);
        Assert.Equal(1, GameController.burstCount);
        GameObject[] burst = GameObject.FindGameObjectsWithTag("Bacteria");
        Assert.Equal(3, burst.Length);
        Assert.All(burst, b => Assert.True(Mathf.Clamp(b.transform.position.x, -6.3f, 6.3f) == b.transform.position.x
            && Mathf.Clamp(b.transform.position.y, -3.3f, 3.3f) == b.transform.position.y));
        Do("wait 1");
        Assert.InRange(Timer.totalTime, 118.9f, 119.1f);
        Neutrophil far = Neutrophil.Add(0f, 50f);
        Bacteria.divisionrate = -1f;
        foreach (GameObject bacterium in GameObject.FindGameObjectsWithTag("Bacteria"))
        {
            Object.Destroy(bacterium);
        }
        Do("wait 0.1");
        Assert.Equal("Easy", Text("DifficultyText"));
        // The clear stops time, shows the difficulty as the result, silences the Canvas audio
        // source and the far cell's sound, and freezes the clock.
        Assert.Equal(0f, Time.timeScale);
        Assert.Contains("sound: gameclearSE", Output);
        Assert.False(GameObject.Find("Canvas").GetComponent<AudioSource>().isPlaying);
        Assert.False(far.GetComponent<AudioSource>().isPlaying);
        float clock = Timer.totalTime;
        Do("wait 1");
        Assert.Equal(clock, Timer.totalTime);
    }

    /// <summary>
    /// Continue resumes only after a delay: time is still 0 and the clock unchanged 0.28 s on.
    /// Restart reloads the round at normal speed, with placed cells gone and the clock reset.
    /// </summary>
    [Fact]
    public void Pausing()
    {
        Enter("Easy");
        Neutrophil far = Neutrophil.Add(0f, 50f);
        Do("wait 0.1", "key Escape", "wait 0.02");
        Assert.Equal(0f, Time.timeScale);
        Assert.NotNull(GameObject.Find("PauseUI(Clone)"));
        Assert.False(far.GetComponent<AudioSource>().isPlaying);
        float clock = Timer.totalTime;
        Do("click Continue", "wait 0.28");
        Assert.Equal((0f, clock), (Time.timeScale, Timer.totalTime));
        Do("wait 0.1");
        Assert.Equal(1f, Time.timeScale);
        Assert.True(GameController.pauseUIInstance == null);
        Do("key Escape", "wait 0.02", "click Restart", "wait 0.4");
        Assert.Equal(("main", 1f), (Scene, Time.timeScale));
        Assert.True(far == null);
        Assert.InRange(Timer.totalTime, 119.8f, 120f);
        Do("key Escape", "wait 0.02", "click BacktoTitle", "wait 0.4");
        Assert.Equal(("title", 1f), (Scene, Time.timeScale));
    }

    /// <summary>
    /// Screen point 960,540 brings the player cell to world (8, 4.5) within 2.1 s.
    /// </summary>
    [Fact]
    public void ThePlayerCell()
    {
        Field();
        Do("mouse 960 540", "wait 2.1");
        Dendriticcell cell = GameObject.Find("Dendriticcell").GetComponent<Dendriticcell>();
        Assert.Equal((8f, 4.5f), (cell.X, cell.Y));
        Assert.InRange(float.Parse(Text("CP")), Dendriticcell.cp - 1f, Dendriticcell.cp);
        // An icon's _HSLAAdjust z is 0 for a unit that can be afforded and -0.3 for one that can't
        // yet.
        Assert.Equal(0f, Icon("NeutrophilIcon").z);
        Assert.Equal(-0.3f, Icon("MacrophageIcon").z);
        float cp = Dendriticcell.cp;
        // Z deploys at the cell's position; cp loses the cost but gains 2 over the 0.04 s, and the
        // icon's fill restarts near 0.
        Do("key Z", "wait 0.04");
        Neutrophil deployed = Assert.Single(GameObject.FindGameObjectsWithTag("Neutrophil")).GetComponent<Neutrophil>();
        Assert.Equal((8f, 4.5f), (deployed.X, deployed.Y));
        Assert.Equal(cp + 2f - Dendriticcell.NeutrophilCost, Dendriticcell.cp);
        Assert.InRange(GameObject.Find("NeutrophilIcon").GetComponent<UnityEngine.UI.Image>().fillAmount, 0f, 0.05f);
    }

    [Fact]
    public void TheBacteria()
    {
        Field();
        Bacteria bacterium = Bacteria.Add(3f, 0f);
        float cp = Dendriticcell.cp;
        Macrophage.Add(3f, 0f);
        Do("wait 0.02");
        Assert.True(bacterium == null);
        Assert.Equal(0, Count("Bacteria"));
        Assert.True(Count("DestroyParticle") > 0);
        Assert.Contains("sound: bacteriadestroySE", Output);
        Assert.True(Dendriticcell.cp >= cp + Bacteria.gaincp);
    }

    /// <summary>
    /// The neutrophil moves toward the nearer bacterium at x 3, releases 10 toxins within 0.1 s,
    /// and dies between 2.9 s and 3.1 s.
    /// </summary>
    [Fact]
    public void TheNeutrophil()
    {
        Field();
        Bacteria.divisionrate = -1f;
        Bacteria.Add(3f, 0f);
        Bacteria.Add(-8f, 0f);
        Bacteria.Add(-8f, 1f);
        Neutrophil neutrophil = Neutrophil.Add(0f, 0f);
        Do("wait 0.1");
        Assert.Equal(10, Count("ToxinParticle"));
        Assert.True(neutrophil.X > 0.1f);
        Do("wait 2.8");
        Assert.False(neutrophil == null);
        Do("wait 0.2");
        Assert.True(neutrophil == null);
        Assert.Contains("sound: destroySE", Output);
    }

    /// <summary>
    /// Speed falls from 2 by one m_attenuation, then by 0.2 for the toxin, so 1.7 fits an
    /// m_attenuation of 0.1. Speed 0.6 gives a _HSLAAdjust y of -0.4, and 0.05 ends the cell within
    /// 0.6 s.
    /// </summary>
    [Fact]
    public void TheMacrophage()
    {
        Field();
        Bacteria.divisionrate = -1f;
        Bacteria.Add(3f, 0f);
        Bacteria.Add(-6f, 0f);
        Macrophage macrophage = Macrophage.Add(0f, 0f);
        Do("wait 0.5");
        Assert.True(macrophage.X > 0.5f);
        Assert.Equal(2f - macrophage.m_attenuation, macrophage.m_speed, 4);
        ToxinParticle.Add(macrophage.X, macrophage.Y);
        Do("wait 0.02");
        Assert.Equal(1.7f, macrophage.m_speed, 4);
        macrophage.m_speed = 0.6f;
        Do("wait 0.02");
        Assert.Equal(-0.4f, macrophage.GetComponent<Renderer>().material.GetVector("_HSLAAdjust").y, 4);
        macrophage.m_speed = 0.05f;
        Do("wait 0.6");
        Assert.True(macrophage == null);
        Assert.Contains("sound: destroySE", Output);
    }

    /// <summary>
    /// A helper T cell restores a slowed macrophage to 2 within a second, then excites a nearby B
    /// cell, which takes the helper's Excited sprite.
    /// </summary>
    [Fact]
    public void TheHelperTCell()
    {
        Field();
        Macrophage macrophage = Macrophage.Add(2f, 0f);
        macrophage.m_speed = 0.5f;
        THcell helper = THcell.Add(0f, 0f);
        Do("wait 1");
        Assert.Equal(2f, macrophage.m_speed);
        Assert.Contains("sound: recoverSE", Output);
        Bcell virgin = Bcell.Add(-2f, 0f);
        Do("wait 1.5");
        Assert.Equal("Bcell", virgin.tag);
        Assert.Same(helper.Excited, virgin.GetComponent<SpriteRenderer>().sprite);
        Assert.True(virgin.GetComponent<AudioSource>().isPlaying);
    }

    /// <summary>
    /// A B cell fires antibodies only once a helper T cell is near; it lives past 4.0 s and is gone
    /// by 4.3 s.
    /// </summary>
    [Fact]
    public void TheBCell()
    {
        Field();
        Bacteria.divisionrate = -1f;
        Bacteria.Add(5f, 0f);
        Bcell bcell = Bcell.Add(0f, 0f);
        Do("wait 0.1");
        Assert.Equal(0, Count("AntibodyParticle"));
        THcell.Add(-0.4f, 0f);
        Do("wait 0.1");
        Assert.Equal(10, Count("AntibodyParticle"));
        Assert.True(bcell.X > 0.02f);
        Do("wait 3.8");
        Assert.False(bcell == null);
        Do("wait 0.3");
        Assert.True(bcell == null);
    }

    /// <summary>
    /// Every particle kind moves at 1 to 5, starts at a scale of 0.5 to 0.95 and is gone within
    /// 2.54 s.
    /// </summary>
    [Fact]
    public void TheParticles()
    {
        Field();
        Token[] particles = { AntibodyParticle.Add(0f, 0f), ToxinParticle.Add(0f, 0f), DestroyParticle.Add(0f, 0f), RecoverParticle.Add(0f, 0f) };
        Do("wait 0.04");
        Assert.All(particles, p => Assert.InRange(p.Speed, 1f, 5f));
        Assert.All(particles, p => Assert.InRange(p.transform.localScale.x, 0.5f, 0.95f));
        Do("wait 2.5");
        Assert.All(particles, p => Assert.True(p == null));
    }

    /// <summary>
    /// playSE returns false and prints nothing for an unknown name, and reuses one SoundPlayer
    /// object.
    /// </summary>
    [Fact]
    public void TheSound()
    {
        Assert.True(SoundPlayer.instance.playSE("decisionSE"));
        GameObject source = GameObject.Find("SoundPlayer");
        Assert.True(SoundPlayer.instance.playSE("lanchSE"));
        Assert.False(SoundPlayer.instance.playSE("fanfare"));
        Assert.Same(source, GameObject.Find("SoundPlayer"));
        Assert.Equal("sound: decisionSE\nsound: lanchSE\n", Output.Replace("\r", ""));
        Do("wait 0.02", "click Easy", "wait 0.4");
        Assert.Equal("main", Scene);
        Assert.NotNull(GameObject.Find("MainSound"));
    }
}
