// The host's commands (key, swipe, click, touch, wait, show) and its text screen.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

/// <summary>
/// Runs one text command from the host as a simulated input, a wait, or a dump of the screen as
/// text. Execute points Console.Out at a Tee for the length of one command, so whatever the command
/// prints is both shown and returned. Run dispatches on the first word, and key, swipe, click and
/// touch then advance simulated time by Settle. Click and touch are built first and then handed to
/// During, which queues them on the scene's Commands.EventSystem so that they run inside its
/// Update. Show reads UIManager's panel stack, the weather and every MapManager's grid, using Glyph
/// and Rank to draw one character per map cell.
/// </summary>
public static class Commands
{
    /// <summary>
    /// Only key, swipe, click and touch run this amount after their input; wait runs the time given
    /// on its own line instead.
    /// </summary>
    const float Settle = 0.5f;   // simulated time run after an input, so that a move completes

    // Runs one command line; returns what it printed (Debug.Log lines included), also written to Console.Out.
    public static string Execute(string line)
    {
        // The previous writer is kept so that the finally block can restore it even when Run
        // throws; without that, later output would keep filling this call's buffer.
        var console = System.Console.Out;
        var printed = new StringWriter();
        System.Console.SetOut(new Tee(console, printed));
        try
        {
            // Trim and RemoveEmptyEntries make extra spaces harmless: "  key   up " splits to
            // ["key", "up"]. A missing argument, as in a bare "key", throws
            // IndexOutOfRangeException, which the catch turns into an error line.
            Run(line.Trim().Split(' ', System.StringSplitOptions.RemoveEmptyEntries));
        }
        catch (System.Exception e)
        {
            // A failing command never throws to the caller; the caller gets the "error:" line in
            // the returned text instead.
            Error(e);
        }
        finally
        {
            System.Console.SetOut(console);
        }
        return printed.ToString();
    }

    /// <summary>
    /// Reflection's Invoke, used by Click, wraps the called method's exception in
    /// TargetInvocationException, so every such layer is peeled off to report the real type. Only
    /// the first line of the message is printed, keeping each error to one line.
    /// </summary>
    internal static void Error(System.Exception e)
    {
        while (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
        System.Console.WriteLine("error: " + e.GetType().Name + ": " + e.Message.Split('\n')[0]);
    }

    static void Run(string[] a)
    {
        // A blank line does nothing, and Execute returns an empty string for it.
        if (a.Length == 0) return;
        switch (a[0])
        {
            case "key":
                // The parse ignores case, so "key space" and "key Space" both give KeyCode.Space;
                // an unknown name throws ArgumentException.
                Engine.PressKey((KeyCode)System.Enum.Parse(typeof(KeyCode), a[1], true));
                Engine.Run(Settle);
                break;
            case "swipe":
                var d = a[1] switch { "up" => Vector2.up, "down" => Vector2.down, "left" => Vector2.left, "right" => Vector2.right, _ => throw new System.ArgumentException("swipe up|down|left|right") };
                // Every swipe starts at the screen centre and runs 300 pixels along the unit
                // direction: on a 1080x1920 screen, "swipe right" goes from (540, 960) to (840,
                // 960).
                var centre = new Vector2(Screen.width / 2f, Screen.height / 2f);
                Engine.Swipe(centre, centre + d * 300f);
                Engine.Run(Settle);
                break;
            case "click":
                // The optional third word is parsed as an int and passed as the method's only
                // argument. Click finds its target now, so a bad spec fails before any frame runs.
                During(Click(a[1], a.Length > 2 ? new object[] { int.Parse(a[2]) } : new object[0]));
                Engine.Run(Settle);
                break;
            case "touch":
                // GameObject.Find only returns active objects, so a hidden object counts as
                // missing.
                var go = GameObject.Find(a[1]);
                if (go == null) throw new System.ArgumentException("no active object named " + a[1]);
                // SendMessage calls OnMouseDown on the components of that object that define it.
                During(() => go.SendMessage("OnMouseDown"));
                Engine.Run(Settle);
                break;
            case "wait":
                // InvariantCulture makes "0.5" parse the same under any system locale.
                Engine.Run(float.Parse(a[1], CultureInfo.InvariantCulture));
                break;
            case "show":
                System.Console.Write(Show());
                break;
            default:
                throw new System.ArgumentException("unknown command '" + a[0] + "' (key, swipe, click, touch, wait, show)");
        }
    }

    // As Unity's input events come: inside a frame, from the scene's event system (else at once).
    static void During(System.Action act)
    {
        // EventSystem here resolves to the nested Commands.EventSystem below, not to Unity's own
        // class.
        var es = Object.FindObjectOfType(typeof(EventSystem)) as EventSystem;
        if (es == null || !es.isActiveAndEnabled)
        {
            // Without an active event system, as in a scene that lacks one, the action runs at
            // once, outside any frame.
            act();
            return;
        }
        // The action waits in the queue until the component's Update drains it; Engine.Frame is
        // called right away to give it that frame.
        es.pending.Enqueue(act);
        Engine.Frame();
    }

    /// <summary>
    /// The manager is looked up again on each use, and the result is null in a scene without a
    /// UIManager, such as the loading scene.
    /// </summary>
    static UIManager UI => Object.FindObjectOfType(typeof(UIManager)) as UIManager;

    /// <summary>
    /// The top panel is the last name on panelNamesStack, looked up by that name as a child of
    /// uiCanvas. The method returns null when there is no UI, the stack is empty, there is no
    /// canvas, or no such child exists.
    /// </summary>
    static GameObject TopPanel()
    {
        var ui = UI;
        if (ui == null || ui.panelNamesStack.Count == 0 || ui.uiCanvas == null) return null;
        var t = ui.uiCanvas.transform.Find(ui.panelNamesStack[ui.panelNamesStack.Count - 1]);
        return t == null ? null : t.gameObject;
    }

    // click [Type[#n].]Method [int]: the n-th (from 1) active component with that public method, in the top panel, else in the scene.
    // With no such method, a Toggle named Method in the top panel is flipped, as a tap on it would.
    static System.Action Click(string spec, object[] args)
    {
        // Spec examples: "Bar" gives any type, n 1 and method "Bar"; "Foo#2.Bar" gives type "Foo",
        // n 2 and method "Bar". The type is compared with GetType().Name, which carries no
        // namespace.
        string type = null, method = spec;
        int n = 1, dot = spec.LastIndexOf('.');
        if (dot >= 0)
        {
            type = spec.Substring(0, dot);
            method = spec.Substring(dot + 1);
            int hash = type.IndexOf('#');
            if (hash >= 0)
            {
                n = int.Parse(type.Substring(hash + 1));
                type = type.Substring(0, hash);
            }
        }
        // A candidate must be active and enabled, match the type name when one is given, and have
        // a public instance method that fits the arguments.
        bool Fits(MonoBehaviour c) => c != null && c.isActiveAndEnabled && (type == null || c.GetType().Name == type) && Method(c, method, args) != null;
        var top = TopPanel();
        var found = top == null ? new List<MonoBehaviour>() : top.GetComponentsInChildren<MonoBehaviour>().Where(Fits).ToList();
        // The whole scene is searched only when the top panel has no match at all. With one match
        // in the top panel and n = 2, the count of 1 is below 2, so the code goes straight to the
        // toggle fallback.
        if (found.Count == 0)
        {
            found = Engine.SceneObjects.Where(o => o.activeInHierarchy).SelectMany(o => o.GetComponents<MonoBehaviour>()).Where(Fits).ToList();
        }
        if (found.Count >= n)
        {
            var target = found[n - 1];
            // The MethodInfo is resolved again when the action runs, against the same target and
            // arguments.
            return () => Method(target, method, args).Invoke(target, args);
        }
        // The toggle fallback looks only in the top panel and matches the GameObject's name
        // against the method part of the spec.
        var toggle = top == null ? null : top.GetComponentsInChildren<Toggle>().FirstOrDefault(t => t.gameObject.name == method);
        if (toggle == null) throw new System.ArgumentException("nothing active to click for " + spec);
        // Unity's Toggle raises onValueChanged when isOn changes, so flipping it this way reaches
        // the panel's handler as a tap would.
        return () => toggle.isOn = !toggle.isOn;
    }

    /// <summary>
    /// Method returns the first public instance method with that name and argument count. With one
    /// argument, that method's first parameter must be int; with no arguments, any parameterless
    /// overload fits.
    /// </summary>
    static MethodInfo Method(MonoBehaviour c, string name, object[] args) =>
        c.GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance)
            .FirstOrDefault(m => m.Name == name && m.GetParameters().Length == args.Length && (args.Length == 0 || m.GetParameters()[0].ParameterType == typeof(int)));

    // The screen: open panels, the top panel's active texts and toggles, the coins and score while shown, the falling
    // weather, and each map as the game camera sees it.
    static string Show()
    {
        var o = new StringBuilder();
        var ui = UI;
        // Names are joined from the bottom of the stack to the top, so the last name is the panel
        // that TopPanel uses.
        o.AppendLine("panels: " + (ui != null && ui.panelNamesStack.Count > 0 ? string.Join(" > ", ui.panelNamesStack) : "none"));
        var top = TopPanel();
        if (top != null)
        {
            // Newlines are escaped so that each text stays on one output line.
            foreach (var t in top.GetComponentsInChildren<Text>().Where(t => t.gameObject.activeInHierarchy))
                o.AppendLine("  " + t.gameObject.name + ": " + (t.text ?? "").Replace("\n", "\\n"));
            foreach (var t in top.GetComponentsInChildren<Toggle>().Where(t => t.gameObject.activeInHierarchy))
                o.AppendLine("  " + t.gameObject.name + ": " + (t.isOn ? "on" : "off"));
            var buttons = top.GetComponentsInChildren<Button>().Where(b => b.gameObject.activeInHierarchy);
            // A button that is not interactable is still listed, marked "(disabled)".
            o.AppendLine("  buttons: " + string.Join(", ", buttons.Select(b => b.gameObject.name + (b.interactable ? "" : " (disabled)"))));
            // A RawImage with a texture is only reported as present; its contents are not
            // described.
            foreach (var r in top.GetComponentsInChildren<RawImage>().Where(r => r.texture != null && r.gameObject.activeInHierarchy))
                o.AppendLine("  " + r.gameObject.name + ": picture");
        }
        if (ui != null && ui.coinStat.activeInHierarchy) o.AppendLine("coins: " + ui.numCoinsText.text);
        if (ui != null && ui.scoreStat.activeInHierarchy) o.AppendLine("score: " + ui.scoreText.text);
        var wm = Object.FindObjectOfType(typeof(WeatherManager)) as WeatherManager;
        // Weather shows as present when some active object has the same name as the rain or snow
        // prefab.
        if (wm != null && GameObject.Find(wm.rainParticlePrefab.name) != null) o.AppendLine("weather: rain");
        if (wm != null && GameObject.Find(wm.snowParticlePrefab.name) != null) o.AppendLine("weather: snow");
        var gm = Object.FindObjectOfType(typeof(GameManager)) as GameManager;
        // Without a GameManager, the output ends after the panel and HUD lines.
        if (gm == null) return o.ToString();
        foreach (var m in gm.GetComponents<MapManager>())
        {
            // A map manager without a holder has no map to draw and is skipped.
            if (m.mapHolder != null) Map(m, o);
        }
        return o.ToString();
    }

    /// <summary>
    /// A later character wins a shared cell: '#' is 0, ' ' 1, '.' 2, '$' 3, '*' 4, 'G' 5, 'H' 6 and
    /// '@' 7. The player therefore covers everything, and any road cell covers the wall default.
    /// </summary>
    const string Rank = "# .$*GH@";   // what covers what in one cell

    /// <summary>
    /// The checks run in order, so an object carrying several of these components gets the first
    /// match. '\0' means the object is not drawn; road pieces are matched by any name that starts
    /// with "Road".
    /// </summary>
    static char Glyph(GameObject go)
    {
        if (go.GetComponent<Player>()) return '@';
        if (go.GetComponent<Helicopter>()) return 'H';
        if (go.GetComponent<GiftBox>()) return 'G';
        if (go.GetComponent<WoodBox>()) return '$';
        if (go.GetComponent<Switch>()) return '.';
        return go.name.StartsWith("Road") ? ' ' : '\0';
    }

    // Screen row = world x / cellSize, column = world z / cellSize, relative to the map holder: Up moves the player up.
    static void Map(MapManager m, StringBuilder o)
    {
        // The grid adds a border on each side. With rows = 7 and borderRows = 2, there are 11 grid
        // rows, and r0 = -2 shifts map row 0 to grid row 2.
        int r0 = -m.borderRows, c0 = -m.borderCols, rows = m.rows + 2 * m.borderRows, cols = m.cols + 2 * m.borderCols;
        var grid = new char[rows, cols];
        // Every cell starts as wall, so any cell that no road piece reaches prints as '#'.
        for (int r = 0; r < rows; r++)
            for (int c = 0; c < cols; c++) grid[r, c] = '#';
        var origin = m.mapHolder.position;
        foreach (var t in m.mapHolder.GetComponentsInChildren<Transform>())
        {
            char g = Glyph(t.gameObject);
            if (g == '\0' || !t.gameObject.activeInHierarchy) continue;
            var d = t.position - origin;
            // Positions round to the nearest cell. With cellSize 1 and d.x = 2.6, the map row is
            // 3, and subtracting r0 = -2 gives grid row 5.
            int r = Mathf.RoundToInt(d.x / m.cellSize) - r0, c = Mathf.RoundToInt(d.z / m.cellSize) - c0;
            // Objects that fall outside the bordered grid are dropped.
            if (r < 0 || r >= rows || c < 0 || c >= cols) continue;
            char was = grid[r, c];
            // A box and a switch in one cell always combine to '*', whichever is visited first,
            // and '*' then outranks both.
            if ((g == '$' && was == '.') || (g == '.' && was == '$')) g = '*';
            // The comparison is strict, so an equal or lower rank never replaces what a cell
            // already shows.
            if (Rank.IndexOf(g) > Rank.IndexOf(was)) grid[r, c] = g;
        }
        o.AppendLine("map " + m.mapHolder.name + ":");
        for (int r = 0; r < rows; r++)
        {
            var line = new StringBuilder();
            for (int c = 0; c < cols; c++) line.Append(grid[r, c]);
            o.AppendLine(line.ToString());
        }
        if (m.player) o.AppendLine("player: " + m.player.playerName);
        var arrow = m.mapHolder.GetComponentInChildren<Follow>();   // the hint arrow: its model points along its -z
        if (arrow == null) return;
        // Rotating Vector3.back gives the world direction of the model's -z. The camera shows -x
        // as screen up and +z as screen right, so the larger of |x| and |z| picks the word, and a
        // tie goes to the z axis.
        var f = arrow.transform.rotation * Vector3.back;
        o.AppendLine("hint arrow: " + (Mathf.Abs(f.x) > Mathf.Abs(f.z) ? (f.x > 0 ? "down" : "up") : (f.z > 0 ? "right" : "left")));
    }

    // Unity's event system: runs the host's clicks and touches in its Update.
    public class EventSystem : MonoBehaviour
    {
        /// <summary>
        /// During fills this queue from the host, and Update empties it.
        /// </summary>
        internal readonly Queue<System.Action> pending = new Queue<System.Action>();

        void Update()
        {
            // The loop runs until the queue is empty, so an action queued by an earlier action
            // also runs in this same Update.
            while (pending.Count > 0)
            {
                // Each action's exception is reported on its own line, and the remaining actions
                // still run.
                try { pending.Dequeue()(); }
                catch (System.Exception e) { Error(e); }
            }
        }
    }

    // Writes to the console and to a buffer at once.
    class Tee : TextWriter
    {
        /// <summary>
        /// The first writer is the real console and the second is Execute's StringWriter.
        /// </summary>
        readonly TextWriter a, b;
        public Tee(TextWriter a, TextWriter b) { this.a = a; this.b = b; }
        public override Encoding Encoding => a.Encoding;
        /// <summary>
        /// TextWriter's other write methods, WriteLine included, reach the base class's routines
        /// through these two overrides, so both writers receive every character.
        /// </summary>
        public override void Write(char value) { a.Write(value); b.Write(value); }
        public override void Write(string value) { a.Write(value); b.Write(value); }
        /// <summary>
        /// Only the console is flushed; the buffer is a StringWriter that Execute reads with
        /// ToString.
        /// </summary>
        public override void Flush() { a.Flush(); }
    }
}
