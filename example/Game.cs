/*
 * Drives the engine from one-line text commands. Boot resets the engine, clears held touches and
 * loads the boot scene; Run then turns each command into simulated frames, touches, key presses,
 * messages, clicks or a text readout of the scene. Held touches are the state shared between
 * commands: each Frame copies them into Input.touches, steps the engine by FrameTime, then drops
 * ended ones and marks the rest stationary, so a new touch reads Began for one frame and a lifted
 * one Ended for one frame. The contact, enter, exit and event commands send messages directly and
 * run no frame themselves.
 */
using System.Globalization;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

// The engine's part: loads the first scene, runs frames and takes the commands that the player,
// the touch screen, the animations and the physics would send.
public static class Game
{
    public const float FrameTime = 0.02f;
    static readonly List<Touch> fingers = new List<Touch>();

    public static void Boot()
    {
        Engine.Reset();
        fingers.Clear();
        Scenes.Register();
        Engine.Load("_Boot");
    }

    public static void Wait(float seconds)
    {
        // Seconds become whole frames by rounding, with at least one: 0.3 s gives 15 frames, 3.2 s
        // gives 160, and 0.005 s rounds to 0 but still runs 1.
        for (int i = Math.Max(1, (int)Math.Round(seconds / FrameTime)); i > 0; i--)
            Frame();
    }

    static void Frame()
    {
        Input.touches = fingers.ToArray();
        Engine.Step(FrameTime);
        // Ended fingers are removed only after scripts have seen them for one frame; the rest turn
        // Stationary so Began is reported once.
        fingers.RemoveAll(f => f.phase == TouchPhase.Ended);
        for (int i = 0; i < fingers.Count; i++)
            fingers[i] = new Touch { position = fingers[i].position, phase = TouchPhase.Stationary };
    }

    // by name, an optional "(Clone)" left off, or by tag, or as a path of names
    public static GameObject Find(string path)
    {
        // The first segment is tried as a name, then as that name plus "(Clone)", then as a tag;
        // each later segment is a direct child. For "Frank/GroundTrigger", Frank is found first,
        // then his child. A miss throws ArgumentException, which Program prints.
        string[] names = path.Split('/');
        GameObject g = GameObject.Find(names[0]) ?? GameObject.Find(names[0] + "(Clone)") ?? GameObject.FindGameObjectWithTag(names[0])
            ?? throw new ArgumentException("No object named or tagged " + names[0]);
        foreach (string n in names.Skip(1))
            g = (g.transform.Find(n) ?? g.transform.Find(n + "(Clone)"))?.gameObject ?? throw new ArgumentException("No child named " + n);
        return g;
    }

    public static string Run(string line)
    {
        // Words are split on spaces, so a name containing a space cannot be given in a command; a
        // blank line or one starting with # returns "" without running a frame.
        string[] w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (w.Length == 0 || w[0].StartsWith("#"))
            return "";
        // Numbers parse with the invariant culture, so 0.3 reads the same under any locale; a
        // missing word throws IndexOutOfRangeException and a bad number FormatException, both
        // printed by Program.
        float F(int i) => float.Parse(w[i], CultureInfo.InvariantCulture);
        switch (w[0])
        {
            case "wait":
            case "hold":
                Wait(F(1));
                break;
            case "touch":
                fingers.Add(new Touch { position = new Vector2(F(1), F(2)), phase = TouchPhase.Began });
                Frame();
                break;
            case "lift":
                // Only the newest finger is lifted; with none down the command still runs a frame.
                if (fingers.Count > 0)
                    fingers[^1] = new Touch { position = fingers[^1].position, phase = TouchPhase.Ended };
                Frame();
                break;
            case "key":
                Input.PressKey(Enum.Parse<KeyCode>(w[1]));
                Frame();
                break;
            case "click":
                return Click(Find(w[1]), w[2], w.Length > 3 ? w[3] : null);
            case "event":
                Find(w[1]).SendMessage(w[2]);
                break;
            case "contact":
                GameObject a = Find(w[1]), b = Find(w[2]);
                Vector2 v = new Vector2(F(3), F(4));
                // The velocity is as a sees it and b gets its negation; the point is b's position
                // unless both point coordinates are given. For "contact Frank/Head Bob 0 -10", the
                // Head gets (0, -10) and Bob (0, 10).
                Vector2 point = w.Length > 6 ? new Vector2(F(5), F(6)) : (Vector2)b.transform.position;
                a.SendMessage("OnCollisionEnter2D", new Collision2D(b, v, point));
                b.SendMessage("OnCollisionEnter2D", new Collision2D(a, -v, point));
                break;
            case "enter":
            case "exit":
                Trigger(Find(w[1]), Find(w[2]), w[0] == "enter" ? "OnTriggerEnter2D" : "OnTriggerExit2D");
                break;
            case "stay":
                GameObject x = Find(w[1]), y = Find(w[2]);
                // The optional fourth word is a duration, 0 by default, giving one frame; each
                // frame both sides get OnTriggerStay2D before the step, and the loop ends early
                // once either object is destroyed.
                for (int i = Math.Max(1, (int)Math.Round((w.Length > 3 ? F(3) : 0) / FrameTime)); i > 0 && x && y; i--)
                {
                    Trigger(x, y, "OnTriggerStay2D");
                    Frame();
                }
                break;
            case "move":
                GameObject moved = Find(w[1]);
                // The position is set in world space with z 0, and every active body in the object
                // or its children is stopped so it does not drift on from its old motion.
                moved.transform.position = new Vector3(F(2), F(3), 0);
                foreach (Rigidbody2D body in moved.GetComponentsInChildren<Rigidbody2D>())
                    body.velocity = Vector2.zero;
                break;
            case "seed":
                UnityEngine.Random.InitState(int.Parse(w[1]));
                break;
            case "show":
                return Show();
            case "quit":
                Application.Quit();
                break;
            default:
                return "Unknown command: " + w[0] + " (the README lists the commands)";
        }
        return "";
    }

    static void Trigger(GameObject a, GameObject b, string message)
    {
        a.SendMessage(message, b.GetComponent<Collider2D>());
        b.SendMessage(message, a.GetComponent<Collider2D>());
    }

    // A control's click: a disabled control does nothing; a toggle or slider takes the value first; then METHOD
    // of a script on the control or above it is called, or of the script in the scene that the control is wired to.
    static string Click(GameObject control, string method, string arg)
    {
        // A disabled control reports itself instead of throwing, and no method is called.
        if (control.GetComponent<Selectable>() is Selectable selectable && !selectable.interactable)
            return control.name + " is disabled";
        // The control and its parents are searched first, nearest first, for a script whose type
        // has a public method of that name; only then all scripts on active objects. "click
        // _MPCamRig PauseGame 1" thus finds PauseGame on _MPCamRig or above it.
        MonoBehaviour script = control.GetComponentsInParent<MonoBehaviour>().FirstOrDefault(b => b.GetType().GetMethod(method) != null)
            ?? Object.FindObjectsOfType<MonoBehaviour>().FirstOrDefault(b => b.GetType().GetMethod(method) != null)
            ?? throw new ArgumentException("No script has a method " + method);
        MethodInfo m = script.GetType().GetMethod(method);
        ParameterInfo[] ps = m.GetParameters();
        // Only the first parameter is filled, from the optional argument word converted to its
        // type; a method without parameters gets null.
        object[] args = ps.Length == 0 ? null : new[] { Convert.ChangeType(arg, ps[0].ParameterType, CultureInfo.InvariantCulture) };
        // The control takes the new value before the method runs, so a handler reading the toggle
        // or slider sees it.
        if (control.GetComponent<Toggle>() is Toggle toggle && args?[0] is bool on)
            toggle.isOn = on;
        if (control.GetComponent<Slider>() is Slider slider && args?[0] is float value)
            slider.value = value;
        // An exception inside the method is kept in Engine.errors and printed to standard error so
        // the run goes on; exceptions from the lookup or conversion still reach the caller.
        try { m.Invoke(script, args); }
        catch (TargetInvocationException e) { Engine.errors.Add(e.InnerException); Console.Error.WriteLine(e.InnerException); }
        return "";
    }

    public static string Show()
    {
        StringBuilder s = new StringBuilder("Scene: " + SceneManager.GetActiveScene().name + "\n");
        // The music source is kept apart so it is reported once as Music and left out of Sounds.
        AudioSource music = MusicManager.instance ? MusicManager.instance.GetComponent<AudioSource>() : null;
        if (music && music.isPlaying)
            s.Append("Music: " + music.clip.name + "\n");
        List<string> sounds = Object.FindObjectsOfType<AudioSource>().Where(a => a.isPlaying && a != music).Select(a => a.clip.name).ToList();
        if (sounds.Count > 0)
            s.Append("Sounds: " + string.Join(", ", sounds) + "\n");
        // Time scale is shown only when it differs from 1, such as 0 while paused.
        if (Time.timeScale != 1)
            s.Append("Time scale: " + Time.timeScale.ToString("0.##", CultureInfo.InvariantCulture) + "\n");
        if (Cursor.current)
            s.Append("Cursor: " + Cursor.current.name + "\n");
        foreach (Text t in Object.FindObjectsOfType<Text>())
            if (t.enabled && t.text != "")
                s.Append(t.name + ": " + t.text + "\n");
        foreach (Animator a in Object.FindObjectsOfType<Animator>())
            if (!a.GetComponentInParent<Player>() && !a.GetComponentInParent<Enemy>() && a.Flags().Any())
                s.Append(a.name + ": " + string.Join(", ", a.Flags()) + "\n");
        // An Image is listed by sprite name, or as "filled 0.5" when it has no sprite and is part
        // filled.
        foreach (Image i in Object.FindObjectsOfType<Image>())
            if (i.enabled && (i.sprite || i.fillAmount < 1))
                s.Append(i.name + ": " + (i.sprite ? i.sprite.name : "filled " + i.fillAmount.ToString("0.##", CultureInfo.InvariantCulture)) + "\n");
        List<string> things = Object.FindObjectsOfType<MonoBehaviour>().Where(b => b is Player || b is Enemy || b is Bat || b is Pickup)
            .Select(b => b.name + " at " + (Vector2)b.transform.position).ToList();
        if (things.Count > 0)
            s.Append("In play: " + string.Join(", ", things) + "\n");
        foreach (Toggle t in Object.FindObjectsOfType<Toggle>())
            s.Append(t.name + ": " + (t.isOn ? "on" : "off") + (t.interactable ? "" : " (locked)") + "\n");
        foreach (Slider t in Object.FindObjectsOfType<Slider>())
            s.Append(t.name + ": " + t.value.ToString("0.##", CultureInfo.InvariantCulture) + "\n");
        foreach (Button b in Object.FindObjectsOfType<Button>())
            if (!b.interactable)
                s.Append(b.name + ": disabled\n");
        // "(Clone)" is removed from the whole text, so spawned objects read like their prefabs,
        // and the final newline is trimmed.
        return s.ToString().Replace("(Clone)", "").TrimEnd();
    }
}
