// Stand-in for the Unity engine (no Unity here): the scene, the frame loop, and the typed commands that
// stand for the player's keyboard, mouse and screen.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text;
using TMPro;
using UnityEngine.UI;

namespace UnityEngine;

public static class Engine
{
    static readonly List<GameObject> roots = new List<GameObject>();
    static readonly List<(Object obj, float due)> pending = new List<(Object, float)>();
    static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
    internal static int frame;
    internal static bool quit;

    internal static void AddRoot(GameObject g)
    {
        g.inScene = true;
        roots.Add(g);
    }

    internal static void RemoveRoot(GameObject g)
    {
        if (g.inScene)
            roots.Remove(g);
        g.inScene = false;
    }

    // Active objects of the scene in tree order: roots in creation order, children in order.
    internal static List<GameObject> ActiveObjects()
    {
        var list = new List<GameObject>();
        void Collect(GameObject g)
        {
            if (!g.activeSelf)
                return;
            list.Add(g);
            g.transform.children.ForEach(c => Collect(c.gameObject));
        }
        roots.ForEach(Collect);
        return list;
    }

    static List<Component> ActiveComponents()
    {
        var list = new List<Component>();
        ActiveObjects().ForEach(g => list.AddRange(g.components));
        return list;
    }

    // Due at the end of the frame in which Time.time reaches the call's time + t; a plain Destroy
    // made between frames is so done at the end of the next frame.
    internal static void ScheduleDestroy(Object obj, float t)
    {
        if (obj is not null && !obj.destroyed)
            pending.Add((obj, Time.time + t));
    }

    static void DestroyNow(Object obj)
    {
        if (obj.destroyed || obj is Transform)
            return;
        if (obj is GameObject g)
        {
            g.transform.Detach();
            MarkDestroyed(g);
        }
        else if (obj is Component c)
            c.gameObject.components.Remove(c);
        obj.destroyed = true;
    }

    static void MarkDestroyed(GameObject g)
    {
        g.destroyed = true;
        g.components.ForEach(c => c.destroyed = true);
        g.transform.children.ForEach(c => MarkDestroyed(c.gameObject));
    }

    // Calls the method of that name (no parameter, or one when withArg), of any visibility, looked
    // for on the most derived type first. Exceptions from the game's code are not wrapped.
    internal static void Call(object target, string name, object arg, bool withArg)
    {
        Type type = target.GetType();
        if (!methods.TryGetValue((type, name), out MethodInfo m))
        {
            for (Type t = type; t != null && m == null; t = t.BaseType)
                m = Array.Find(t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly),
                    x => x.Name == name && x.GetParameters().Length <= 1);
            methods[(type, name)] = m;
        }
        int count = m?.GetParameters().Length ?? -1;
        if (count == 0 || (count == 1 && withArg))
            m.Invoke(target, BindingFlags.DoNotWrapExceptions, null, count == 0 ? null : new[] { arg }, null);
    }

    static bool Runs(Behaviour b) => !b.destroyed && b.isEnabled && b.gameObject.activeInHierarchy;

    // Start (once), Update, the animators, the due destroys, then the time moves on.
    internal static void Frame()
    {
        List<Component> snapshot = ActiveComponents();
        foreach (Component c in snapshot)
        {
            if (c is MonoBehaviour m && !m.started && Runs(m))
            {
                m.started = true;
                Call(m, "Start", null, false);
            }
        }
        foreach (Component c in snapshot)
            if (c is MonoBehaviour m && m.started && Runs(m))
                Call(m, "Update", null, false);
        foreach (Component c in ActiveComponents())
            if (c is Animator a && Runs(a))
                a.Tick();
        float now = Time.time + 1e-4f;
        List<(Object obj, float due)> due = pending.FindAll(p => p.due <= now);
        pending.RemoveAll(p => p.due <= now);
        due.ForEach(p => DestroyNow(p.obj));
        frame++;
        Input.EndFrame();
    }

    // Empties the scene, the time and the input, and seeds Random again; the Resources cache stays.
    public static void Reset()
    {
        roots.ForEach(MarkDestroyed);
        roots.Clear();
        pending.Clear();
        frame = 0;
        Input.Clear();
        Random.Reseed();
        quit = false;
    }

    // Runs the first frame, then one command a line until the input ends or Application.Quit.
    public static void Run(TextReader input, TextWriter output)
    {
        Frame();
        string line;
        while (!quit && (line = input.ReadLine()) != null)
        {
            line = line.Trim();
            int space = line.IndexOf(' ');
            string rest = space < 0 ? "" : line.Substring(space + 1).Trim();
            if (line.Length > 0 && !Command(space < 0 ? line : line.Substring(0, space), rest, rest.Split(' ', StringSplitOptions.RemoveEmptyEntries), output))
                output.WriteLine("unknown command: " + line);
        }
    }

    static bool Number(string s, out float f) => float.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out f);

    static void Frames(int count)
    {
        for (int i = 0; i < count && !quit; i++)
            Frame();
    }

    static bool Command(string command, string rest, string[] args, TextWriter output)
    {
        float a, b;
        switch (command)
        {
            case "wait" when args.Length == 1 && Number(args[0], out a):
                Frames(Math.Max(1, (int)Math.Round(a / (double)Time.deltaTime)));
                return true;
            case "click" when rest.Length > 0:
                Button button = ActiveObjects().Find(g => g.name == rest && g.GetComponent<Button>() is Button x && x.IsActive())?.GetComponent<Button>();
                if (button is null)
                    output.WriteLine("no active button " + rest);
                else
                {
                    button.onClick.Invoke();
                    Frames(1);
                }
                return true;
            case "key" when args.Length == 1 && !char.IsDigit(args[0][0]) && Enum.TryParse(args[0], true, out KeyCode key) && Enum.IsDefined(key):
                Input.keysDown.Add(key);
                Frames(1);
                return true;
            case "mouse" when args.Length == 2 && Number(args[0], out a) && Number(args[1], out b):
                Camera cam = ActiveObjects().Find(g => g.GetComponent<Camera>() is Camera c && c.enabled)?.GetComponent<Camera>();
                if (cam is null)
                    output.WriteLine("no active camera");
                else
                    Input.mousePosition = cam.WorldToScreenPoint(new Vector3(a, 0f, b));
                return true;
            case "press" when args.Length == 1 && (args[0] == "0" || args[0] == "1"):
                Input.buttonsDown.Add(args[0][0] - '0');
                Frames(1);
                return true;
            case "axis" when args.Length == 2 && Number(args[1], out a):
                Input.axes[args[0]] = a;
                return true;
            case "look":
                GameObject found = ActiveObjects().Find(g => g.name == rest);
                if (rest.Length == 0)
                    roots.ForEach(g => Print(output, g, 0));
                else if (found is null)
                    output.WriteLine("no object " + rest);
                else
                    Print(output, found, 0);
                return true;
        }
        return false;
    }

    static string Coordinate(float f)
    {
        string s = f.ToString("0.##", CultureInfo.InvariantCulture);
        return s == "-0" ? "0" : s;
    }

    // NAME (x, y, z) Comp1 Comp2 "text": world position, the enabled components but the Transform,
    // a TextMeshProUGUI's text (a line break shown as \n).
    static void Print(TextWriter output, GameObject g, int depth)
    {
        if (!g.activeSelf)
            return;
        Vector3 p = g.transform.position;
        var sb = new StringBuilder().Append(' ', depth * 2).Append(g.name)
            .Append($" ({Coordinate(p.x)}, {Coordinate(p.y)}, {Coordinate(p.z)})");
        foreach (Component c in g.components)
            if (c is not Transform && !(c is Behaviour be && !be.enabled))
                sb.Append(' ').Append(c.GetType().Name);
        if (g.GetComponent<TextMeshProUGUI>() is TextMeshProUGUI text)
            sb.Append(" \"").Append((text.text ?? "").Replace("\r\n", "\\n").Replace("\n", "\\n")).Append('"');
        output.WriteLine(sb.ToString());
        g.transform.children.ForEach(c => Print(output, c.gameObject, depth + 1));
    }
}
