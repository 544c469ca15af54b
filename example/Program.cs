// The host program: opens a scene on the stand-in engine and plays it from typed commands, one a line
// (shared/JOBS.md): hold KEYS FRAMES, wait FRAMES, send PATH METHOD [ARG], set PATH VALUE, show PATH, quit.
// After each command: one line "t=TIME scene=NAME" on standard output (then, for show, the object),
// and what the game logged meanwhile on standard error. A word in double quotes may hold spaces.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using Example;
using UnityEngine;
using UnityEngine.UI;

public static class Program
{
    static readonly CultureInfo Inv = CultureInfo.InvariantCulture;

    public static void Main(string[] args)
    {
        CultureInfo.CurrentCulture = Inv;
        Scenes.Register();
        Host.PrefsFile = "playerprefs.txt";
        Host.LoadScene(args.Length > 0 ? args[0] : "MainMenu");
        Host.Frame();
        string line;
        while (!Host.Quit && (line = Console.ReadLine()) != null)
        {
            // Words split at spaces, outside double quotes.
            string[] w = line.Trim().Split('"').SelectMany((part, i) => i % 2 == 1 ? new[] { part } : part.Split(' ', StringSplitOptions.RemoveEmptyEntries)).ToArray();
            if (w.Length == 0 || w[0].StartsWith("#"))
            {
                continue;
            }
            var shown = new List<string>();
            try
            {
                Run(w, shown);
            }
            catch (Exception e)
            {
                Console.WriteLine("error: " + w[0] + ": " + e.Message);
            }
            Console.WriteLine($"t={Time.time.ToString("0.00", Inv)} scene={Host.SceneName}");
            shown.ForEach(Console.WriteLine);
            Host.TakeLog().ForEach(Console.Error.WriteLine);
            if (w[0] == "quit")
            {
                break;
            }
        }
    }

    static void Run(string[] w, List<string> shown)
    {
        int need = w[0] switch { "hold" or "send" or "set" => 3, "wait" or "show" => 2, "quit" => 1, _ => throw new ArgumentException("unknown command (hold, wait, send, set, show, quit)") };
        if (w.Length < need)
        {
            throw new ArgumentException("needs " + (need - 1) + " words after it");
        }
        switch (w[0])
        {
            case "hold":
                Frames(int.Parse(w[2], Inv), w[1].Split('+').Select(k => (KeyCode)Enum.Parse(typeof(KeyCode), k, true)).ToArray());
                break;
            case "wait":
                Frames(int.Parse(w[1], Inv));
                break;
            case "send":
                GameObject target = Find(w[1]);
                if (w.Length > 3)
                {
                    target.SendMessage(w[2], Arg(string.Join(" ", w.Skip(3))));
                }
                else
                {
                    target.SendMessage(w[2]);
                }
                Frames(1);
                break;
            case "set":
                Slider slider = Find(w[1]).GetComponent<Slider>() ?? throw new ArgumentException("no Slider at " + w[1]);
                slider.value = float.Parse(w[2], Inv);
                Frames(1);
                break;
            case "show":
                Show(Find(string.Join(" ", w.Skip(1))), shown);
                break;
        }
    }

    static GameObject Find(string path) => Host.Find(path) ?? throw new ArgumentException("no object at " + path);

    // An int, a float, true or false where the word is one, else the word itself.
    static object Arg(string s) =>
        int.TryParse(s, NumberStyles.Integer, Inv, out int i) ? i :
        float.TryParse(s, NumberStyles.Float, Inv, out float f) ? f :
        bool.TryParse(s, out bool b) ? b : (object)s;

    // Runs frames with these keys held (none: nothing held), stopping early once the game has quit.
    static void Frames(int count, params KeyCode[] keys)
    {
        Host.Hold(keys);
        try
        {
            int loads = Host.Loads;
            for (int i = 0; i < count && !Host.Quit; i++)
            {
                Host.Frame();
            }
            // A scene loaded at the end of the last frame gets its first frame (its Starts) before the output.
            if (Host.Loads != loads && !Host.Quit)
            {
                Host.Frame();
            }
        }
        finally
        {
            Host.Hold();
        }
    }

    static string F(float v) => v.ToString("0.##", Inv);
    static string V(Vector3 v) => $"({F(v.x)}, {F(v.y)}, {F(v.z)})";
    static string C(Color c) => $"({F(c.r)}, {F(c.g)}, {F(c.b)}, {F(c.a)})";
    static string Value(object v) => v switch { null => "null", string s => "\"" + s + "\"", float f => F(f), IFormattable x => x.ToString(null, Inv), _ => v.ToString() };
    static bool Plain(Type t) => t == typeof(string) || t == typeof(bool) || t == typeof(decimal) || (t.IsPrimitive && t != typeof(char) && t != typeof(IntPtr) && t != typeof(UIntPtr));

    // The object: active or not, pose, children, and each component with what it holds.
    static void Show(GameObject go, List<string> shown)
    {
        Transform t = go.transform;
        shown.Add($"{go.name}: activeSelf={go.activeSelf} activeInHierarchy={go.activeInHierarchy} tag={go.tag} layer={go.layer}");
        shown.Add($"  position={V(t.position)} rotationZ={F(t.eulerAngles.z)} forward={V(t.forward)}");
        var children = Enumerable.Range(0, t.childCount).Select(i => t.GetChild(i).gameObject).ToList();
        shown.Add($"  children={children.Count} active={children.Count(c => c.activeSelf)}" +
                  (children.Count > 0 ? ": " + string.Join(", ", children.Select(c => c.activeSelf ? c.name : c.name + " (inactive)")) : ""));
        foreach (Component c in go.GetComponents<Component>())
        {
            var parts = new List<string>();
            if (c is Behaviour b && !b.enabled)
            {
                parts.Add("enabled=False");
            }
            if (c is Text text)
            {
                parts.Add("text=" + Value(text.text) + " color=" + C(text.color));
            }
            if (c is Image image)
            {
                parts.Add("color=" + C(image.color));
            }
            if (c is ParticleSystem particles)
            {
                parts.Add("emissionRate=" + F(particles.emissionRate) + " enableEmission=" + particles.enableEmission);
            }
            if (c is Renderer renderer)
            {
                Material m = renderer.material;
                parts.Add("color=" + C(m.color) + " _TintColor=" + C(m.GetColor("_TintColor")) + " mainTextureOffset=(" + F(m.mainTextureOffset.x) + ", " + F(m.mainTextureOffset.y) + ")");
            }
            if (c is Slider slider)
            {
                parts.Add("value=" + F(slider.value));
            }
            if (c is AudioSource audio)
            {
                parts.Add("clip=" + (audio.clip != null ? audio.clip.name : "none") + " volume=" + F(audio.volume));
            }
            if (c is MonoBehaviour)
            {
                // The script's own public fields of number, bool and string types (static ones too, such as the score).
                parts.AddRange(c.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static)
                    .Where(f => f.DeclaringType.Assembly != typeof(Component).Assembly && Plain(f.FieldType))
                    .Select(f => f.Name + "=" + Value(f.GetValue(f.IsStatic ? null : c))));
            }
            shown.Add("  " + c.GetType().Name + (parts.Count > 0 ? ": " + string.Join(" ", parts) : ""));
        }
    }
}
