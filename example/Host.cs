// The host's part of the engine: starts the game at a scene, runs typed commands and prints the screen.
// Tests use it too: Host.Start(scene), then Host.Run("run 60 Vertical=1") returns the screen text.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.PostProcessing;
using UnityEngine.UI;

public static class Host
{
    static readonly CultureInfo Inv = CultureInfo.InvariantCulture;
    static bool quitCommand;
    static bool loaded;
    // The game's static fields as they first were: a type initializer runs only once, so each start
    // puts these back (arrays and lists copied, as the game changes them in place).
    static readonly Dictionary<FieldInfo, object> initial = new Dictionary<FieldInfo, object>();

    // True once `quit` was typed or the game asked to quit.
    public static bool Finished { get { return quitCommand || EngineHost.QuitRequested; } }

    // Wipes the engine and the game's static state and loads the scene. A level above 1 is started as
    // if reached by playing: SceneCounter points at it and the dialogue counter at the line before its first.
    public static void Start(int scene = 0)
    {
        Scenes.Register();
        foreach (Type t in new[] { typeof(SceneCounter), typeof(CollectionsManagerScript), typeof(HatCollectionScript) })
        {
            foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
            {
                if (f.IsLiteral || f.IsInitOnly) { continue; }
                if (!initial.ContainsKey(f)) { initial[f] = Copy(f.GetValue(null)); }
                f.SetValue(null, Copy(initial[f]));
            }
        }
        Managers.Instance = null;
        SettingsSaveState.Instance = null;
        CameraImproved.camScript = null;
        InputController.controlsManager = null;
        AudioListener.pause = false;
        AudioSource.Played.Clear();
        quitCommand = false;
        if (scene > 0)
        {
            SceneCounter.sceneCounter = scene;
            if (scene > 1) { SceneCounter.textLineCounter = Scenes.FirstLine(scene) - 1; }
        }
        EngineHost.Boot(scene);
        UnityEngine.SceneManagement.SceneManager.sceneLoaded += (s, mode) => loaded = true;
    }

    static object Copy(object value)
    {
        if (value is Array array) { return array.Clone(); }
        if (value is System.Collections.IList) { return Activator.CreateInstance(value.GetType(), value); }
        return value;
    }

    // Runs frames, then releases the inputs; when the last frame loaded a scene, one more frame runs
    // (nothing held) so that the screen shows the new scene started.
    static void Frames(int count)
    {
        for (int i = 0; i < count && !EngineHost.QuitRequested; i++)
        {
            loaded = false;
            EngineHost.Frame();
        }
        EngineHost.ReleaseAll();
        if (loaded && !EngineHost.QuitRequested)
        {
            loaded = false;
            EngineHost.Frame();
        }
    }

    // Runs one command line; returns the screen, null for blank and comment lines.
    public static string Run(string command)
    {
        List<string> words = Split(command ?? "");
        if (words.Count == 0 || words[0].StartsWith("#")) { return null; }
        string rest = command.Trim().Substring(words[0].Length).Trim();
        switch (words[0])
        {
            case "run":
                if (words.Count < 2 || !int.TryParse(words[1], out int frames) || frames < 0) { return "error: run N [INPUT[=VALUE] ...]"; }
                return RunFrames(frames, words.Skip(2));
            case "click":
                return Click(rest);
            case "set":
                return Set(rest);
            case "show":
                if (words.Count < 2) { return "error: show NAME [NAME ...]"; }
                return string.Join("\n", words.Skip(1).Select(Show));
            case "quit":
                quitCommand = true;
                return null;
            default:
                return "error: unknown command '" + words[0] + "'";
        }
    }

    static string RunFrames(int frames, IEnumerable<string> inputs)
    {
        foreach (string input in inputs)
        {
            string name = input;
            float value = 1f;
            int eq = input.LastIndexOf('=');
            if (eq > 0)
            {
                name = input.Substring(0, eq);
                if (!float.TryParse(input.Substring(eq + 1), NumberStyles.Float, Inv, out value))
                {
                    EngineHost.ReleaseAll();
                    return "error: bad value in '" + input + "'";
                }
            }
            EngineHost.Hold(name.Replace('_', ' '), value);
        }
        Frames(frames);
        return Screen();
    }

    static string Click(string name)
    {
        Button button = Active(name)?.GetComponent<Button>();
        if (button == null || !Usable(button)) { return "error: no button to click named '" + name + "'"; }
        Safely(() => button.onClick.Invoke());
        Frames(1);
        return Screen();
    }

    static string Set(string args)
    {
        int space = args.LastIndexOf(' ');
        if (space < 0) { return "error: set NAME VALUE"; }
        string name = args.Substring(0, space).Trim();
        string value = args.Substring(space + 1).ToLowerInvariant();
        GameObject go = Active(name);
        Slider slider = go?.GetComponent<Slider>();
        Toggle toggle = go?.GetComponent<Toggle>();
        if (slider != null && Usable(slider) && float.TryParse(value, NumberStyles.Float, Inv, out float f))
        {
            Safely(() => slider.value = f);
        }
        else if (toggle != null && Usable(toggle) && (value == "true" || value == "false" || value == "on" || value == "off"))
        {
            Safely(() => toggle.isOn = value == "true" || value == "on");
        }
        else
        {
            return "error: no slider or toggle named '" + name + "' that takes '" + value + "'";
        }
        Frames(1);
        return Screen();
    }

    // A listener's exception is logged and stops the rest, as the engine does.
    static void Safely(Action action)
    {
        try { action(); }
        catch (Exception e) { Debug.LogError(e); }
    }

    // The screen: scene and time scale, visible UI texts and controls, Teddy, enemies' sight, sounds, QUIT.
    public static string Screen()
    {
        StringBuilder sb = new StringBuilder();
        sb.Append("scene ").Append(ActiveScene()).Append("  time scale ").Append(Time.timeScale.ToString("0.##", Inv)).Append('\n');
        List<string> controls = new List<string>();
        foreach (GameObject go in EngineHost.Objects)
        {
            if (!go.activeInHierarchy || !OnShownCanvas(go)) { continue; }
            foreach (Component c in go.GetComponents<Component>())
            {
                string text = c is Text t && t.enabled ? t.text : c is TextMeshProUGUI m && m.enabled ? m.text : null;
                text = Compact(text);
                if (text.Length > 0) { sb.Append(go.name).Append(": ").Append(text).Append('\n'); }
                if (c is Button b && b.enabled) { controls.Add(go.name); }
                if (c is Slider s && s.enabled) { controls.Add(go.name + "=" + s.value.ToString("0.##", Inv)); }
                if (c is Toggle g && g.enabled) { controls.Add(go.name + "=" + OnOff(g.isOn)); }
            }
        }
        if (controls.Count > 0) { sb.Append("buttons: ").Append(string.Join(" ", controls)).Append('\n'); }
        GameObject selected = EventSystem.current.currentSelectedGameObject;
        if (selected != null) { sb.Append("selected: ").Append(selected.name).Append('\n'); }
        AppendTeddy(sb);
        foreach (DetectPlayer d in EngineHost.All<DetectPlayer>())
        {
            sb.Append("sight ").Append(d.name).Append(' ').Append(Meter(d.PercentDetected));
            if (d.Suspicious()) { sb.Append(" suspicious"); }
            if (d.Detected()) { sb.Append(" detected"); }
            sb.Append('\n');
        }
        foreach (RoombaDetectPlayer d in EngineHost.All<RoombaDetectPlayer>())
        {
            sb.Append("sight ").Append(d.name).Append(' ').Append(Meter(d.PercentDetected)).Append(d.Detected() ? " detected" : "").Append('\n');
        }
        AppendSounds(sb);
        if (EngineHost.QuitRequested) { sb.Append("QUIT\n"); }
        return sb.ToString().TrimEnd('\n');
    }

    static string Meter(float value)
    {
        return Math.Abs(value).ToString("0.00", Inv);
    }

    static int ActiveScene()
    {
        return UnityEngine.SceneManagement.SceneManager.GetActiveScene().buildIndex;
    }

    static void AppendTeddy(StringBuilder sb)
    {
        GameObject teddy = Managers.Instance != null && Managers.Instance.PlayerManager != null ? Managers.Instance.PlayerManager.Player : null;
        if (teddy == null) { teddy = EngineHost.Objects.FirstOrDefault(g => g.GetComponent<CharacterController>() != null); }
        CharacterController cc = teddy != null ? teddy.GetComponent<CharacterController>() : null;
        if (cc == null) { return; }
        sb.Append("teddy: ").Append(Triple(teddy.transform.position));
        var flags = new (bool on, string name)[]
        {
            (cc.m_grounded, "grounded"), (cc.jumping(), "jumping"), (cc.m_gliding, "gliding"), (cc.m_diving, "diving"),
            (cc.m_rolling, "rolling"), (cc.m_eaten, "eaten"), (cc.m_climbingWall, "climbing"), (cc.m_pushing, "pushing"),
            (cc.inOoze, "in ooze"), (teddy.activeInHierarchy, "active"), (!teddy.activeInHierarchy, "inactive")
        };
        foreach (var f in flags) { if (f.on) { sb.Append(' ').Append(f.name); } }
        sb.Append('\n');
    }

    // "(x, y, z)", two decimals.
    static string Triple(Vector3 v)
    {
        return "(" + v.x.ToString("0.00", Inv) + ", " + v.y.ToString("0.00", Inv) + ", " + v.z.ToString("0.00", Inv) + ")";
    }

    // What the renderer would show of every object of that name, active or not: where it is, its
    // parent, and the state of its renderer, light, image, canvas group, line, rigidbody and post-processing.
    static string Show(string name)
    {
        List<string> lines = new List<string>();
        foreach (GameObject go in EngineHost.Objects.Where(g => g.name == name))
        {
            List<string> parts = new List<string>
            {
                name + ": " + (go.activeInHierarchy ? "active" : "inactive") + " at " + Triple(go.transform.position)
                    + " facing " + go.transform.eulerAngles.y.ToString("0", Inv)
            };
            if (go.transform.parent != null) { parts.Add("in " + go.transform.parent.name); }
            Renderer renderer = go.GetComponent<Renderer>();
            if (renderer != null) { parts.Add("material " + (renderer.material != null ? renderer.material.name : "none") + (renderer.enabled ? "" : " hidden")); }
            Light light = go.GetComponent<Light>();
            if (light != null) { parts.Add("light " + OnOff(light.enabled)); }
            Image image = go.GetComponent<Image>();
            if (image != null)
            {
                RectTransform rect = go.GetComponent<RectTransform>();
                Vector2 size = rect != null ? rect.sizeDelta : default(Vector2);
                parts.Add("colour " + Triple(new Vector3(image.color.r, image.color.g, image.color.b)));
                parts.Add("size " + size.x.ToString("0.0", Inv) + " x " + size.y.ToString("0.0", Inv));
            }
            CanvasGroup group = go.GetComponent<CanvasGroup>();
            if (group != null) { parts.Add("alpha " + group.alpha.ToString("0.00", Inv)); }
            LineRenderer line = go.GetComponent<LineRenderer>();
            if (line != null) { parts.Add("line " + OnOff(line.enabled) + (line.enabled ? " from " + Triple(line.GetPosition(0)) + " to " + Triple(line.GetPosition(1)) : "")); }
            Rigidbody body = go.GetComponent<Rigidbody>();
            if (body != null) { parts.Add("drag " + body.drag.ToString("0.00", Inv)); }
            PostProcessingProfile profile = go.GetComponent<PostProcessingBehaviour>()?.profile;
            if (profile != null)
            {
                parts.Add("antialiasing " + OnOff(profile.antialiasing.enabled));
                parts.Add("ambient occlusion " + OnOff(profile.ambientOcclusion.enabled));
                parts.Add("colour grading " + OnOff(profile.colorGrading.enabled));
                parts.Add("reflections " + OnOff(profile.screenSpaceReflection.enabled));
                parts.Add("chromatic aberration " + profile.chromaticAberration.settings.intensity.ToString("0.00", Inv));
                parts.Add("vignette " + profile.vignette.settings.intensity.ToString("0.00", Inv));
            }
            lines.Add(string.Join(", ", parts));
        }
        return lines.Count > 0 ? string.Join("\n", lines) : name + ": none";
    }

    static string OnOff(bool on)
    {
        return on ? "on" : "off";
    }

    // Same sound from the same object at the same volume counted once, "xN" when repeated.
    static void AppendSounds(StringBuilder sb)
    {
        List<string> order = new List<string>();
        Dictionary<string, int> counts = new Dictionary<string, int>();
        foreach (PlayedSound s in AudioSource.Played)
        {
            string line = "sound " + (ReferenceEquals(s.source, null) ? "?" : s.source.name) + " " + s.clip + " " + s.volume.ToString("0.00", Inv);
            if (!counts.ContainsKey(line)) { order.Add(line); counts[line] = 0; }
            counts[line]++;
        }
        AudioSource.Played.Clear();
        foreach (string line in order) { sb.Append(line).Append(counts[line] > 1 ? " x" + counts[line] : "").Append('\n'); }
    }

    static string Compact(string text)
    {
        if (string.IsNullOrWhiteSpace(text)) { return ""; }
        string[] lines = text.Split('\n').Select(l => string.Join(" ", l.Split(new[] { ' ', '\t', '\r' }, StringSplitOptions.RemoveEmptyEntries))).Where(l => l.Length > 0).ToArray();
        return string.Join(" | ", lines);
    }

    // Shown when its nearest canvas (if any) is enabled.
    static bool OnShownCanvas(GameObject go)
    {
        Canvas canvas = go.GetComponentInParent<Canvas>();
        return canvas == null || canvas.enabled;
    }

    // A control the mouse could use: active, enabled, interactable, on a shown canvas, no CanvasGroup off.
    static bool Usable(Selectable s)
    {
        if (!s.isActiveAndEnabled || !s.interactable || !OnShownCanvas(s.gameObject)) { return false; }
        for (Transform t = s.transform; t != null; t = t.parent)
        {
            CanvasGroup group = t.GetComponent<CanvasGroup>();
            if (group != null && !group.interactable) { return false; }
        }
        return true;
    }

    static GameObject Active(string name)
    {
        return EngineHost.Objects.FirstOrDefault(g => g.name == name && g.activeInHierarchy && g.GetComponent<Selectable>() != null)
            ?? GameObject.Find(name);
    }

    // Words split on spaces; double quotes keep spaces inside one word.
    static List<string> Split(string line)
    {
        List<string> words = new List<string>();
        StringBuilder word = new StringBuilder();
        bool quoted = false;
        foreach (char ch in line.Trim())
        {
            if (ch == '"') { quoted = !quoted; continue; }
            if (char.IsWhiteSpace(ch) && !quoted)
            {
                if (word.Length > 0) { words.Add(word.ToString()); word.Clear(); }
                continue;
            }
            word.Append(ch);
        }
        if (word.Length > 0) { words.Add(word.ToString()); }
        return words;
    }
}
