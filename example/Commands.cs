// Reads the host's commands and prints what the screen shows.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using PlaySceneDataBase;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Turns one text command at a time into calls on EngineHost and on the scene builder, and writes
/// results and problems to the given writer, so a script of commands can drive the game's scenes
/// without a screen.
/// </summary>
public class Commands
{
    /// <summary>
    /// Every number in a command parses with the invariant culture, so "0.5" reads the same on any
    /// machine and "0,5" is rejected.
    /// </summary>
    private static readonly CultureInfo Inv = CultureInfo.InvariantCulture;

    private readonly TextWriter _out;

    /// <summary>
    /// Holds the block layout and character cell that play scenes are built from, and the buttons
    /// each built scene registers.
    /// </summary>
    public Scenes Scenes { get; private set; }

    public Commands(TextWriter output)
    {
        _out = output;
        // Host output and command output share one writer, so the lines appear in the order they
        // happened.
        EngineHost.Out = output;
        EngineHost.Layers[8] = "Checker";
        // The mouse rests at the screen centre, where drags start.
        EngineHost.SetMouse(ScreenCentre, false, false);
        // Scenes are registered only after the host has its writer and the mouse its resting
        // place.
        Scenes = new Scenes();
        Scenes.Register();
    }

    /// <summary>
    /// Reads until the reader returns null at end of input. Each line is handled on its own, so a
    /// failing command is reported and the next line still runs.
    /// </summary>
    public void Run(TextReader input)
    {
        string line;
        while ((line = input.ReadLine()) != null)
        {
            Execute(line);
        }
    }

    public void Execute(string line)
    {
        string text = line.Trim();
        // Blank lines and lines whose first non-space character is # are skipped. This also
        // guarantees p holds at least one token below.
        if (text.Length == 0 || text[0] == '#')
        {
            return;
        }
        // Null separators split on any whitespace, and RemoveEmptyEntries drops runs of spaces, so
        // "wait   2" gives two tokens.
        string[] p = text.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
        try
        {
            switch (p[0])
            {
                case "block":
                    Block(p);
                    break;
                case "character":
                    // Exactly three numbers must follow. The cell is read when the next play scene
                    // is built, not applied to the current one.
                    Scenes.CharacterCell = Vec(p, 1, 4);
                    break;
                case "load":
                    // Need counts the command word too, so 2 means one argument.
                    Need(p, 2);
                    // Only names that Scenes registered can be loaded. Any other name is reported
                    // and the current scene is left as it is.
                    if (Scenes.Names.Contains(p[1]))
                    {
                        EngineHost.LoadScene(p[1]);
                    }
                    else
                    {
                        Report("unknown scene " + p[1]);
                    }
                    break;
                case "wait":
                    Need(p, 2);
                    // Seconds become frames at 60 per second and are rounded: "wait 0.5" runs 30
                    // frames, and "wait 0.01" runs 1 (0.6 rounded).
                    EngineHost.RunFrames((int)Math.Round(Num(p[1]) * 60f));
                    break;
                case "click":
                    Need(p, 2);
                    Click(p[1]);
                    break;
                case "drag":
                    Need(p, 3);
                    Drag(Num(p[1]), Num(p[2]));
                    break;
                case "call":
                    Call(p);
                    break;
                case "show":
                    Show();
                    break;
                default:
                    Report("unknown command " + p[0]);
                    break;
            }
        }
        catch (FormatException e)
        {
            // Argument problems from Need, Vec, Block, Call and float.Parse arrive here and are
            // printed with the command word, e.g. "wait: expected 1 argument(s)".
            Report(p[0] + ": " + e.Message);
        }
        catch (Exception e)
        {
            // Any other exception, such as one thrown by a game script during wait or call, goes
            // to the host's own error reporting.
            ScriptError(e);
        }
    }

    private void Report(string message)
    {
        // Only writes a line. It does not go through EngineHost.ReportException, whose Errors
        // count decides Program's exit status.
        _out.WriteLine("error: " + message);
    }

    private static void Need(string[] p, int count)
    {
        // The count is exact, so extra arguments are rejected as well as missing ones.
        if (p.Length != count)
        {
            throw new FormatException("expected " + (count - 1) + " argument(s)");
        }
    }

    private static float Num(string s)
    {
        // Throws FormatException on text that is not a number, and Execute reports it against the
        // command.
        return float.Parse(s, NumberStyles.Float, Inv);
    }

    private static Vector3 Vec(string[] p, int from, int count)
    {
        // count is the required total number of tokens, not of components. from picks where X
        // starts, and Z is read at from + 2.
        if (p.Length != count)
        {
            throw new FormatException("expected X Y Z");
        }
        return new Vector3(Num(p[from]), Num(p[from + 1]), Num(p[from + 2]));
    }

    private void Block(string[] p)
    {
        string kind = p.Length > 4 ? p[4] : "";
        // Three shapes are accepted: "block X Y Z" (plain, kind empty), "block X Y Z wall|goal"
        // and "block X Y Z surface AX AY AZ".
        bool ok = p.Length == 4 || (p.Length == 5 && (kind == "wall" || kind == "goal")) || (p.Length == 8 && kind == "surface");
        if (!ok)
        {
            throw new FormatException("expected X Y Z [wall|goal|surface AX AY AZ]");
        }
        // For surface, Skip(4) leaves [surface, AX, AY, AZ], a four-token array whose numbers
        // start at index 1. Take(4) below gives [block, X, Y, Z] in the same shape.
        Vector3 axis = kind == "surface" ? Vec(p.Skip(4).ToArray(), 1, 4) : Vector3.zero;
        Scenes.AddBlock(Vec(p.Take(4).ToArray(), 1, 4), kind, axis);
    }

    // ---- input ----

    // The first component of that type in the scene, or null.
    private static Component First(Type type)
    {
        // Scans EngineHost.Objects in order and returns the first non-null component, so with
        // several instances the earliest object wins. Active state is not filtered here.
        return EngineHost.Objects.Select(go => go.GetComponent(type)).FirstOrDefault(c => c != null);
    }

    private static T First<T>() where T : Component
    {
        return (T)First(typeof(T));
    }

    private void Click(string name)
    {
        // The buttons are those Scenes registered while building the current scene. The dictionary
        // is null when the current scene registered none.
        IReadOnlyDictionary<string, Action> taps = Scenes.ButtonsOf(EngineHost.CurrentScene);
        Action tap;
        if (taps == null || !taps.TryGetValue(name, out tap))
        {
            Report("no button " + name + " in " + EngineHost.CurrentScene);
            return;
        }
        // GameObject.Find finds only active objects, so a button that is registered but hidden,
        // such as BackButton before the options open, is reported instead of tapped.
        if (GameObject.Find(name) == null)
        {
            Report("button " + name + " is not active");
            return;
        }
        // The tap is wrapped in CameraMove(true) and CameraMove(false), which the camera
        // controller's comment ties to not rotating while a UI button is pressed. Scenes without a
        // PlaySceneButtonAction skip both calls.
        PlaySceneButtonAction play = First<PlaySceneButtonAction>();
        if (play != null)
        {
            play.CameraMove(true);
        }
        // Catching here keeps CameraMove(false) running after a script throws.
        try
        {
            tap();
        }
        catch (Exception e)
        {
            ScriptError(e);
        }
        if (play != null)
        {
            play.CameraMove(false);
        }
    }

    // Printed and counted as the host does with a script's exception.
    private static void ScriptError(Exception e)
    {
        // Reflection wraps a script's exception in TargetInvocationException. The inner exception
        // is reported instead, so the message names the script's own error.
        EngineHost.ReportException(e is TargetInvocationException && e.InnerException != null ? e.InnerException : e);
    }

    private static Vector3 ScreenCentre
    {
        // On an 800 x 600 screen this is (400, 300, 0). An odd width gives a half pixel.
        get { return new Vector3(Screen.width / 2f, Screen.height / 2f, 0f); }
    }

    private static void Drag(float dx, float dy)
    {
        Vector3 centre = ScreenCentre;
        // Press at the centre and run one frame with no movement, so the first frame that sees the
        // button held has a zero delta.
        EngineHost.SetMouse(centre, true, false);
        EngineHost.RunFrames(1);
        // Ten equal steps, one frame each. "drag 100 0" moves the mouse to centre + 10, + 20, ...
        // + 100 pixels in x. With CameraController2's default 0.25 degrees per pixel, that is ten
        // 2.5 degree turns, 25 degrees in all.
        for (int i = 1; i <= 10; i++)
        {
            EngineHost.SetMouse(centre + new Vector3(dx * i / 10f, dy * i / 10f, 0f), true, false);
            EngineHost.RunFrames(1);
        }
        // Released at the end point with the button up, so this frame adds no rotation.
        EngineHost.SetMouse(centre + new Vector3(dx, dy, 0f), false, false);
        EngineHost.RunFrames(1);
        // Back to rest without a button, so the next press starts with no jump.
        EngineHost.SetMouse(centre, false, false);
    }

    // ---- call TYPE.METHOD ARGS ----

    private void Call(string[] p)
    {
        // LastIndexOf lets the type name hold dots: "RenriNia.CameraController2.UpdatePosition"
        // splits into the type RenriNia.CameraController2 and the method UpdatePosition. A missing
        // dot, or a dot at index 0, is rejected.
        int dot = p.Length > 1 ? p[1].LastIndexOf('.') : -1;
        if (dot <= 0)
        {
            throw new FormatException("expected TYPE.METHOD [ARGS...]");
        }
        string typeName = p[1].Substring(0, dot), methodName = p[1].Substring(dot + 1);
        Assembly game = typeof(CharacterInfomation).Assembly;
        // Looks in the assembly that holds CharacterInfomation, first by full name, then for the
        // first type whose short name matches.
        Type type = game.GetType(typeName) ?? game.GetTypes().FirstOrDefault(t => t.Name == typeName);
        if (type == null)
        {
            Report("unknown type " + typeName);
            return;
        }
        string[] args = p.Skip(2).ToArray();
        // Candidates are public static or instance methods with that name and exactly as many
        // parameters as there are arguments.
        MethodInfo[] methods = type.GetMethods(BindingFlags.Public | BindingFlags.Static | BindingFlags.Instance)
            .Where(m => m.Name == methodName && m.GetParameters().Length == args.Length).ToArray();
        // Overloads are tried in the order reflection returns them. The first whose arguments all
        // convert is called, and the rest are ignored.
        foreach (MethodInfo m in methods)
        {
            object[] values = ToArgs(m.GetParameters(), args);
            if (values == null)
            {
                continue;
            }
            object target = null;
            if (!m.IsStatic)
            {
                // Instance methods run on the first component of that type in the scene. If there
                // is none, the call stops at once without trying further overloads.
                target = First(type);
                if (target == null)
                {
                    Report("no " + typeName + " in " + EngineHost.CurrentScene);
                    return;
                }
            }
            // A snapshot of the objects taken before the call, so the loop below lists only what
            // the call created.
            HashSet<GameObject> before = new HashSet<GameObject>(EngineHost.Objects);
            // A script's exception goes on to Execute, which reports it.
            object result = m.Invoke(target, values);
            if (m.ReturnType != typeof(void))
            {
                // void methods print nothing. Others print "=>" and the formatted result, e.g. "=>
                // true".
                _out.WriteLine("=> " + Format(result));
            }
            // What the call made.
            foreach (GameObject go in EngineHost.Objects.Where(o => !before.Contains(o)))
            {
                _out.WriteLine("new " + go.name + " position=" + go.transform.position + " rotation=" + go.transform.rotation);
            }
            return;
        }
        // Distinguishes "no method with that name and argument count" from "a method exists but
        // its arguments could not be converted".
        Report(methods.Length == 0 ? "unknown method " + p[1] + " with " + args.Length + " argument(s)" : "cannot convert the arguments of " + p[1]);
    }

    /// <summary>
    /// Converts each argument to its parameter's type. Returns null at the first argument that
    /// cannot be converted, which makes Call skip that overload. Only string, int, float and bool
    /// parameters convert. For (int, float), "3 2.5" gives 3 and 2.5f, while "3.5 2" fails because
    /// 3.5 is not an integer.
    /// </summary>
    private static object[] ToArgs(ParameterInfo[] ps, string[] args)
    {
        object[] values = new object[args.Length];
        for (int i = 0; i < args.Length; i++)
        {
            Type t = ps[i].ParameterType;
            int n;
            float f;
            bool b;
            if (t == typeof(string))
            {
                values[i] = args[i];
            }
            else if (t == typeof(int) && int.TryParse(args[i], NumberStyles.Integer, Inv, out n))
            {
                values[i] = n;
            }
            else if (t == typeof(float) && float.TryParse(args[i], NumberStyles.Float, Inv, out f))
            {
                values[i] = f;
            }
            else if (t == typeof(bool) && bool.TryParse(args[i], out b))
            {
                values[i] = b;
            }
            else
            {
                return null;
            }
        }
        return values;
    }

    /// <summary>
    /// Unity objects print by name. bool prints in lower case rather than Convert's True or False,
    /// and anything else uses the invariant culture, so 0.5f prints 0.5.
    /// </summary>
    private static string Format(object v)
    {
        UnityEngine.Object o = v as UnityEngine.Object;
        // The is test comes before the null test, so a Unity object that compares equal to null
        // through UnityEngine.Object's == prints "null" instead of being read for its name.
        if (v is UnityEngine.Object)
        {
            return o == null ? "null" : o.name;
        }
        if (v == null)
        {
            return "null";
        }
        if (v is bool)
        {
            return (bool)v ? "true" : "false";
        }
        return Convert.ToString(v, Inv);
    }

    // ---- show ----

    private static string Alpha(float a)
    {
        // Two decimals, used for alpha and scrollbar values: 1 prints 1.00 and 0.333 prints 0.33.
        return a.ToString("0.00", Inv);
    }

    private static string ColourName(Color c)
    {
        // Matches against ConstValue's four block colours. Any other colour prints "none".
        if (c == ConstValue.STANDARD_BLOCK_COLOR) return "STANDARD";
        if (c == ConstValue.ALREADY_BLOCK_COLOR) return "ALREADY";
        if (c == ConstValue.WALL_BLOCK_COLOR) return "WALL";
        if (c == ConstValue.GOAL_BLOCK_COLOR) return "GOAL";
        return "none";
    }

    /// <summary>
    /// Prints a snapshot in a fixed order: scene, active UI objects, stage list, character, every
    /// block, camera and stored preferences.
    /// </summary>
    public void Show()
    {
        _out.WriteLine("scene: " + EngineHost.CurrentScene);
        List<string> stages = new List<string>();
        foreach (GameObject go in EngineHost.Objects)
        {
            if (!go.activeInHierarchy)
            {
                continue;
            }
            Image image = go.GetComponent<Image>();
            Text label = go.GetComponent<Text>();
            Scrollbar bar = go.GetComponent<Scrollbar>();
            Transform parent = go.transform.parent;
            // Stage buttons are folded into one "stages" line as index=sprite, e.g. "3=cube_lock".
            // StageButton0 is left out while it has no sprite.
            if (go.name.StartsWith("StageButton") && image != null)
            {
                string index = go.name.Substring("StageButton".Length);
                if (index != "0" || image.sprite != null)
                {
                    stages.Add(index + "=" + (image.sprite != null ? image.sprite.name : "none"));
                }
                continue;
            }
            // Skips the Text children of stage buttons and any object with no Image, Text or
            // Scrollbar.
            if ((parent != null && parent.name.StartsWith("StageButton")) || (image == null && label == null && bar == null))
            {
                continue;
            }
            StringBuilder line = new StringBuilder("ui " + go.name);
            // The position is printed only when it is not the origin.
            if (go.transform.position != Vector3.zero)
            {
                line.Append(" at=" + go.transform.position);
            }
            if (image != null)
            {
                line.Append(" sprite=" + (image.sprite != null ? image.sprite.name : "none") + " alpha=" + Alpha(image.color.a));
            }
            if (label != null)
            {
                line.Append(" text=" + label.text);
            }
            if (bar != null)
            {
                line.Append(" value=" + Alpha(bar.value));
            }
            _out.WriteLine(line);
        }
        if (stages.Count > 0)
        {
            _out.WriteLine("stages: " + string.Join(" ", stages));
        }

        CharacterInfomation cube = First<CharacterInfomation>();
        if (cube != null)
        {
            _out.WriteLine("cube position=" + cube.transform.position + " facing=" + cube.transform.forward
                + " stopped=" + Format(CharacterInfomation._isCharacterStop) + " speed=" + Format(CharacterInfomation._moveSpeed));
        }
        // This loop does not check activeInHierarchy, so every block is listed, whether active or
        // not.
        foreach (GameObject go in EngineHost.Objects)
        {
            StageBlockInfomation info = go.GetComponent<StageBlockInfomation>();
            if (info == null)
            {
                continue;
            }
            MaterialPropertyBlock block = new MaterialPropertyBlock();
            // The block's colours are read from the renderer's property block rather than from its
            // material.
            go.GetComponent<MeshRenderer>().GetPropertyBlock(block);
            GameObject target = info._conectionBlockInfomation.target;
            // A connected block shows "moveType>target name" ("null" when it has no target). An
            // unconnected block shows "-".
            string link = info._isConection ? info._conectionBlockInfomation.moveType + ">" + (target != null ? target.name : "null") : "-";
            Color emission = block.GetColor("_EmissionColor");
            // The emission is added only when its red channel is above zero, to one decimal, e.g.
            // 0.5 prints "emission=0.5".
            link += emission.r > 0f ? " emission=" + emission.r.ToString("0.0", Inv) : "";
            _out.WriteLine("block " + go.name + " position=" + go.transform.position + " rotation=" + go.transform.eulerAngles
                + " colour=" + ColourName(block.GetColor("_Color")) + " link=" + link);
        }
        Camera cam = First<Camera>();
        if (cam != null)
        {
            _out.WriteLine("camera position=" + cam.transform.position);
        }
        // Keys are sorted ordinally so the line is stable. Upper case sorts before lower case, so
        // key "B" prints before key "a".
        _out.WriteLine("prefs" + string.Concat(EngineHost.PlayerPrefsValues.OrderBy(kv => kv.Key, StringComparer.Ordinal).Select(kv => " " + kv.Key + "=" + kv.Value)));
    }
}
