using System;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using System.Runtime.Loader;

/// <summary>
/// Runs each test in a fresh load of the game, the stand-ins and the example, as a new start of
/// the app would be: saved settings, the backend and the game's static state of one test do not
/// reach another.
/// </summary>
public class Fresh : AssemblyLoadContext
{
    private static readonly string[] Own = { "Game", "Stubs", "Example", "Tests" };

    protected override Assembly Load(AssemblyName name)
    {
        return Array.IndexOf(Own, name.Name) < 0 ? null : LoadFromAssemblyPath(Path.Combine(AppContext.BaseDirectory, name.Name + ".dll"));
    }

    /// <summary>
    /// In the runner's load, runs the calling test again in a fresh load and returns true; in the
    /// fresh load returns false, so the test goes on.
    /// </summary>
    public static bool Rerun(object test, [CallerMemberName] string method = null)
    {
        var type = test.GetType();
        if (GetLoadContext(type.Assembly) != Default) return false;
        var fresh = new Fresh().LoadFromAssemblyName(type.Assembly.GetName()).GetType(type.FullName);
        try
        {
            fresh.GetMethod(method).Invoke(Activator.CreateInstance(fresh), null);
        }
        catch (TargetInvocationException e)
        {
            ExceptionDispatchInfo.Capture(e.InnerException).Throw();
        }
        return true;
    }
}
