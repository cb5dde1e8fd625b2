using System;
using System.IO;
using System.Collections.Generic;
using NCMB;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

// The game keeps its state in statics, as Unity scripts do.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts from a fresh world: the title loaded by the start, a backend file of its own, a
/// fixed seed, no player logged in, and the output captured.
/// </summary>
public abstract class GameTest : IDisposable
{
    private readonly StringWriter output = new StringWriter();
    private readonly string data = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".json");

    protected GameTest()
    {
        Environment.SetEnvironmentVariable("NCMB_DATA", data);
        Console.SetOut(output);
        UnityEngine.Random.InitState(7);
        ButtonSignUp.currentPlayerName = null;
        Player.Begin();
    }

    public void Dispose()
    {
        Console.SetOut(new StreamWriter(Console.OpenStandardOutput()) { AutoFlush = true });
        File.Delete(data);
    }

    protected string Output => output.ToString();

    protected static string Scene => SceneManager.GetActiveScene().name;

    protected static void Do(params string[] lines) => Array.ForEach(lines, Player.Command);

    /// <summary>Clicks the title's button and runs until the main scene is built, before its first frame.</summary>
    protected static void Enter(string button)
    {
        Do("click " + button);
        for (int frame = 0; Scene != "main"; frame++)
        {
            Assert.True(frame < 50, "the main scene didn't load");
            Engine.Run(1);
        }
    }

    /// <summary>A started round with no bacteria bursts, for placing cells by hand.</summary>
    protected static void Field(string button = "Easy")
    {
        Enter(button);
        GameObject.Find("GameController").GetComponent<GameController>().createtime = 0f;
        Engine.Run(1);
    }

    protected static int Count(string tag) => GameObject.FindGameObjectsWithTag(tag).Length;

    protected static string Text(string name) => GameObject.Find(name).GetComponent<Text>().text;

    protected static Vector4 Icon(string name) => GameObject.Find(name).GetComponent<Image>().material.GetVector("_HSLAAdjust");

    protected static void SignUp(string name, string password, int? score)
    {
        new NCMBUser { UserName = name, Password = password }.SignUpAsync(e => Assert.Null(e));
        AddScore(name, score);
    }

    protected static void AddScore(string name, int? score)
    {
        NCMBObject record = new NCMBObject("Score");
        record["Name"] = name;
        record["Score"] = score;
        record.SaveAsync();
    }

    protected static List<NCMBObject> Scores(string name)
    {
        List<NCMBObject> found = null;
        NCMBQuery<NCMBObject> query = new NCMBQuery<NCMBObject>("Score");
        query.WhereEqualTo("Name", name);
        query.FindAsync((list, e) => found = list);
        return found;
    }
}
