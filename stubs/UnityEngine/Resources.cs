// Stand-in for the Unity engine (no Unity here): Resources.Load and JsonUtility over JSON files, and the
// copy of serialized fields that Instantiate uses.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine;

public static class Resources
{
    static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();

    // Resources/<path>.json beside the program, read once per path; null when there is no file.
    public static T Load<T>(string path) where T : Object => (T)Serializer.Pick(LoadAny(path), typeof(T));

    internal static Object LoadAny(string path)
    {
        if (cache.TryGetValue(path, out Object loaded))
            return loaded;
        string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".json");
        if (!File.Exists(file))
            return null;
        try
        {
            using JsonDocument doc = Serializer.Parse(File.ReadAllText(file));
            return Serializer.Build(doc.RootElement, o => cache[path] = o, Path.GetFileName(path));
        }
        catch (Exception e)
        {
            cache.Remove(path);
            throw new FormatException($"Resources/{path}.json: {e.Message}", e);
        }
    }
}

public static class JsonUtility
{
    // Sets the object's serialized fields; "#..." points into a component's own object tree.
    public static void FromJsonOverwrite(string json, object objectToOverwrite)
    {
        using JsonDocument doc = Serializer.Parse(json);
        var ctx = new Serializer.Context { root = (objectToOverwrite as Component)?.transform.root.gameObject };
        Serializer.SetFields(objectToOverwrite, doc.RootElement, ctx);
        ctx.Resolve();
    }
}

internal static class Serializer
{
    internal sealed class Context
    {
        internal GameObject root;
        internal readonly List<Action> fixups = new List<Action>();

        internal void Resolve() => fixups.ForEach(fix => fix());

        internal GameObject Find(string path)
        {
            Transform t = root.transform;
            foreach (string part in path.Substring(1).Split('/', StringSplitOptions.RemoveEmptyEntries))
                t = t.children.Find(c => c.gameObject.name == part) ?? throw new FormatException($"no object '{path}' in '{root.name}'");
            return t.gameObject;
        }
    }

    const BindingFlags All = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
    static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();
    static readonly Dictionary<string, Type> typeCache = new Dictionary<string, Type>();
    static readonly string[] prefabKeys = { "name", "active", "position", "rotation", "components", "children" };

    internal static JsonDocument Parse(string json) => JsonDocument.Parse(json,
        new JsonDocumentOptions { AllowTrailingCommas = true, CommentHandling = JsonCommentHandling.Skip });

    // A GameObject answers for its component when a component type is wanted.
    internal static Object Pick(Object o, Type type) =>
        o is GameObject g && typeof(Component).IsAssignableFrom(type) ? g.GetComponent(type) : type.IsInstanceOfType(o) ? o : null;

    static bool IsList(Type t) => t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>);

    static bool Serializable(Type t) =>
        t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)
        || (t.IsArray ? t.GetArrayRank() == 1 && Serializable(t.GetElementType())
        : IsList(t) ? Serializable(t.GetGenericArguments()[0])
        : t.IsDefined(typeof(SerializableAttribute), false) && !typeof(Delegate).IsAssignableFrom(t) && t.Assembly != typeof(object).Assembly);

    // Public non-readonly fields and [SerializeField] ones, not [NonSerialized]; most derived type first.
    internal static FieldInfo[] Fields(Type type)
    {
        if (fieldCache.TryGetValue(type, out FieldInfo[] cached))
            return cached;
        var list = new List<FieldInfo>();
        for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
            list.AddRange(Array.FindAll(t.GetFields(All), f => !f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute))
                && (f.IsPublic || f.IsDefined(typeof(SerializeField))) && Serializable(f.FieldType)));
        return fieldCache[type] = list.ToArray();
    }

    internal static void CopyFields(object from, object to, Dictionary<Object, Object> map)
    {
        foreach (FieldInfo f in Fields(from.GetType()))
            f.SetValue(to, Copy(f.GetValue(from), map));
    }

    // Deep copy; a reference into the copied tree points at its copy, any other stays.
    static object Copy(object v, Dictionary<Object, Object> map)
    {
        if (v is null || v is string || v is Enum || v.GetType().IsPrimitive)
            return v;
        if (v is Object o)
            return map.TryGetValue(o, out Object m) ? m : o;
        if (v is Array a)
        {
            var arr = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
            for (int i = 0; i < a.Length; i++)
                arr.SetValue(Copy(a.GetValue(i), map), i);
            return arr;
        }
        object n = Activator.CreateInstance(v.GetType(), true);
        if (n is IList list && IsList(v.GetType()))
            foreach (object e in (IList)v)
                list.Add(Copy(e, map));
        else
            CopyFields(v, n, map);
        return n;
    }

    internal static Type FindType(string name)
    {
        if (typeCache.TryGetValue(name, out Type found))
            return found;
        foreach (Assembly asm in AppDomain.CurrentDomain.GetAssemblies())
            found ??= asm.GetType(name);
        try { found ??= Assembly.Load("Game").GetType(name); }
        catch (FileNotFoundException) { }
        return typeCache[name] = found ?? throw new FormatException($"unknown type '{name}'");
    }

    // An asset ({"$type": ...}) or a prefab: an object tree outside the scene.
    internal static Object Build(JsonElement e, Action<Object> register, string fileName)
    {
        var ctx = new Context();
        Object result;
        if (e.ValueKind == JsonValueKind.Object && e.TryGetProperty("$type", out JsonElement typeName))
        {
            Type t = FindType(typeName.GetString());
            if (!typeof(Object).IsAssignableFrom(t) || t == typeof(GameObject) || typeof(Component).IsAssignableFrom(t))
                throw new FormatException($"'{t.FullName}' is not an asset type");
            result = (Object)Activator.CreateInstance(t, true);
            result.name = fileName;
            register(result);
            SetFields(result, e, ctx);
        }
        else
            result = BuildObject(e, ctx, null, register);
        ctx.Resolve();
        return result;
    }

    static GameObject BuildObject(JsonElement e, Context ctx, Transform parent, Action<Object> register)
    {
        foreach (JsonProperty p in e.EnumerateObject())
            if (Array.IndexOf(prefabKeys, p.Name) < 0)
                throw new FormatException($"unknown key '{p.Name}' for a prefab object");
        var g = new GameObject(e.TryGetProperty("name", out JsonElement name) ? name.GetString() : throw new FormatException("a prefab object needs a name"), false);
        if (parent is null)
            register(ctx.root = g);
        else
            g.transform.AttachTo(parent);
        if (e.TryGetProperty("active", out JsonElement active))
            g.SetActive(active.GetBoolean());
        if (e.TryGetProperty("position", out JsonElement pos))
            g.transform.localPosition = (Vector3)Value(pos, typeof(Vector3), ctx);
        if (e.TryGetProperty("rotation", out JsonElement rot))
            g.transform.localRotation = (Quaternion)Value(rot, typeof(Quaternion), ctx);
        if (e.TryGetProperty("components", out JsonElement comps))
        {
            foreach (JsonElement c in comps.EnumerateArray())
            {
                Type t = FindType(c.TryGetProperty("$type", out JsonElement tn) ? tn.GetString() : throw new FormatException($"a component of '{g.name}' has no $type"));
                if (!typeof(Component).IsAssignableFrom(t) || t == typeof(Transform))
                    throw new FormatException($"'{t.FullName}' is not a component type");
                Component comp = g.AddComponent(t);
                if (comp is Behaviour b && c.TryGetProperty("enabled", out JsonElement enabled))
                    b.enabled = enabled.GetBoolean();
                SetFields(comp, c, ctx);
            }
        }
        if (e.TryGetProperty("children", out JsonElement children))
            foreach (JsonElement child in children.EnumerateArray())
                BuildObject(child, ctx, g.transform, register);
        return g;
    }

    internal static void SetFields(object obj, JsonElement e, Context ctx)
    {
        Type type = obj.GetType();
        foreach (JsonProperty p in e.EnumerateObject())
        {
            if (p.Name == "$type" || (p.Name == "enabled" && obj is Behaviour))
                continue;
            FieldInfo f = Array.Find(Fields(type), x => x.Name == p.Name)
                ?? throw new FormatException($"unknown key '{p.Name}' for type {type.FullName}");
            try
            {
                Read(p.Value, f.FieldType, ctx, v => f.SetValue(obj, v));
            }
            catch (Exception ex)
            {
                throw new FormatException($"{type.FullName}.{p.Name}: {ex.Message}", ex);
            }
        }
    }

    // Hands the value to set: at once, or for "#..." once the whole prefab tree is built.
    static void Read(JsonElement v, Type t, Context ctx, Action<object> set)
    {
        if (v.ValueKind == JsonValueKind.Null)
        {
            if (!t.IsValueType)
                set(null);
        }
        else if (!typeof(Object).IsAssignableFrom(t))
            set(Value(v, t, ctx));
        else if (v.GetString() is string path && !path.StartsWith("#"))
        {
            Object loaded = Resources.LoadAny(path) ?? throw new FormatException($"no resource '{path}'");
            set(Pick(loaded, t) ?? throw new FormatException($"resource '{path}' is no {t.Name}"));
        }
        else
        {
            string p = v.GetString();
            if (ctx.root is null)
                throw new FormatException($"'{p}' needs a prefab to point into");
            ctx.fixups.Add(() => set(Pick(ctx.Find(p), t) ?? throw new FormatException($"'{p}' has no {t.Name}")));
        }
    }

    static object Value(JsonElement v, Type t, Context ctx)
    {
        if (t == typeof(string))
            return v.ValueKind == JsonValueKind.String ? v.GetString() : throw new FormatException("a string is wanted");
        if (t == typeof(bool))
            return v.GetBoolean();
        if (t == typeof(float))
            return v.GetSingle();
        if (t == typeof(int))
            return v.GetInt32();
        if (t.IsEnum)
            return v.ValueKind == JsonValueKind.String ? Enum.Parse(t, v.GetString(), true) : Enum.ToObject(t, v.GetInt64());
        if (t.IsPrimitive)
            return Convert.ChangeType(v.GetDouble(), t);
        if (v.ValueKind == JsonValueKind.Array)
        {
            int n = v.GetArrayLength(), k = 0;
            // Vectors, quaternions and colours are read from arrays of numbers, and a colour also
            // from three numbers with alpha 1. Unity's JsonUtility uses objects with named fields
            // for these instead.
            if (t == typeof(Vector2) || t == typeof(Vector3) || t == typeof(Quaternion) || t == typeof(Color))
            {
                var f = new float[4] { 0f, 0f, 0f, 1f };
                int want = t == typeof(Vector2) ? 2 : t == typeof(Vector3) ? 3 : 4;
                if (n != want && !(t == typeof(Color) && n == 3))
                    throw new FormatException($"a {t.Name} takes {want} numbers");
                foreach (JsonElement x in v.EnumerateArray())
                    f[k++] = x.GetSingle();
                return t == typeof(Vector2) ? new Vector2(f[0], f[1]) : t == typeof(Vector3) ? new Vector3(f[0], f[1], f[2])
                    : t == typeof(Quaternion) ? new Quaternion(f[0], f[1], f[2], f[3]) : (object)new Color(f[0], f[1], f[2], f[3]);
            }
            if (t.IsArray)
            {
                Type et = t.GetElementType();
                Array a = Array.CreateInstance(et, n);
                foreach (JsonElement x in v.EnumerateArray())
                {
                    int i = k++;
                    Read(x, et, ctx, o => a.SetValue(o, i));
                }
                return a;
            }
            if (IsList(t))
            {
                Type et = t.GetGenericArguments()[0];
                var list = (IList)Activator.CreateInstance(t);
                foreach (JsonElement x in v.EnumerateArray())
                {
                    int i = list.Add(et.IsValueType ? Activator.CreateInstance(et) : null);
                    Read(x, et, ctx, o => list[i] = o);
                }
                return list;
            }
        }
        if (v.ValueKind == JsonValueKind.Object && Serializable(t) && !t.IsArray && !IsList(t))
        {
            object n = Activator.CreateInstance(t, true);
            SetFields(n, v, ctx);
            return n;
        }
        throw new FormatException($"cannot read {v.ValueKind} as {t.Name}");
    }
}
