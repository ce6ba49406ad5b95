using System;
using System.Collections;
using System.Collections.Generic;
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
    readonly CultureInfo region = CultureInfo.CurrentCulture;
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

    static Dictionary<FieldInfo, object> firstValues;

    // The engine's objects gone and the game's static fields back to the values they started with
    // (a list anew).
    static void Fresh()
    {
        Engine.Reset();
        if (firstValues == null)
        {
            Type[] sdk = { typeof(GoogleMobileAdManager), typeof(RakutenReward), typeof(UniLocalNotification) };
            firstValues = typeof(GameMaster).Assembly.GetTypes().Concat(sdk).Where(t => !t.IsGenericTypeDefinition)
                .SelectMany(t => t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                .Where(f => !f.IsLiteral && !f.IsInitOnly).ToDictionary(f => f, f => f.GetValue(null));
        }
        foreach (KeyValuePair<FieldInfo, object> first in firstValues)
        {
            first.Key.SetValue(null, first.Value is IList list ? Activator.CreateInstance(list.GetType()) : first.Value);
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

    public static bool Active(string path) { return Commands.Find(path).activeInHierarchy; }

    public static string Text(string path) { return Commands.Find(path).GetComponent<UnityEngine.UI.Text>().text; }

    public string Scene { get { return UnityEngine.SceneManagement.SceneManager.GetActiveScene().name; } }

    public void Dispose()
    {
        Console.SetOut(console);
        CultureInfo.CurrentUICulture = culture;
        CultureInfo.CurrentCulture = region;
        Directory.Delete(folder, true);
    }
}
