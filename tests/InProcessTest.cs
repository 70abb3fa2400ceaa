using System;
using System.Reflection;
using BallsNBricksFall;
using UnityEngine;

/// <summary>
/// Base of the tests that run the game's classes in this process on the engine stand-in: each
/// starts on an empty engine and fresh prefs, and puts back the static state it may have changed.
/// </summary>
public abstract class InProcessTest : IDisposable
{
    protected InProcessTest()
    {
        EngineHost.Reset();
        ResetStatics();
        PlayerPrefs.FilePath = GameRun.NewPrefs();
    }

    public void Dispose()
    {
        Admob.AdOffPurchased = false;
        // One more frame lets the ad stand-in finish a load begun here before the scene goes.
        EngineHost.Step();
        EngineHost.Reset();
        ResetStatics();
    }

    private static void ResetStatics()
    {
        GameManagerBehaviour.pause = false;
        GameManagerBehaviour.PrestigeAchieved = false;
        GameManagerBehaviour.Balls.Clear();
        GameManagerBehaviour.RealSpeed = 0f;
        Ball.Damage = 1;
        Ball.Gravity = Ball.DefaultGravity;
        Ball.GravityMultiplier = 7f;
        Ball.MagnitudeMultiplier = 1.3f;
        Ball.ContrateLimit = 0.5f;
        Ball.PickAllowed = true;
        Application.systemLanguage = SystemLanguage.English;
        Screen.height = 1920;
        Screen.dpi = 480f;
    }

    /// <summary>The example's scene on prefs ("Key=1 ..."), seed 1, after its first frame.</summary>
    protected static GameManagerBehaviour BuildScene(string prefs = "Policy=1 TutorialFinished=1")
    {
        PlayerPrefs.FilePath = GameRun.NewPrefs(prefs);
        UnityEngine.Random.InitState(1);
        Scene.Build(false);
        EngineHost.Step();
        return UnityEngine.Object.FindObjectOfType<GameManagerBehaviour>();
    }

    protected static void Wait(float seconds)
    {
        for (int i = 0; i < Math.Round(seconds * 60); i++)
        {
            EngineHost.Step();
        }
    }

    /// <summary>A private field's value (static when target is a Type).</summary>
    protected static T Field<T>(object target, string name)
    {
        Type type = target as Type ?? target.GetType();
        for (Type t = type; t != null; t = t.BaseType)
        {
            FieldInfo f = t.GetField(name, BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
            if (f != null)
            {
                return (T)f.GetValue(f.IsStatic ? null : target);
            }
        }
        throw new MissingFieldException(type.Name, name);
    }

    /// <summary>A live object at (x, y), made inactive first when live is false.</summary>
    protected static GameObject Make(string name, float x, float y, bool live = true)
    {
        GameObject go = new GameObject(name);
        go.SetActive(live);
        go.transform.position = new Vector3(x, y, 0);
        return go;
    }
}
