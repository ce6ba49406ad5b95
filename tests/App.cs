using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// A fresh app for one test: no engine objects, PlayerPrefs in a new empty folder, the game's static
/// fields at their first values, the output captured. It is driven as the host drives it.
/// </summary>
public sealed class App : IDisposable
{
    readonly TextWriter console = Console.Out;
    readonly CultureInfo culture = CultureInfo.CurrentUICulture;
    readonly string folder = Directory.CreateTempSubdirectory("game-test").FullName;
    readonly StringWriter output = new StringWriter();

    public App(string language = "en-US")
    {
        Fresh();
        Environment.SetEnvironmentVariable("XDG_DATA_HOME", folder);
        CultureInfo.CurrentUICulture = new CultureInfo(language);
        UnityEngine.Random.InitState(1);
        Console.SetOut(output);
    }

    // The engine's objects gone and the game's static fields back to their first values.
    static void Fresh()
    {
        Engine.Reset();
        Type[] sdk = { typeof(GoogleMobileAdManager), typeof(RakutenReward), typeof(UniLocalNotification) };
        foreach (Type t in typeof(GameMaster).Assembly.GetTypes().Concat(sdk))
        {
            if (t.IsGenericTypeDefinition) continue;
            foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            {
                if (!f.IsLiteral && !f.IsInitOnly) f.SetValue(null, f.FieldType.IsValueType ? Activator.CreateInstance(f.FieldType) : null);
            }
            t.TypeInitializer?.Invoke(null, null);
        }
    }

    /// <summary>What was printed since the last call.</summary>
    public string Output()
    {
        string text = output.ToString();
        output.GetStringBuilder().Clear();
        return text;
    }

    public App Boot()
    {
        Commands.Boot();
        return this;
    }

    /// <summary>A new start of the program, with what it saved.</summary>
    public App Restart()
    {
        Fresh();
        return Boot();
    }

    public void Do(params string[] commands)
    {
        foreach (string command in commands) Commands.Execute(command);
    }

    public static T Find<T>() where T : UnityEngine.Object { return UnityEngine.Object.FindObjectOfType<T>(); }

    public string Scene { get { return UnityEngine.SceneManagement.SceneManager.GetActiveScene().name; } }

    public void Dispose()
    {
        Console.SetOut(console);
        CultureInfo.CurrentUICulture = culture;
        Directory.Delete(folder, true);
    }
}
