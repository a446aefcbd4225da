using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Object = UnityEngine.Object;

/// <summary>
/// What the scene builders share: making objects, setting serialized fields by name, and filling
/// every serialized Object field left empty with a blank placeholder, as a scene file would.
/// </summary>
public static class Kit
{
    /// <summary>
    /// The components of the game and the plugins added in the build running now. Fill wires an
    /// empty field of such a type to the first of them, or leaves it empty when there is none.
    /// </summary>
    static readonly List<Component> scripts = new List<Component>();

    /// <summary>Fields that must stay empty: the code tests them against null.</summary>
    static readonly HashSet<string> keepEmpty = new HashSet<string> { "TournamentController.tournamentSaver", "ButtonScaler.LastSelected" };

    const BindingFlags Any = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

    public static GameObject Go(string name, Transform parent = null, string tag = null, bool active = true)
    {
        var go = new GameObject(name);
        if (parent != null) { go.transform.SetParent(parent); go.transform.localPosition = Vector3.zero; }
        if (tag != null) go.tag = tag;
        if (!active) go.SetActive(false);
        return go;
    }

    public static GameObject Go(string name, Vector3 position, Transform parent = null, string tag = null)
    {
        var go = Go(name, parent, tag);
        go.transform.position = position;
        return go;
    }

    static readonly MethodInfo addComponent = typeof(GameObject).GetMethod("AddComponent", Type.EmptyTypes);

    public static T Add<T>(this GameObject go) where T : Component { return (T)Attach(go, typeof(T)); }

    /// <summary>Adds a component; a UI one gets a RectTransform first, as in a canvas.</summary>
    static Component Attach(GameObject go, Type t)
    {
        if (typeof(UnityEngine.EventSystems.UIBehaviour).IsAssignableFrom(t)) go.AddComponent<RectTransform>();
        var c = (Component)addComponent.MakeGenericMethod(t).Invoke(go, null);
        if (t.Assembly != typeof(Object).Assembly) scripts.Add(c);
        return c;
    }

    /// <summary>A new child of parent carrying a T.</summary>
    public static T Child<T>(this Transform parent, string name, bool active = true) where T : Component
    {
        return Go(name, parent, null, active).Add<T>();
    }

    /// <summary>n children of parent, each carrying a T (a plain child for Transform).</summary>
    public static T[] Children<T>(this Transform parent, int n, string name, bool active = true) where T : Component
    {
        var all = new T[n];
        for (int i = 0; i < n; i++)
        {
            var go = Go(name + i, parent, null, active);
            all[i] = typeof(T) == typeof(Transform) ? (T)(Component)go.transform : go.Add<T>();
        }
        return all;
    }

    /// <summary>Sets a field by name, private ones and those of base classes included.</summary>
    public static T Set<T>(this T target, string field, object value)
    {
        for (var t = target.GetType(); t != null; t = t.BaseType)
        {
            var f = t.GetField(field, Any);
            if (f == null) continue;
            if (value != null && f.FieldType.IsEnum && !(value is Enum)) value = Enum.ToObject(f.FieldType, value);
            f.SetValue(target, value);
            return target;
        }
        throw new MissingFieldException(target.GetType().Name, field);
    }

    public static T[] Blanks<T>(int n) where T : Object
    {
        return Enumerable.Range(0, n).Select(i => (T)Blank(typeof(T), null, typeof(T).Name + i)).ToArray();
    }

    public static Sprite Sprite() { return (Sprite)Blank(typeof(Sprite), null, null); }

    /// <summary>
    /// A blank of an engine type: a child for a GameObject (inactive, as windows start hidden) or
    /// a component, a 1x1 sprite or texture, an empty asset otherwise.
    /// </summary>
    static Object Blank(Type t, Transform parent, string name)
    {
        if (t == typeof(GameObject)) return Go(name, parent, null, false);
        if (t == typeof(Transform)) return Go(name, parent).transform;
        if (typeof(Component).IsAssignableFrom(t)) return Attach(Go(name, parent), t);
        if (t == typeof(Sprite)) return UnityEngine.Sprite.Create(new Texture2D(1, 1), new Rect(0, 0, 1, 1), new Vector2(.5f, .5f));
        if (typeof(Texture).IsAssignableFrom(t)) return new Texture2D(1, 1);
        return (Object)Activator.CreateInstance(t, true);
    }

    /// <summary>
    /// Ends a build: every serialized Object field still empty on the components added gets the
    /// scene's component of that type (game and plugin types) or a blank (engine types), the
    /// fields of serializable structs included.
    /// </summary>
    public static void Fill()
    {
        foreach (var c in scripts.ToArray())
            if (c != null) Fill(c, c.transform);
        scripts.Clear();
    }

    static void Fill(object target, Transform owner)
    {
        for (var t = target.GetType(); t != null && t.Assembly != typeof(Object).Assembly; t = t.BaseType)
            foreach (var f in t.GetFields(Any))
            {
                if (!f.IsPublic && !f.IsDefined(typeof(SerializeField)) || keepEmpty.Contains(t.Name + "." + f.Name)) continue;
                var ft = f.FieldType;
                if (typeof(Object).IsAssignableFrom(ft))
                {
                    if ((Object)f.GetValue(target) != null) continue;
                    if (ft.Assembly == typeof(Object).Assembly) f.SetValue(target, Blank(ft, owner, f.Name));
                    else f.SetValue(target, scripts.FirstOrDefault(s => s != null && ft.IsInstanceOfType(s)));
                }
                else if (ft.IsValueType && ft.IsDefined(typeof(SerializableAttribute)) && ft.Assembly != typeof(Object).Assembly)
                {
                    var v = f.GetValue(target);
                    Fill(v, owner);
                    f.SetValue(target, v);
                }
            }
    }

    /// <summary>n serializable structs of type T, their fields filled under owner.</summary>
    public static T[] Structs<T>(int n, Transform owner) where T : struct
    {
        var all = new T[n];
        for (int i = 0; i < n; i++)
        {
            object v = all[i];
            Fill(v, owner);
            all[i] = (T)v;
        }
        return all;
    }
}
