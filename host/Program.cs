// The start: does the engine's part (the first scene, the frames, the keyboard) and reads commands.
using System;
using System.Globalization;
using UnityEngine;

public static class Program
{
    const float FRAME_TIME = 1f / 30f;
    static GameObject layout;

    public static void Main()
    {
        Start();
        string line;
        while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
        {
            try { Run(line); }
            catch (Exception e) { Console.WriteLine("error: " + e.Message); }
        }
    }

    /// <summary>The first scene: DeepThoughtRef with the DeepThought prefab, then the GUI layout.</summary>
    public static void Start()
    {
        GameObject scene = new GameObject("Scene");
        scene.active = false;
        scene.AddComponent<DeepThoughtRef>().deepThought = Resources.Load("DeepThought") as GameObject;
        scene.active = true;
        layout = UnityEngine.Object.Instantiate(Resources.Load("GUILayout")) as GameObject;
        Engine.Frame(FRAME_TIME);
    }

    /// <summary>Carries out one command line.</summary>
    public static void Run(string line)
    {
        string[] w = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
        if (w.Length == 0 || w[0].StartsWith("#")) return;
        switch (w[0])
        {
            case "frames":
                for (int i = int.Parse(w[1]); i > 0; i--) Engine.Frame(FRAME_TIME);
                break;
            case "press":
                Engine.SetKey(Key(w[1]), true); Engine.Frame(FRAME_TIME);
                Engine.SetKey(Key(w[1]), false); Engine.Frame(FRAME_TIME);
                break;
            case "hold": Engine.SetKey(Key(w[1]), true); break;
            case "release": Engine.SetKey(Key(w[1]), false); break;
            case "click":
                // A button sends its handler to its screen, with itself as the argument.
                GameObject button = Find(w[1]);
                if (!button.activeInHierarchy) throw new ArgumentException(w[1] + " is not shown");
                Find(w[1].Split('/')[0]).SendMessage(button.GetComponent<GUIEd_Object>().messageName, button);
                break;
            case "send":
                // The argument is the object's child of that path if there is one, else the word.
                Transform child = w.Length > 3 ? Find(w[1]).transform.Find(w[3]) : null;
                Find(w[1]).SendMessage(w[2], child != null ? (object)child.gameObject : (w.Length > 3 ? w[3] : null));
                break;
            case "open": Facades<FlowFacade>.Instance.EnterLocation(w[1]); break;
            case "spawn":
                UnityEngine.Object.Instantiate(Resources.Load(w[1]), new Vector3(Num(w, 2), Num(w, 3), Num(w, 4)), Quaternion.identity);
                break;
            case "where":
                GameObject found = Find(w[1]);
                Actor actor = found.GetComponent<Actor>();
                Console.WriteLine(w[1] + " at " + found.transform.position + (actor == null ? "" : " health " + actor.currentHealth));
                break;
            case "show":
                Console.WriteLine("location: " + Facades<FlowFacade>.Instance.CurrentLocation);
                foreach (string drawn in Engine.Drawn) Console.WriteLine("  " + drawn.Replace("\n", "\\n"));
                break;
            default:
                Console.WriteLine("commands: frames N, press/hold/release KEY, click SCREEN/BUTTON, send OBJECT METHOD [ARG], open LOCATION, spawn PREFAB X Y Z, where OBJECT, show, quit");
                break;
        }
    }

    /// <summary>A screen or its child by path under the GUI layout, else an object of the scene by name.</summary>
    static GameObject Find(string path)
    {
        Transform t = layout.transform.Find(path);
        if (t != null) return t.gameObject;
        if (path == "DeepThought") return DeepThoughtBehaviour.Instance.gameObject;
        GameObject go = GameObject.Find(path) ?? GameObject.Find(path + "(Clone)");
        if (go == null) throw new ArgumentException("no object " + path);
        return go;
    }

    static KeyCode Key(string name) { return (KeyCode)Enum.Parse(typeof(KeyCode), name, true); }

    static float Num(string[] w, int i) { return w.Length > i ? float.Parse(w[i], CultureInfo.InvariantCulture) : 0f; }
}
