// Stand-in for Unity's input and UI rendering: the player's commands and the UI as text (written for this project).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using TMPro;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine
{
    /// <summary>What the player does instead of a screen, mouse and keyboard; used by the player's command loop
    /// and by tests. The active windows are the active children of the layers Normal, Fixed and PopUp (or, with
    /// none of them, every active root object). A path is a name found depth-first, optionally Window/Name/...; a part
    /// Name#n takes the n-th match.</summary>
    public static class PlayerInput
    {
        static readonly CultureInfo Inv = CultureInfo.InvariantCulture;

        static List<GameObject> Roots()
        {
            return PlayerLoop.s_objects.Where(g => g.transform.parent == null && g.activeSelf && !UiDriver.hidden.Contains(g)).ToList();
        }

        /// <summary>The active windows, bottom first.</summary>
        public static List<GameObject> Windows()
        {
            var l = new List<GameObject>();
            bool any = false;
            foreach (var n in new[] { "Normal", "Fixed", "PopUp" })
            {
                var layer = GameObject.Find(n);
                if (layer == null) continue;
                any = true;
                foreach (Transform c in layer.transform) if (c.gameObject.activeSelf) l.Add(c.gameObject);
            }
            return any ? l : Roots();
        }

        /// <summary>The active windows as an indented tree with the values of the UI components.</summary>
        public static string Ui()
        {
            var sb = new StringBuilder();
            foreach (var w in Windows()) Print(sb, w, 0);
            return sb.ToString().TrimEnd('\n');
        }

        static string Q(string s) { return "\"" + (s ?? "").Replace("\r", "").Replace("\n", "\\n") + "\""; }

        static void Print(StringBuilder sb, GameObject g, int depth)
        {
            sb.Append(' ', depth * 2).Append(g.name);
            foreach (var c in g.GetComponents<Component>())
            {
                if (c is Text t) sb.Append(' ').Append(Q(t.text));
                else if (c is TMP_Text tm) sb.Append(' ').Append(Q(tm.text));
                else if (c is InputField f) sb.Append(" [InputField ").Append(Q(f.text)).Append(']');
                else if (c is Toggle to) sb.Append(" [Toggle ").Append(to.isOn ? "on" : "off").Append(']');
                else if (c is Dropdown d) sb.Append(" [Dropdown ").Append(Q(d.value < d.options.Count ? d.options[d.value].text : "")).Append(']');
                else if (c is Slider s) sb.Append(" [Slider ").Append(s.value.ToString(Inv)).Append(']');
                else if (c is Scrollbar sc) sb.Append(" [Scrollbar value ").Append(sc.value.ToString(Inv)).Append(" size ").Append(sc.size.ToString(Inv)).Append(']');
                else if (c is Button b) sb.Append(b.interactable ? " [Button]" : " [Button disabled]");
            }
            sb.Append('\n');
            foreach (Transform ch in g.transform) if (ch.gameObject.activeSelf) Print(sb, ch.gameObject, depth + 1);
        }

        /// <summary>The first active match of a path part, or with "Name#n" the n-th one.</summary>
        static GameObject Dfs(GameObject g, string part, bool self)
        {
            int k = part.LastIndexOf('#'), skip;
            if (k > 0 && int.TryParse(part.Substring(k + 1), out skip)) { part = part.Substring(0, k); skip--; } else skip = 0;
            return Dfs(g, part, self, ref skip);
        }

        static GameObject Dfs(GameObject g, string name, bool self, ref int skip)
        {
            if (!g.activeSelf) return null;
            if (self && (g.name == name || g.name == name + "(Clone)") && skip-- == 0) return g;
            foreach (Transform ch in g.transform) { var r = Dfs(ch.gameObject, name, true, ref skip); if (r != null) return r; }
            return null;
        }

        static GameObject Resolve(IEnumerable<GameObject> roots, string path)
        {
            var parts = path.Trim().Split('/');
            foreach (var r in roots)
            {
                var g = Dfs(r, parts[0], true);
                for (int i = 1; g != null && i < parts.Length; i++) g = Dfs(g, parts[i], false);
                if (g != null) return g;
            }
            return null;
        }

        /// <summary>The active object at path in the active windows, topmost window first; null if none.</summary>
        public static GameObject Find(string path)
        {
            var w = Windows();
            w.Reverse();
            return Resolve(w, path);
        }

        static GameObject Need(string path, bool world = false)
        {
            var g = world ? Resolve(Roots(), path) : Find(path);
            if (g == null) throw new ArgumentException("'" + path + "' not found" + (world ? " among the active objects" : " in the active windows (" + string.Join(", ", Windows().Select(x => x.name)) + ")"));
            return g;
        }

        /// <summary>Sets the InputField text, Toggle isOn (true/false/1/0/on/off), Dropdown value (index or option
        /// text), Slider value or Text text of the object at path, firing the change events.</summary>
        public static void Set(string path, string value)
        {
            var g = Need(path);
            value = value ?? "";
            var f = g.GetComponent<InputField>();
            var to = g.GetComponent<Toggle>();
            var d = g.GetComponent<Dropdown>();
            var s = g.GetComponent<Slider>();
            if (f != null) f.text = value;
            else if (to != null)
            {
                var v = value.Trim().ToLowerInvariant();
                if (v == "true" || v == "1" || v == "on") to.isOn = true;
                else if (v == "false" || v == "0" || v == "off") to.isOn = false;
                else throw new ArgumentException("a toggle takes true/false/1/0, not '" + value + "'");
            }
            else if (d != null)
            {
                int i = d.options.FindIndex(o => o.text == value);
                if (i < 0 && !(int.TryParse(value, out i) && i >= 0 && i < d.options.Count))
                    throw new ArgumentException("'" + value + "' is no option of " + path + " (" + string.Join(", ", d.options.Select(o => o.text)) + ")");
                d.value = i;
            }
            else if (s != null) s.value = float.Parse(value, Inv);
            else if (g.GetComponent<Text>() != null) g.GetComponent<Text>().text = value;
            else if (g.GetComponent<TMP_Text>() != null) g.GetComponent<TMP_Text>().text = value;
            else throw new ArgumentException(path + " has no InputField, Toggle, Dropdown, Slider or Text");
        }

        static void Send<T>(GameObject g, Action<T, PointerEventData> f) where T : class
        {
            var e = new PointerEventData(EventSystem.current);
            for (var t = g.transform; t != null; t = t.parent)
            {
                var hs = t.gameObject.GetComponents<T>().Where(h => !(h is Behaviour b) || b.isActiveAndEnabled).ToArray();
                if (hs.Length == 0) continue;
                foreach (var h in hs) f(h, e);
                return;
            }
        }

        static void Down(GameObject g) { Send<IPointerDownHandler>(g, (h, e) => h.OnPointerDown(e)); }
        static void UpAndClick(GameObject g)
        {
            Send<IPointerUpHandler>(g, (h, e) => h.OnPointerUp(e));
            Send<IPointerClickHandler>(g, (h, e) => h.OnPointerClick(e));
        }

        /// <summary>Pointer down, up and click on the object at path (bubbling up to the nearest handler, as in
        /// Unity): a Button invokes onClick if interactable, a Toggle toggles, EventTriggers get the events.</summary>
        public static void Click(string path)
        {
            var g = Need(path);
            Down(g);
            UpAndClick(g);
        }

        /// <summary>Pointer down, the frame loop for that many seconds, then pointer up and click; returns the
        /// screen (Ui) as it was just before the release, showing what the held press opened.</summary>
        public static string Hold(string path, float seconds)
        {
            var g = Need(path);
            Down(g);
            Wait(seconds);
            var screen = Ui();
            UpAndClick(g);
            return screen;
        }

        /// <summary>Clicks a world object (e.g. a map block) at its position.</summary>
        public static void Tap(string path) => Tap(Need(path, true).transform.position);

        /// <summary>Clicks the world point: the mouse goes to the camera's screen point of it for one frame, the
        /// left button is down for one frame, then up for one frame.</summary>
        public static void Tap(Vector3 p)
        {
            var cam = Camera.main;
            Input.simulatedMousePosition = cam != null ? cam.WorldToScreenPoint(p) : p;
            PlayerLoop.Step(1f / 60f);
            Input.SimulateMouseButton(0, true);
            PlayerLoop.Step(1f / 60f);
            Input.SimulateMouseButton(0, false);
            PlayerLoop.Step(1f / 60f);
        }

        /// <summary>Presses the key (a KeyCode name) for one frame, then releases it.</summary>
        public static void Key(string name)
        {
            if (!Enum.TryParse(name, out KeyCode key) || !Enum.IsDefined(typeof(KeyCode), key))
                throw new ArgumentException("'" + name + "' is no key (" + string.Join(", ", Enum.GetNames(typeof(KeyCode))) + ")");
            Input.SimulateKey(key, true);
            PlayerLoop.Step(1f / 60f);
            Input.SimulateKey(key, false);
        }

        /// <summary>Holds the input axis (Horizontal, Vertical) at value for that many seconds, then back at 0.</summary>
        public static void Axis(string name, float value, float seconds)
        {
            Input.SimulateAxis(name, value);
            Wait(seconds);
            Input.SimulateAxis(name, 0f);
        }

        /// <summary>Runs the frame loop for that many seconds (PlayerLoop.Run: frames of 1/60 s, at least one).</summary>
        public static void Wait(float seconds) { PlayerLoop.Run(seconds); }

        /// <summary>Runs one command line (ui | set PATH VALUE | click PATH | hold PATH SECONDS | tap PATH | tap X Y |
        /// key NAME | axis NAME VALUE SECONDS | wait SECONDS | quit) and returns what to print: "" when there is nothing, an "error: ..." line when it
        /// fails, null for quit. A PATH holding spaces is written in double quotes.</summary>
        public static string Run(string commandLine)
        {
            var line = (commandLine ?? "").Trim();
            if (line.Length == 0) return "";
            int sp = line.IndexOf(' ');
            string cmd = sp < 0 ? line : line.Substring(0, sp), rest = sp < 0 ? "" : line.Substring(sp + 1).Trim();
            try
            {
                switch (cmd)
                {
                    case "ui": return Ui();
                    case "quit": return null;
                    case "wait": Wait(Num(rest)); return "";
                    case "click": Click(Unq(rest)); return "";
                    case "tap":
                        {
                            var xy = rest.Split(' ');
                            if (xy.Length == 2 && float.TryParse(xy[0], NumberStyles.Float, Inv, out var x) && float.TryParse(xy[1], NumberStyles.Float, Inv, out var y)) Tap(new Vector3(x, y, 0));
                            else Tap(Unq(rest));
                            return "";
                        }
                    case "set": { var p = First(rest, out var value); Set(p, value); return ""; }
                    case "key": Key(rest); return "";
                    case "axis":
                        {
                            var a = rest.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                            if (a.Length != 3) throw new ArgumentException("usage: axis NAME VALUE SECONDS");
                            Axis(a[0], Num(a[1]), Num(a[2]));
                            return "";
                        }
                    case "hold": { int k = rest.LastIndexOf(' '); if (k < 0) throw new ArgumentException("usage: hold PATH SECONDS"); return Hold(Unq(rest.Substring(0, k)), Num(rest.Substring(k + 1))); }
                }
                return "error: unknown command '" + cmd + "' (ui, set, click, hold, tap, key, axis, wait, quit)";
            }
            catch (Exception e) { return "error: " + (e is ArgumentException || e is FormatException ? e.Message : e.ToString()); }
        }

        static float Num(string s)
        {
            if (!float.TryParse(s, NumberStyles.Float, Inv, out var f)) throw new ArgumentException("'" + s + "' is not a number");
            return f;
        }

        static string Unq(string p)
        {
            p = p.Trim().Trim('"');
            if (p.Length == 0) throw new ArgumentException("a path is needed");
            return p;
        }

        static string First(string rest, out string after)
        {
            int end = rest.StartsWith("\"") ? rest.IndexOf('"', 1) + 1 : rest.IndexOf(' ');
            if (end <= 0) end = rest.Length;
            after = end < rest.Length ? rest.Substring(end + 1) : "";
            return Unq(rest.Substring(0, end));
        }
    }
}
