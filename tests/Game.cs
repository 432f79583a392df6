// Runs the start program on a command script in an assembly context of its own, so each run
// starts with fresh statics, as a new start of the game would.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Loader;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class Game : IDisposable
{
    /// <summary>The prefs of a player past all three tutorials, and the commands that start a game.</summary>
    public const string Veteran = "TutorialEnabled=0\nCoinsTutorialEnabled=0\nGemsTutorialEnabled=0\n";
    public const string Play = "wait 1.5\nclick PlayButton\n";

    public readonly string Prefs = Path.GetTempFileName();

    class Context : AssemblyLoadContext
    {
        public Context() : base(true) { }
        protected override Assembly Load(AssemblyName name)
        {
            string path = Path.Combine(AppContext.BaseDirectory, name.Name + ".dll");
            return name.Name != "System.Runtime" && File.Exists(path) && name.Name != "xunit.core" ? LoadFromAssemblyPath(path) : null;
        }
    }

    public Game(string prefs = "") => File.WriteAllText(Prefs, prefs);

    Context context;

    public string Run(string commands)
    {
        context?.Unload();
        context = new Context();
        Assembly start = context.LoadFromAssemblyPath(Path.Combine(AppContext.BaseDirectory, "Start.dll"));
        TextWriter console = Console.Out;
        var output = new StringWriter();
        Console.SetOut(output);
        try
        {
            start.GetType("Start.Program").GetMethod("Run").Invoke(null, new object[] { new[] { "--prefs", Prefs }, new StringReader(commands) });
        }
        finally
        {
            Console.SetOut(console);
        }
        Assert.DoesNotContain("Exception in ", output.ToString());
        return output.ToString();
    }

    public string PrefsText => File.ReadAllText(Prefs);

    /// <summary>The live objects of a type of the last run's scene, found as the scripts find them.</summary>
    public dynamic[] Find(string typeName)
    {
        Assembly engine = context.Assemblies.First(a => a.GetName().Name == "Stubs");
        return ((object[])engine.GetType("UnityEngine.Object").GetMethod("FindObjectsOfType").Invoke(null, new object[] { Type(typeName) })).Cast<dynamic>().ToArray();
    }

    public Type Type(string typeName) => context.Assemblies.Select(a => a.GetType(typeName)).First(t => t != null);

    public void Dispose()
    {
        context?.Unload();
        File.Delete(Prefs);
    }
}
