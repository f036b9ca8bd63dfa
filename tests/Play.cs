using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using System.Runtime.Loader;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Plays a game as the example starts it. Each test runs in a fresh copy of the game's assemblies,
/// as Unity reloads its scripting domain on play, so no static outlives a game: a test begins
/// with `if (Fresh()) return;`, and runs again inside that copy.
/// </summary>
public abstract class Play {
    protected bool Fresh([CallerMemberName] string test = null) {
        if (AssemblyLoadContext.GetLoadContext(GetType().Assembly).Name == "fresh") return false;
        var context = new AssemblyLoadContext("fresh", true);
        foreach (var name in new[] { "UnityEngine", "Game", "Example" })
            context.LoadFromAssemblyPath(Path.Combine(AppContext.BaseDirectory, name + ".dll"));
        var type = context.LoadFromAssemblyPath(GetType().Assembly.Location).GetType(GetType().FullName);
        try { type.GetMethod(test).Invoke(Activator.CreateInstance(type), null); }
        catch (TargetInvocationException e) { ExceptionDispatchInfo.Capture(e.InnerException).Throw(); }
        finally { context.Unload(); }
        return true;
    }

    /// <summary>Opens the scene and runs two frames: the core is made, then started.</summary>
    protected static void Start(string scene) {
        Program.Start(scene);
        Program.Wait(0.2f);
    }

    protected static string Text(string name) {
        var g = GameObject.Find(name);
        return g ? g.GetComponent<Text>().text : null;
    }

    protected static float Slider(string name) { return GameObject.Find(name).GetComponent<Slider>().value; }

    protected static string[] Notes() {
        return Engine.Live().Where(g => g.name == "Notification(Clone)").Select(g => g.GetComponent<Text>().text).ToArray();
    }

    /// <summary>Skips the clock ahead and runs the frames until the skip is done.</summary>
    protected static void Skip(TimeSpan by) {
        Clock.AdvanceTimeBy(by);
        while (Clock.IsAdvancing()) Program.Wait(0.1f);
    }
}
