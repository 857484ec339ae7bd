// The host program (the Unity player's part): boots scnCommon on the data folder given and reads one
// command a line: `wait S`, `tap Type.Method args…` (Type[i] for the i-th live one), `press X Y` or
// `press KEY`, `show`, `drag A B`, `collide A B` (A and B are Type[i] or a live object's name), `pause S`.
// At the end of input it quits.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

static class Program
{
    static int Main(string[] args)
    {
        if (args.Length < 1)
        {
            Console.Error.WriteLine("usage: dotnet run --project example -- DATA_FOLDER");
            return 2;
        }
        Host.Boot(args[0]);
        string line;
        while (!Host.HasQuit && (line = Console.ReadLine()) != null)
        {
            string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0)
            {
                continue;
            }
            try
            {
                Run(words);
            }
            catch (Exception ex) when (ex is ArgumentException || ex is FormatException || ex is InvalidOperationException || ex is InvalidCastException || ex is TargetInvocationException)
            {
                Console.WriteLine("error: " + (ex.InnerException ?? ex).Message);
            }
        }
        Host.Quit();
        return 0;
    }

    static void Run(string[] words)
    {
        switch (words[0])
        {
            case "wait":
                Host.Advance(float.Parse(words[1], System.Globalization.CultureInfo.InvariantCulture));
                break;
            case "press":
                if (words.Length > 2)
                {
                    Host.PressMouse(float.Parse(words[1]), float.Parse(words[2]));
                }
                else
                {
                    Host.PressKey(Enum.Parse<KeyCode>(words[1], true));
                }
                break;
            case "show":
                foreach (Component c in Host.FindAll(typeof(Text)).Concat(Host.FindAll(typeof(TMPro.TMP_Text))))
                {
                    string text = c is Text t ? t.text : ((TMPro.TMP_Text)c).text;
                    if (!string.IsNullOrEmpty(text))
                    {
                        Console.WriteLine(c.gameObject + ": " + text.Replace("\r", "").Replace("\n", "\\n"));
                    }
                }
                break;
            case "tap":
                Tap(words[1], words.Skip(2).ToArray());
                break;
            case "drag":
                Host.Drag(Live(words[1]), Live(words[2]));
                break;
            case "collide":
                Host.Collide(Live(words[1]), Live(words[2]));
                break;
            case "pause":
                Host.Pause(float.Parse(words[1], System.Globalization.CultureInfo.InvariantCulture));
                break;
            default:
                throw new ArgumentException("unknown command " + words[0]);
        }
    }

    /// <summary>Calls the public method on the live component, as the scene's button would.</summary>
    static void Tap(string target, string[] args)
    {
        int dot = target.LastIndexOf('.');
        string methodName = target.Substring(dot + 1);
        Component component = Component(target.Substring(0, dot));
        Type type = component.GetType();
        MethodInfo method = type.GetMethods(BindingFlags.Instance | BindingFlags.Public)
            .FirstOrDefault(m => m.Name == methodName && m.GetParameters().Length == args.Length)
            ?? throw new ArgumentException("no method " + methodName + " with " + args.Length + " arguments");
        object[] values = method.GetParameters()
            .Select((p, i) => p.ParameterType.IsEnum ? Enum.Parse(p.ParameterType, args[i], true)
                : Convert.ChangeType(args[i], p.ParameterType, System.Globalization.CultureInfo.InvariantCulture))
            .ToArray();
        method.Invoke(component, values);
    }

    /// <summary>The i-th live component of the type named `Type[i]` (or `Type` for the first).</summary>
    static Component Component(string name)
    {
        string typeName = name;
        int index = 0;
        int bracket = typeName.IndexOf('[');
        if (bracket >= 0)
        {
            index = int.Parse(typeName.Substring(bracket + 1, typeName.Length - bracket - 2));
            typeName = typeName.Substring(0, bracket);
        }
        Type type = typeof(CommonManager).Assembly.GetTypes().Concat(typeof(Host).Assembly.GetTypes())
            .FirstOrDefault(t => t.Name == typeName) ?? throw new ArgumentException("no type " + typeName);
        List<Component> live = Host.FindAll(type);
        if (index >= live.Count)
        {
            throw new InvalidOperationException("no live " + name);
        }
        return live[index];
    }

    /// <summary>The object of `Type[i]`, or else the live object of that name.</summary>
    static GameObject Live(string name)
    {
        Component named = Host.FindAll(typeof(Transform)).FirstOrDefault(t => t.gameObject.ToString() == name);
        return named != null ? named.gameObject : Component(name).gameObject;
    }
}
