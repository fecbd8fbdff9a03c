using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Base of every test: a fresh host (objects, time, input, a new persistentDataPath) and the game's
/// static state (singletons, GameManager, the messenger table) put back as the process first had it.
/// </summary>
public abstract class GameTest : IDisposable
{
    static List<Action> restore;

    protected readonly string dataDir;

    protected GameTest()
    {
        dataDir = Path.Combine(Path.GetTempPath(), "pet-test-" + Guid.NewGuid().ToString("N"));
        Host.Reset(dataDir);
        if (restore == null) restore = Snapshot();
        foreach (Action a in restore) a();
    }

    public virtual void Dispose()
    {
        Host.Reset(dataDir);
        try { Directory.Delete(dataDir, true); } catch (IOException) { }
    }

    /// <summary>Records every static field of the game's types, so each test starts from the same state.</summary>
    static List<Action> Snapshot()
    {
        var actions = new List<Action>();
        var types = new HashSet<Type>();
        foreach (Type t in typeof(GameManager).Assembly.GetTypes())
            for (Type b = t; b != null && b.Assembly == typeof(GameManager).Assembly; b = b.BaseType)
                if (!b.ContainsGenericParameters) types.Add(b);
        // Singletons are closed generic types that no class derives from: make one for each candidate.
        foreach (Type t in types.ToList())
            foreach (Type g in new[] { typeof(NUSingleton<>), typeof(NUSingletonMonoBehaviour<>) })
                try { types.Add(g.MakeGenericType(t)); } catch (ArgumentException) { }
        foreach (Type t in types)
            foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            {
                if (f.IsLiteral) continue;
                object v = f.GetValue(null);
                if (v is IDictionary)
                {
                    var d = (IDictionary)v;
                    var entries = d.Cast<DictionaryEntry>().ToList();
                    actions.Add(() => { d.Clear(); foreach (var e in entries) d[e.Key] = e.Value; if (!f.IsInitOnly) f.SetValue(null, d); });
                }
                else if (v is IList && !(v is Array))
                {
                    var l = (IList)v;
                    var items = l.Cast<object>().ToList();
                    actions.Add(() => { l.Clear(); foreach (var i in items) l.Add(i); if (!f.IsInitOnly) f.SetValue(null, l); });
                }
                else if (!f.IsInitOnly) actions.Add(() => f.SetValue(null, v));
            }
        return actions;
    }

    protected static string Saved(string dir, string file) { return File.ReadAllText(Path.Combine(dir, file)); }
}
