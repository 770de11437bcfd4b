/*
 * Shortcuts for the scene builders that create named game objects, UI objects, colliders, blank
 * sprites and silent audio clips. Each returns what it made, so calls can be chained. Set writes
 * non-public fields through reflection, the way the inspector fills serialized fields.
 */
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

// Small helpers for building scene objects in code, as a scene file would hold them.
static class Build
{
    /// <summary>
    /// These are layer numbers; masks elsewhere are built from them as 1 &lt;&lt; layer.
    /// </summary>
    public const int GroundLayer = 8, PlayerLayer = 9, SightLayer = 10, EnemyLayer = 11;

    public static GameObject Obj(string name, Transform parent = null, string tag = null, int layer = 0, float x = 0, float y = 0)
    {
        GameObject g = new GameObject(name);
        // SetParent with false keeps local values, so x and y become local coordinates under
        // parent. z is always 0, and the tag is left unset when it is null.
        g.transform.SetParent(parent, false);
        g.transform.localPosition = new Vector3(x, y, 0);
        if (tag != null)
            g.tag = tag;
        g.layer = layer;
        return g;
    }

    /// <summary>
    /// The object is created with a RectTransform so that UI components added later sit on a rect.
    /// </summary>
    public static GameObject Ui(string name, Transform parent) => Place(new GameObject(name, typeof(RectTransform)), parent);

    static GameObject Place(GameObject g, Transform parent)
    {
        g.transform.SetParent(parent, false);
        return g;
    }

    public static T Add<T>(this GameObject g) where T : Component => g.AddComponent<T>();

    public static Text Text(string name, Transform parent, string text = "")
    {
        Text t = Ui(name, parent).Add<Text>();
        t.text = text;
        return t;
    }

    public static Image Image(string name, Transform parent) => Ui(name, parent).Add<Image>();

    /// <summary>
    /// The circle goes on the component's own object, and the method returns the component, so
    /// Add&lt;T&gt;().Circle(...) keeps type T.
    /// </summary>
    public static T Circle<T>(this T c, float radius, bool trigger = false) where T : Component
    {
        CircleCollider2D col = c.gameObject.Add<CircleCollider2D>();
        col.radius = radius;
        col.isTrigger = trigger;
        return c;
    }

    public static BoxCollider2D Box(GameObject g, float w, float h, bool trigger = false)
    {
        BoxCollider2D col = g.Add<BoxCollider2D>();
        col.size = new Vector2(w, h);
        col.isTrigger = trigger;
        return col;
    }

    // a private [SerializeField] of a script, as the inspector sets it
    public static void Set(object target, string field, object value)
    {
        // If the name is misspelled or absent, GetField returns null and SetValue then throws.
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).SetValue(target, value);
    }

    /// <summary>
    /// The clip is one channel at 1000 samples per second, so seconds * 1000 samples lasts that
    /// many seconds; 0.5 gives 500 samples.
    /// </summary>
    public static AudioClip Clip(string name, float seconds) => AudioClip.Create(name, (int)(seconds * 1000), 1, 1000, false);

    /// <summary>
    /// Clips are numbered from 1 and last 1 + i * 0.5 seconds, so Clips("X", 2) gives "X 1" at 1.5
    /// s and "X 2" at 2 s.
    /// </summary>
    public static AudioClip[] Clips(string name, int count) =>
        Enumerable.Range(1, count).Select(i => Clip(name + " " + i, 1 + i * 0.5f)).ToArray();

    public static Sprite Sprite(string name) => new Sprite { name = name };

    public static Animator Anim(string name, Transform parent) => Obj(name, parent).Add<Animator>();

    public static Color Rgb(float r, float g, float b) => new Color(r, g, b);
}
