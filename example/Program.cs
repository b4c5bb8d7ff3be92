// The engine host: starts "Splash", reads typed commands, runs frames and prints the screen.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static class Host
{
    /// <summary>
    /// Scenes are registered before Engine.Start looks up the Splash builder; the loop ends at end
    /// of input or on "quit", and after each other line it prints any answer and then the screen.
    /// </summary>
    public static void Main()
    {
        Scenes.Register();
        Engine.Start("Splash");
        Console.WriteLine(Screen());
        string line;
        while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
        {
            string answer = Do(line.Trim());
            if (answer != null)
                Console.WriteLine(answer);
            Console.WriteLine(Screen());
        }
    }

    // Runs one command; says in one line what it could not do, else null
    public static string Do(string command)
    {
        string[] words = command.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        // A word that doesn't parse becomes NaN and gives no point: "mouse 3 4" gives (3, 4), but
        // "mouse 3 x" fails its guard and falls through to Call, which answers "Unknown command"
        // because it finds no dot.
        float[] numbers = words.Skip(1).Select(w => float.TryParse(w, NumberStyles.Float, CultureInfo.InvariantCulture, out float f) ? f : float.NaN).ToArray();
        Vector2? point = numbers.Length == 2 && !numbers.Any(float.IsNaN) ? new Vector2(numbers[0], numbers[1]) : (Vector2?)null;
        // An empty line still runs one frame, and every handled command but wait ends with one
        // Engine.Frame; wait runs its own frames instead, e.g. "wait 0.1" runs 0.1 / 0.02 = 5.
        switch (words.FirstOrDefault())
        {
            case null:
                break;
            // Key names match case-sensitively, and one that doesn't parse falls through to Call.
            case "key" when words.Length == 2 && Enum.TryParse(words[1], out KeyCode key):
                Input.PressKey(key);
                break;
            case "mouse" when words.Length == 1 || point.HasValue:
                Input.SetMouse(point);
                break;
            case "touch" when words.Length == 1 || point.HasValue:
                Input.SetTouch(point);
                break;
            case "axis" when point.HasValue:
                Input.SetAxes(point.Value.x, point.Value.y);
                break;
            case "wait" when numbers.Length == 1 && numbers[0] >= 0:
                Engine.Run(numbers[0]);
                return null;
            default:
                // A failed Call returns its message without running a frame.
                string answer = Call(command);
                if (answer != null)
                    return answer;
                break;
        }
        Engine.Frame();
        return null;
    }

    // "<Object Name>.<Method> [argument]": what a button's On Click does
    static string Call(string command)
    {
        int dot = command.IndexOf('.');
        if (dot < 0)
            return "Unknown command: " + command;
        // The first dot splits the object name from the method, and the first space after it
        // starts the argument: "Play Button.Load 2" gives object "Play Button", method Load and
        // argument "2".
        string rest = command.Substring(dot + 1), argument = rest.Contains(' ') ? rest.Substring(rest.IndexOf(' ') + 1) : null;
        string method = rest.Split(' ')[0];
        GameObject target = GameObject.Find(command.Substring(0, dot));
        if (target == null)
            return "No active object: " + command.Substring(0, dot);
        foreach (Component c in target.GetComponents<Component>())
        {
            // The first component with a method of that name and a matching parameter count wins;
            // with no argument, a method taking one reference-type parameter is also accepted and
            // gets null.
            MethodInfo m = c.GetType().GetMethods().FirstOrDefault(x => x.Name == method && x.GetParameters().Length == (argument == null ? 0 : 1))
                ?? c.GetType().GetMethods().FirstOrDefault(x => x.Name == method && x.GetParameters().Length == 1 && argument == null && !x.GetParameters()[0].ParameterType.IsValueType);
            if (m == null)
                continue;
            ParameterInfo[] parameters = m.GetParameters();
            // Only int and string parameters take an argument, so "Menu.Load x" on an int
            // parameter gives the wrong-argument answer.
            object[] args = parameters.Length == 0 ? new object[0]
                : argument == null ? new object[] { null }
                : parameters[0].ParameterType == typeof(int) && int.TryParse(argument, out int n) ? new object[] { n }
                : parameters[0].ParameterType == typeof(string) ? new object[] { argument } : null;
            if (args == null)
                return "Wrong argument for " + method + ": " + argument;
            // An exception thrown by the method is printed, and the command still counts as done,
            // so a frame runs.
            try { m.Invoke(c, args); }
            catch (TargetInvocationException e) { Console.Error.WriteLine(e.InnerException); }
            return null;
        }
        return "No method " + method + " on " + target.name;
    }

    // The scene's name, then every visible label and image
    public static string Screen()
    {
        List<string> lines = new List<string> { "== " + UnityEngine.SceneManagement.SceneManager.GetActiveScene().name + " ==" };
        GameObject selected = EventSystem.current?.currentSelectedGameObject;
        // Only enabled behaviours on objects active in the hierarchy are listed, in the order of
        // the engine's object list.
        foreach (Behaviour b in UnityEngine.Object.FindObjectsOfType<Behaviour>().Where(b => b.enabled))
        {
            if (b is TMP_Text label)
                lines.Add(b.name + ": " + label.text);
            else if (b is Image || b is RawImage)
            {
                UnityEngine.Object picture = (b as Image)?.sprite ?? (UnityEngine.Object)(b as RawImage)?.texture;
                // A null or destroyed picture converts to false, so only a set sprite or texture
                // adds its name in brackets.
                lines.Add(b.name + (picture ? " (" + picture.name + ")" : "") + (b.gameObject == selected ? " [selected]" : ""));
            }
        }
        // GUI.drawn is cleared just before OnGUI in each frame, so only the last frame's fades
        // show, each as its first pixel's alpha: 0.5 prints "Fade: 0.50".
        foreach (Texture2D fade in GUI.drawn.OfType<Texture2D>())
            lines.Add("Fade: " + fade.GetPixel(0, 0).a.ToString("0.00", CultureInfo.InvariantCulture));
        return string.Join(Environment.NewLine, lines);
    }
}
