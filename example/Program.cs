using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;

/// <summary>
/// The start: plays the engine's part on the stand-in. It opens build index 0, then reads one command a
/// line from standard input until the input ends or the game quits, and after each prints the screen.
/// </summary>
public static class Program
{
    public static void Main()
    {
        Engine.SceneBuilder = Scenes.Build;
        Engine.Open(0);
        PrintScreen();
        string line;
        while (!Engine.quit && (line = Console.ReadLine()) != null)
        {
            Command(line);
        }
    }

    /// <summary>
    /// key NAME [FRAMES]: a key down for one frame, or held for that many; wait SECONDS: frames for that
    /// long; drive GAS BRAKE STEER: the bus's pedals and wheel, kept until changed; show NAME: an object
    /// and its scripts' simple fields; any other word: a button press calling that public method, with
    /// any words after it as arguments, on the running scene's active scripts.
    /// </summary>
    public static void Command(string line)
    {
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0)
        {
            return;
        }
        try
        {
            if (words[0] == "key")
            {
                Engine.Press(Enum.Parse<KeyCode>(words[1]), words.Length > 2 ? int.Parse(words[2]) : 1);
            }
            else if (words[0] == "wait")
            {
                Engine.Run(Number(words[1]));
            }
            else if (words[0] == "drive")
            {
                RCC_CarControllerV3 bus = GameObject.FindGameObjectWithTag("Player").GetComponent<RCC_CarControllerV3>();
                bus.gasInput = Number(words[1]);
                bus.brakeInput = Number(words[2]);
                bus.steerInput = Number(words[3]);
            }
            else if (words[0] == "show")
            {
                Show(Engine.Find(words[1]));
            }
            else
            {
                Press(words[0], words.Skip(1).ToArray());
            }
        }
        catch (Exception e) when (e is ArgumentException || e is FormatException || e is IndexOutOfRangeException || e is NullReferenceException)
        {
            Console.WriteLine("unknown command: " + line);
        }
        PrintScreen();
    }

    private static float Number(string word)
    {
        return float.Parse(word, CultureInfo.InvariantCulture);
    }

    private static void Press(string method, string[] args)
    {
        List<KeyValuePair<MonoBehaviour, MethodInfo>> handlers = Engine.Scripts()
            .Select(m => new KeyValuePair<MonoBehaviour, MethodInfo>(m, m.GetType().GetMethods().FirstOrDefault(i => i.Name == method && !i.IsStatic && i.GetParameters().Length == args.Length && i.GetParameters().All(p => p.ParameterType.IsPrimitive || p.ParameterType == typeof(string)))))
            .Where(h => h.Value != null).ToList();
        if (handlers.Count == 0)
        {
            throw new ArgumentException(method);
        }
        foreach (KeyValuePair<MonoBehaviour, MethodInfo> h in handlers)
        {
            object[] values = h.Value.GetParameters().Select((p, i) => Convert.ChangeType(args[i], p.ParameterType, CultureInfo.InvariantCulture)).ToArray();
            Engine.Report(() => h.Value.Invoke(h.Key, values), h.Key.GetType().Name + "." + method);
        }
    }

    private static void Show(GameObject g)
    {
        Transform t = g.transform;
        Console.WriteLine(g.name + ": active " + g.activeInHierarchy + ", position " + t.position + ", rotation " + t.rotation.eulerAngles + ", scale " + t.localScale);
        foreach (MonoBehaviour m in g.GetComponents<MonoBehaviour>())
        {
            foreach (FieldInfo f in m.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
            {
                Type type = f.FieldType;
                if (type.IsPrimitive || type.IsEnum || type == typeof(string) || type == typeof(Vector2) || type == typeof(Vector3))
                {
                    Console.WriteLine("  " + m.GetType().Name + "." + f.Name + " = " + Convert.ToString(f.GetValue(m), CultureInfo.InvariantCulture));
                }
            }
        }
    }

    /// <summary>The active widgets under the UI root by name, each label with its text.</summary>
    public static void PrintScreen()
    {
        List<string> shown = new List<string>();
        Stack<Transform> open = new Stack<Transform>(Below(Scenes.ui.transform));
        while (open.Count > 0)
        {
            Transform t = open.Pop();
            if (t.gameObject.activeInHierarchy)
            {
                UILabel label = t.GetComponent<UILabel>();
                shown.Add(label ? t.name + " \"" + label.text + "\"" : t.name);
                Below(t).ToList().ForEach(open.Push);
            }
        }
        Console.WriteLine("screen: " + string.Join(", ", shown));
    }

    private static IEnumerable<Transform> Below(Transform t)
    {
        return Enumerable.Range(0, t.childCount).Select(t.GetChild).Reverse();
    }
}
