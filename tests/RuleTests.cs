/*
 * Checks the rules under the features one at a time: difficulty settings, deploy conditions,
 * division limits, antibody and toxin effects, helper T cell targeting, round endings, and the
 * backend's score and sign-up paths.
 */
using System.Linq;
using NCMB;
using UnityEngine;
using Xunit;

/// <summary>The rules, branches and error paths that those features rest on.</summary>
public class RuleTests : GameTest
{
    /// <summary>
    /// Extra sets division rate 99, a cap of 300 and 2 CP per kill, and plays extraBGM in place of
    /// mainBGM.
    /// </summary>
    [Fact]
    public void ExtraSwapsTheMusic()
    {
        Enter("Extra");
        Engine.Run(1);
        Assert.Equal((99f, 300f, 2f), (Bacteria.divisionrate, Bacteria.maxbacteria, Bacteria.gaincp));
        Assert.Contains("sound: extraBGM", Output);
        Assert.DoesNotContain("sound: mainBGM", Output);
    }

    /// <summary>
    /// The tutorial counts down from 300 s and ignores Z, since no cost can be paid, as the -0.3
    /// icon shows.
    /// </summary>
    [Fact]
    public void TutorialHasFiveMinutesItsPanelAndCostsNoneCanPay()
    {
        Enter("Tutorial");
        Do("wait 2.1", "key Z", "wait 0.1");
        Assert.InRange(Timer.totalTime, 297.7f, 298f);
        Assert.NotNull(GameObject.Find("TutorialUI(Clone)"));
        Assert.Equal(0, Count("Neutrophil"));
        Assert.Equal(-0.3f, Icon("NeutrophilIcon").z);
    }

    /// <summary>
    /// A Z 0.02 s after the first is refused during the cooldown; X fails while cp is below the
    /// macrophage cost and succeeds 3 s later.
    /// </summary>
    [Fact]
    public void DeployingNeedsTheKeyAFinishedCooldownAndTheCost()
    {
        Field();
        Do("wait 2.1");
        Assert.Equal(0, Count("Neutrophil"));
        Do("key Z", "wait 0.02", "key Z", "wait 0.02");
        Assert.Equal(1, Count("Neutrophil"));
        Do("wait 2", "key X", "wait 0.02");
        Assert.True(Dendriticcell.cp < Dendriticcell.MacrophageCost);
        Assert.Equal(0, Count("Macrophage"));
        Do("wait 3", "key X", "wait 0.02");
        Assert.Equal(1, Count("Macrophage"));
    }

    /// <summary>
    /// Held still for 105 steps at division rate 99, the lone bacterium at x 5 divides, while the
    /// two touching ones stay the only two left of x 2.5.
    /// </summary>
    [Fact]
    public void DivisionStopsWhileBacteriaTouch()
    {
        Field();
        Bacteria.divisionrate = -1f;
        Bacteria[] placed = { Bacteria.Add(0f, 0f), Bacteria.Add(0f, 0f), Bacteria.Add(5f, 0f) };
        Engine.Run(1);
        Bacteria.divisionrate = 99f;
        for (int frame = 0; frame < 105; frame++)
        {
            foreach (Bacteria bacterium in placed)
            {
                bacterium.SetVelocityXY(0f, 0f);
            }
            Engine.Run(1);
        }
        GameObject[] all = GameObject.FindGameObjectsWithTag("Bacteria");
        Assert.Equal(2, all.Count(b => b.transform.position.x < 2.5f));
        Assert.True(all.Length > 3);
    }

    /// <summary>
    /// With a cap of 4, three bacteria at division rate 99 reach exactly 4 in one frame.
    /// </summary>
    [Fact]
    public void DivisionStopsAtTheCap()
    {
        Field();
        Bacteria.divisionrate = 99f;
        Bacteria.maxbacteria = 4f;
        foreach (float x in new[] { -6f, 0f, 6f })
        {
            Bacteria.Add(x, 0f);
        }
        Engine.Run(1);
        Assert.Equal(4, Count("Bacteria"));
    }

    /// <summary>
    /// An antibody moves a bacterium to the Antibodied layer with mass 0.01 and a blue tint and
    /// freezes its velocity; 3 counted means two placed plus one child.
    /// </summary>
    [Fact]
    public void AnAntibodyStopsWanderingAndDividing()
    {
        Field();
        Bacteria.divisionrate = -1f;
        Bacteria marked = Bacteria.Add(3f, 0f), free = Bacteria.Add(-3f, 0f);
        Do("wait 0.02");
        AntibodyParticle.Add(marked.X, marked.Y);
        Do("wait 0.02");
        Assert.Equal(LayerMask.NameToLayer("Antibodied"), marked.gameObject.layer);
        Assert.Equal(0.01f, marked.GetComponent<Rigidbody2D>().mass);
        Assert.Equal(new Color(0f, 0.7f, 1f), marked.GetComponent<SpriteRenderer>().color);
        Vector2 markedVelocity = marked.GetComponent<Rigidbody2D>().velocity, freeVelocity = free.GetComponent<Rigidbody2D>().velocity;
        Bacteria.divisionrate = 99f;
        Do("wait 2.1");
        Assert.Equal(markedVelocity, marked.GetComponent<Rigidbody2D>().velocity);
        Assert.NotEqual(freeVelocity, free.GetComponent<Rigidbody2D>().velocity);
        Assert.Equal(3, Count("Bacteria"));
    }

    /// <summary>
    /// A toxin destroys bacteria and B cells but takes only 0.2 from a macrophage's speed.
    /// </summary>
    [Fact]
    public void ToxinsDestroyBacteriaAndBCellsAndWeakenMacrophages()
    {
        Field();
        Bacteria bacterium = Bacteria.Add(0f, 3f);
        Macrophage macrophage = Macrophage.Add(0f, -3f);
        Bcell bcell = Bcell.Add(-3f, 0f);
        Do("wait 0.02");
        float speed = macrophage.m_speed;
        foreach (Token target in new Token[] { bacterium, macrophage, bcell })
        {
            ToxinParticle.Add(target.X, target.Y);
        }
        Do("wait 0.02");
        Assert.True(bacterium == null && bcell == null);
        Assert.Equal(speed - 0.2f, macrophage.m_speed, 4);
    }

    /// <summary>
    /// The first helper claims the slower macrophage, the second the other; when a toxin kills the
    /// first, the second moves to the slower one.
    /// </summary>
    [Fact]
    public void HelperTCellsClaimTheSlowestFreeMacrophageAndAToxinFreesTheClaim()
    {
        Field();
        Macrophage fast = Macrophage.Add(3f, 0f), slow = Macrophage.Add(-3f, 0f);
        fast.m_speed = 1.5f;
        slow.m_speed = 0.5f;
        THcell first = THcell.Add(0f, 3f);
        Do("wait 0.02");
        Assert.Same(slow.gameObject, first.mytarget);
        THcell second = THcell.Add(0f, -3f);
        Do("wait 0.02");
        Assert.Same(fast.gameObject, second.mytarget);
        ToxinParticle.Add(first.X, first.Y);
        Do("wait 0.04");
        Assert.True(first == null);
        Assert.Same(slow.gameObject, second.mytarget);
    }

    /// <summary>
    /// Speed 0.15 ends a macrophage within 3 s on Easy but not in the tutorial.
    /// </summary>
    [Theory]
    [InlineData("Tutorial", true)]
    [InlineData("Easy", false)]
    public void TutorialKeepsAWornOutMacrophageAlive(string button, bool alive)
    {
        Field(button);
        Macrophage macrophage = Macrophage.Add(0f, 0f);
        macrophage.m_speed = 0.15f;
        Do("wait 3");
        Assert.Equal(alive, macrophage != null);
    }

    /// <summary>
    /// An empty field before the first burst is not a clear.
    /// </summary>
    [Fact]
    public void TheClearWaitsForTheFirstBurst()
    {
        Field();
        Do("wait 1");
        Assert.Equal((1f, 0), (Time.timeScale, Count("Bacteria")));
        Assert.Null(GameObject.Find("GameClearUI(Clone)"));
    }

    /// <summary>
    /// Easy from 0:00.5 and SpeedRun counting up from 9:59.5 both end within a second; the clock
    /// stays put even with timeScale back at 1.
    /// </summary>
    [Theory]
    [InlineData("Easy", 0, 0.5f)]
    [InlineData("SpeedRun", 9, 59.5f)]
    public void TheClockEndsTheRoundAndStops(string button, int minute, float seconds)
    {
        ButtonSignUp.currentPlayerName = "alice";
        Enter(button);
        Engine.Run(1);
        Timer.minute = minute;
        Timer.seconds = seconds;
        Do("wait 1");
        Assert.Equal(0f, Time.timeScale);
        Assert.NotNull(GameObject.Find("GameOverUI(Clone)"));
        Assert.Contains("sound: gameoverSE", Output);
        float clock = Timer.totalTime;
        Time.timeScale = 1f;
        Do("wait 0.1");
        Assert.Equal(clock, Timer.totalTime);
    }

    /// <summary>
    /// A 2 s run replaces a stored 600 or a missing score with 2 but keeps a stored 1, always in a
    /// single record.
    /// </summary>
    [Theory]
    [InlineData(600, 2)]
    [InlineData(1, 1)]
    [InlineData(null, 2)]
    public void ASpeedRunPostsItsTimeOnlyWhenLower(int? before, int after)
    {
        SignUp("alice", "secret", before);
        ButtonSignUp.currentPlayerName = "alice";
        Enter("SpeedRun");
        Do("wait 2.5");
        Bacteria.divisionrate = -1f;
        foreach (GameObject bacterium in GameObject.FindGameObjectsWithTag("Bacteria"))
        {
            Object.Destroy(bacterium);
        }
        Do("wait 0.02");
        Assert.Equal("00:02", Text("DifficultyText"));
        Assert.Equal((long)after, Assert.Single(Scores("alice"))["Score"]);
    }

    /// <summary>
    /// With only two scores under 599, the third row stays empty and nothing throws.
    /// </summary>
    [Fact]
    public void RankingLeavesOut599AndOver()
    {
        AddScore("a", 599);
        AddScore("b", 30);
        AddScore("c", 598);
        Do("click Ranking", "wait 0.4");
        Assert.Equal(new[] { "b", "c", "" }, new[] { "1Name", "2Name", "3Name" }.Select(Text));
        Assert.DoesNotContain("Exception", Output);
    }

    /// <summary>
    /// The shown error must match what the backend gives for the same sign-up, and no score is
    /// added.
    /// </summary>
    [Theory]
    [InlineData("alice", "other")]
    [InlineData("", "secret")]
    public void SignUpRefusesATakenNameOrAnEmptyField(string name, string password)
    {
        SignUp("alice", "secret", 600);
        string expected = null;
        new NCMBUser { UserName = name, Password = password }.SignUpAsync(e => expected = e.ErrorMessage);
        Do("click SpeedRun", "wait 0.4", "type NameInputField " + name, "type PassInputField " + password, "click SignUp");
        Assert.Equal(expected, Text("Error"));
        Assert.Null(ButtonSignUp.currentPlayerName);
        Assert.Single(Scores("alice"));
    }
}
