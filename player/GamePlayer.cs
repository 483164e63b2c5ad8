/*
 * Drives the game without a window from typed commands. Start applies the settings, registers the
 * scenes, loads Logo and runs one frame, and each later line goes to Execute, which echoes it and
 * dispatches to a wait, a tap, a list, a back key or the end. Tap and List find a component type
 * by name in every loaded assembly and index its active instances the same way. So the number List
 * prints is the one a following tap selects, as long as nothing changes in between. Tap picks a
 * public method by argument count and converts each text argument with Parse.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Sets the settings, registers the scenes, loads Logo and carries out the typed commands:
/// wait SECONDS, tap Type[N].Method [ARG...], list Type, back, quit.
/// </summary>
public class GamePlayer
{
    /// <summary>
    /// Walks up from the program's base folder to the first folder that holds Game.sln; if none
    /// does, it falls back to the parent of this source file's folder.
    /// </summary>
    public static string RepositoryRoot
    {
        get
        {
            var dir = new DirectoryInfo(AppContext.BaseDirectory);
            while (dir != null && !File.Exists(Path.Combine(dir.FullName, "Game.sln")))
            {
                dir = dir.Parent;
            }
            // A build outside the checkout (--artifacts-path) finds it from this source file.
            return dir != null ? dir.FullName : Path.GetDirectoryName(SourceFolder());
        }
    }

    /// <summary>
    /// CallerFilePath fills path at compile time with this file's own path, since no caller passes
    /// it; that folder is player, whose parent is the repository.
    /// </summary>
    static string SourceFolder([CallerFilePath] string path = "") => Path.GetDirectoryName(path);

    /// <summary>
    /// Settings: the persistent data folder (GAME_PERSISTENT_DATA_PATH) and the bundle server
    /// (GAME_BUNDLE_SERVER_URL) keep their values when set; the bundle server defaults to the
    /// repository's stubs/bundle-server, built into its built/ folder.
    /// </summary>
    public static void ApplySettings()
    {
        string root = RepositoryRoot;
        EngineHost.ResourcesPath = Path.Combine(root, "src", "Resources");
        // A URL already in the environment wins, and the stub server is then neither built nor
        // used.
        if (string.IsNullOrEmpty(Environment.GetEnvironmentVariable("GAME_BUNDLE_SERVER_URL")))
        {
            string server = Path.Combine(root, "stubs", "bundle-server");
            BundleServer.Build(server, Path.Combine(server, "built"));
            // The trailing slash makes the URL name the built folder itself, so file names joined
            // or resolved against it land inside built rather than beside it.
            Environment.SetEnvironmentVariable("GAME_BUNDLE_SERVER_URL", new Uri(Path.Combine(server, "built") + "/").AbsoluteUri);
        }
        Application.version = "1.0.0";
    }

    public void Start()
    {
        // Settings come first so the scenes see the resources path and server URL; the frame after
        // loading lets Logo's objects start before the first command arrives.
        ApplySettings();
        Scenes.Register();
        SceneManager.LoadScene("Logo");
        EngineHost.RunFrame();
    }

    /// <summary>Runs one typed command; false when the player should end.</summary>
    public bool Execute(string line)
    {
        // A null separator splits on any whitespace and drops empty entries, so "tap  A.B   1"
        // gives three words.
        string[] words = line.Trim().Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
        // Blank lines and lines starting with # are skipped without an echo and keep the player
        // running.
        if (words.Length == 0 || words[0].StartsWith("#"))
        {
            return true;
        }
        Console.WriteLine("> " + line.Trim());
        try
        {
            switch (words[0])
            {
                case "wait":
                    // Parsed with the invariant culture, so "wait 0.5" means half a second under
                    // any locale.
                    EngineHost.Run(float.Parse(words[1], CultureInfo.InvariantCulture));
                    break;
                case "tap":
                    // Every word after the target is passed on as a text argument.
                    Tap(words[1], words.Skip(2).ToArray());
                    break;
                case "list":
                    List(words[1]);
                    break;
                case "back":
                    EngineHost.PressKey(KeyCode.Escape);
                    // One frame after the key press lets the game see the Escape key.
                    EngineHost.RunFrame();
                    break;
                case "quit":
                    // Ends at once, without looking at QuitRequested.
                    return false;
                default:
                    Console.WriteLine("unknown command: " + words[0]);
                    break;
            }
        }
        catch (Exception e)
        {
            // Any failure, such as a missing second word or a bad number, is printed and the
            // player goes on; a TargetInvocationException is unwrapped so the exception thrown
            // inside the tapped method is shown.
            Console.WriteLine("error: " + (e is TargetInvocationException && e.InnerException != null ? e.InnerException : e));
        }
        // The game can also end the player by requesting a quit during any command.
        return !EngineHost.QuitRequested;
    }

    /// <summary>
    /// Matches the short or the full name, but only among Component types; the first match in
    /// assembly order wins, so two components with the same short name need the full name.
    /// </summary>
    public static Type FindType(string name)
    {
        foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies())
        {
            foreach (var type in assembly.GetTypes())
            {
                if ((type.Name == name || type.FullName == name) && typeof(Component).IsAssignableFrom(type))
                {
                    return type;
                }
            }
        }
        throw new ArgumentException("no component type " + name);
    }

    /// <summary>The active components of that type, in scene order.</summary>
    public static List<Component> Active(Type type)
    {
        // Keeps components whose object is active in the hierarchy and, for Behaviours, that are
        // enabled; other components, such as a Transform, count whenever their object is active.
        return UnityEngine.Object.FindObjectsOfType(type).Cast<Component>()
            .Where(c => c.gameObject.activeInHierarchy && (!(c is Behaviour) || ((Behaviour)c).enabled)).ToList();
    }

    void List(string typeName)
    {
        var found = Active(FindType(typeName));
        for (int i = 0; i < found.Count; i++)
        {
            var text = found[i] as UnityEngine.UI.Text;
            // Each line is the index and the path, plus the quoted text for a UI Text, e.g. 0
            // Canvas/Title "Start".
            Console.WriteLine(i + " " + PathOf(found[i].transform) + (text != null ? " \"" + text.text + "\"" : ""));
        }
    }

    static string PathOf(Transform t)
    {
        // Builds the path from the root down, e.g. Canvas/Popup/Button for a Button under Popup
        // under Canvas.
        return t.parent == null ? t.name : PathOf(t.parent) + "/" + t.name;
    }

    void Tap(string target, string[] args)
    {
        // The last dot splits off the method, so a type name with dots still works:
        // "AS.OptionPop[1].Close" gives the type part "AS.OptionPop[1]" and the method "Close". A
        // target with no dot throws, and Execute prints the error.
        int dot = target.LastIndexOf('.');
        string typePart = target.Substring(0, dot), methodName = target.Substring(dot + 1);
        int index = 0;
        int bracket = typePart.IndexOf('[');
        // The optional [N] selects the Nth active instance and defaults to 0; "OptionPop[1]" gives
        // index 1 and type OptionPop.
        if (bracket >= 0)
        {
            index = int.Parse(typePart.Substring(bracket + 1, typePart.IndexOf(']') - bracket - 1));
            typePart = typePart.Substring(0, bracket);
        }
        var found = Active(FindType(typePart));
        if (index >= found.Count)
        {
            Console.WriteLine("no active " + typePart + "[" + index + "]");
            return;
        }
        // Looks on the runtime type for public instance methods of that name whose required
        // parameters are all covered and whose total is not exceeded by the arguments, and the
        // fewest parameters wins: with one argument, Foo(int) is chosen over Foo(int, bool =
        // false).
        var method = found[index].GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance)
            .Where(m => m.Name == methodName && m.GetParameters().Count(p => !p.IsOptional) <= args.Length && m.GetParameters().Length >= args.Length)
            .OrderBy(m => m.GetParameters().Length).FirstOrDefault();
        if (method == null)
        {
            Console.WriteLine("no method " + methodName + " with " + args.Length + " arguments on " + typePart);
            return;
        }
        var parameters = method.GetParameters();
        var values = new object[parameters.Length];
        for (int i = 0; i < parameters.Length; i++)
        {
            // Given arguments are converted to their parameter's type; trailing optional
            // parameters take their declared defaults.
            values[i] = i < args.Length ? Parse(args[i], parameters[i].ParameterType) : parameters[i].DefaultValue;
        }
        object result = method.Invoke(found[index], values);
        // A void method prints nothing; any other prints its result, and a null result prints an
        // empty line.
        if (method.ReturnType != typeof(void))
        {
            Console.WriteLine(result);
        }
    }

    static object Parse(string text, Type type)
    {
        if (type.IsEnum)
        {
            // Names match ignoring case, so "male" parses as Gender.Male.
            return Enum.Parse(type, text, true);
        }
        if (type == typeof(string))
        {
            return text;
        }
        // A point "x,y[,z]" in screen pixels; a drag event is a pointer at that point.
        if (type == typeof(Vector2) || type == typeof(Vector3) || type == typeof(UnityEngine.EventSystems.PointerEventData))
        {
            float[] v = text.Split(',').Select(n => float.Parse(n, CultureInfo.InvariantCulture)).ToArray();
            // A missing z is 0, so "100,200" becomes (100, 200, 0).
            var point = new Vector3(v[0], v[1], v.Length > 2 ? v[2] : 0f);
            // A Vector2 drops z.
            if (type == typeof(Vector2)) return (Vector2)point;
            if (type == typeof(Vector3)) return point;
            // A pointer event with no event system that carries only the position.
            return new UnityEngine.EventSystems.PointerEventData(null) { position = point };
        }
        // Anything else goes through Convert.ChangeType with the invariant culture, e.g. "3" for
        // an int or "true" for a bool.
        return Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
    }
}
