// The start. It does the Unity editor's and engine's part with the stand-in engine: builds the
// scenes "title" and "main" and the prefabs, in their plainest working form with blank art and
// sound, then plays them from command lines on standard input (see README.md).
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Player
{
    private static readonly string[] Tags = { "Bacteria", "Neutrophil", "Macrophage", "THcell", "VirginBcell", "Bcell", "ToxinParticle", "AntibodyParticle", "DestroyParticle", "RecoverParticle" };
    private static bool registered;

    public static void Main()
    {
        Begin();
        for (string line; (line = Console.ReadLine()) != null;)
        {
            Command(line);
        }
    }

    /// <summary>Loads the title, as the game does on launch.</summary>
    public static void Begin()
    {
        if (!registered)
        {
            Register();
            registered = true;
        }
        Time.timeScale = 1f;
        Engine.Load("title");
    }

    public static void Command(string line)
    {
        string[] words = line.Trim().Split(' ', 3);
        try
        {
            switch (words[0])
            {
                case "click":
                    MonoBehaviour button = Button(GameObject.Find(words[1]));
                    button.GetType().GetMethod("OnClick").Invoke(button, null);
                    break;
                case "type":
                    GameObject.Find(words[1]).GetComponent<InputField>().text = words.Length > 2 ? words[2] : "";
                    break;
                case "mouse":
                    Engine.Mouse(float.Parse(words[1], CultureInfo.InvariantCulture), float.Parse(words[2], CultureInfo.InvariantCulture));
                    break;
                case "key":
                    Engine.Press(Enum.Parse<KeyCode>(words[1]));
                    break;
                case "wait":
                    Engine.Run((int)Math.Round(float.Parse(words[1], CultureInfo.InvariantCulture) / Engine.Step));
                    Screen();
                    break;
                default:
                    throw new FormatException();
            }
        }
        catch (TargetInvocationException e)
        {
            Console.WriteLine($"{e.InnerException.GetType().Name}: {e.InnerException.Message}");
        }
        catch (Exception)
        {
            Console.WriteLine("unknown: " + line);
        }
    }

    private static MonoBehaviour Button(GameObject g) => g.components.OfType<MonoBehaviour>().FirstOrDefault(m => m.GetType().GetMethod("OnClick") != null);

    private static void Screen()
    {
        Console.WriteLine($"scene: {SceneManager.GetActiveScene().name}, timeScale: {Time.timeScale}");
        foreach (GameObject g in Engine.objects)
        {
            if (g.GetComponent<Text>() is Text text)
            {
                Console.WriteLine($"{g.name}: {text.text}");
            }
            if (Button(g) != null)
            {
                Console.WriteLine($"[{g.name}]");
            }
        }
        Console.WriteLine(string.Join(", ", Tags.Select(t => $"{t} {GameObject.FindGameObjectsWithTag(t).Length}")));
    }

    private static void Register()
    {
        foreach (string sound in new[] { "decisionSE", "lanchSE", "particleSE", "antibodyparticleSE", "recoverSE", "destroySE", "bacteriadestroySE", "gameclearSE", "gameoverSE", "mainBGM", "extraBGM", "speedrunBGM" })
        {
            Engine.Register("Sounds/" + sound, new AudioClip { name = sound });
        }

        Bacteria bacteria = Prefab<Bacteria>("Bacteria", 0.25f);
        bacteria.vibspan = 0.5f;
        bacteria.divspan = 2f;
        bacteria.gameObject.AddComponent<PointEffector2D>();
        Neutrophil neutrophil = Prefab<Neutrophil>("Neutrophil", 0.3f);
        neutrophil.m_speed = 3f;
        neutrophil.m_attenuation = 0.5f;
        neutrophil.lifespan = 1f;
        neutrophil.gameObject.AddComponent<AudioSource>().clip = (AudioClip)Resources.Load("Sounds/particleSE");
        Macrophage macrophage = Prefab<Macrophage>("Macrophage", 0.4f);
        macrophage.m_speed = 2f;
        macrophage.m_attenuation = 0.1f;
        macrophage.lifespan = 1f;
        THcell thcell = Prefab<THcell>("THcell", 0.3f);
        thcell.m_speed = 3f;
        thcell.Standby = new Sprite { name = "Standby" };
        thcell.Excited = new Sprite { name = "Excited" };
        Bcell bcell = Prefab<Bcell>("Bcell", 0.3f);
        bcell.tag = "VirginBcell";
        bcell.m_speed = 1f;
        bcell.m_attenuation = 1f;
        bcell.lifespan = 1f;
        bcell.life = 5f;
        bcell.GetComponent<SpriteRenderer>().sprite = thcell.Standby;
        bcell.gameObject.AddComponent<AudioSource>().clip = (AudioClip)Resources.Load("Sounds/antibodyparticleSE");
        Particle(Prefab<AntibodyParticle>("AntibodyParticle", 0.1f, true));
        Particle(Prefab<ToxinParticle>("ToxinParticle", 0.1f, true));
        DestroyParticle destroyParticle = Prefab<DestroyParticle>("DestroyParticle", 0f);
        destroyParticle.rdmin = 2f;
        destroyParticle.rdmax = 5f;
        destroyParticle.range = 9f;
        RecoverParticle recoverParticle = Prefab<RecoverParticle>("RecoverParticle", 0f);
        recoverParticle.rdmin = 1f;
        recoverParticle.rdmax = 3f;
        recoverParticle.range = 4f;

        GameObject login = new GameObject("LoginUI");
        Child<InputField>(login, "NameInputField");
        Child<InputField>(login, "PassInputField");
        Child<Text>(login, "Error");
        Child<ButtonLogin>(login, "Login");
        Child<ButtonSignUp>(login, "SignUp");
        Engine.Register("Prefabs/LoginUI", login);
        GameObject ranking = new GameObject("RankingUI");
        foreach (string row in new[] { "1", "2", "3" })
        {
            Child<Text>(ranking, row + "Name");
            Child<Text>(ranking, row + "Score");
        }
        Child<ButtonBacktoTitle>(ranking, "BacktoTitle");
        Engine.Register("Prefabs/RankingUI", ranking);

        GameObject pause = new GameObject("PauseUI");
        Child<ButtonContinue>(pause, "Continue");
        GameObject clear = new GameObject("GameClearUI");
        Child<Text>(clear, "DifficultyText");
        GameObject over = new GameObject("GameOverUI");
        GameObject tutorial = new GameObject("TutorialUI");
        foreach (GameObject panel in new[] { pause, clear, over, tutorial })
        {
            if (panel != tutorial)
            {
                Child<ButtonRestart>(panel, "Restart");
                Child<ButtonBacktoTitle>(panel, "BacktoTitle");
            }
            Engine.Unscene(panel);
        }

        Engine.Scene("title", () =>
        {
            new GameObject("Easy").AddComponent<ButtonEasy>();
            new GameObject("Normal").AddComponent<ButtonNormal>();
            new GameObject("Hard").AddComponent<ButtonHard>();
            new GameObject("Extra").AddComponent<ButtonExtra>();
            new GameObject("Tutorial").AddComponent<ButtonTutorial>();
            new GameObject("SpeedRun").AddComponent<ButtonSpeedRun>();
            new GameObject("Ranking").AddComponent<ButtonRanking>();
            new GameObject("MainSound").AddComponent<MainSoundScript>();
        });
        Engine.Scene("main", () =>
        {
            new GameObject("Main Camera") { tag = "MainCamera" }.AddComponent<Camera>();
            new GameObject("Canvas").AddComponent<AudioSource>();
            // Before Timer, whose Start reads the clock that GameController.Start sets.
            GameController controller = new GameObject("GameController").AddComponent<GameController>();
            controller.span = 2f;
            controller.createtime = 10f;
            controller.createnum = 3f;
            controller.xMin = -6f;
            controller.xMax = 6f;
            controller.yMin = -3f;
            controller.yMax = 3f;
            Set(controller, "pauseUIPrefab", pause);
            Set(controller, "gameclearUIPrefab", clear);
            Set(controller, "gameoverUIPrefab", over);
            Set(controller, "tutorialPrefab", tutorial);
            Child<Text>(new GameObject("Timer").AddComponent<Timer>().gameObject, "Clock");
            CP cp = new GameObject("CP").AddComponent<CP>();
            cp.cellpoint = cp.gameObject.AddComponent<Text>();
            Dendriticcell cell = new GameObject("Dendriticcell").AddComponent<Dendriticcell>();
            cell.gameObject.AddComponent<SpriteRenderer>();
            cell.NeutrophilImage = new GameObject("NeutrophilIcon").AddComponent<Image>();
            cell.MacrophageImage = new GameObject("MacrophageIcon").AddComponent<Image>();
            cell.THcellImage = new GameObject("THcellIcon").AddComponent<Image>();
            cell.BcellImage = new GameObject("BcellIcon").AddComponent<Image>();
            cell.NeutrophilCoolTime = 2f;
            cell.MacrophageCoolTime = 4f;
            cell.THcellCoolTime = 6f;
            cell.BcellCoolTime = 8f;
            // Inside the camera's view, 8.9 by 5 units either side of the centre.
            Set(cell, "bounds", new Dendriticcell.Bounds { xMin = -8f, xMax = 8f, yMin = -4.5f, yMax = 4.5f });
            Set(cell, "followStrength", 0.5f);
        });
    }

    /// <summary>Tagged with its name; a moving body with a sprite, and a circle collider where radius is above 0.</summary>
    private static T Prefab<T>(string name, float radius, bool trigger = false) where T : Token, new()
    {
        GameObject prefab = new GameObject(name) { tag = name };
        prefab.AddComponent<SpriteRenderer>();
        prefab.AddComponent<Rigidbody2D>();
        if (radius > 0f)
        {
            CircleCollider2D collider = prefab.AddComponent<CircleCollider2D>();
            collider.radius = radius;
            collider.isTrigger = trigger;
        }
        Engine.Register("Prefabs/" + name, prefab);
        return prefab.AddComponent<T>();
    }

    private static void Particle(AntibodyParticle particle)
    {
        particle.rdmin = 2f;
        particle.rdmax = 4f;
        particle.range = 4f;
    }

    private static T Child<T>(GameObject parent, string name) where T : Component, new()
    {
        GameObject child = new GameObject(name);
        child.transform.parent = parent.transform;
        return child.AddComponent<T>();
    }

    // What the scene file does for a private [SerializeField].
    private static void Set(object target, string field, object value) =>
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);
}
