// Stand-in for the Unity engine (no Unity here): objects (with the null rule), game objects, components and transforms.
using System;
using System.Collections.Generic;

namespace UnityEngine;

public class Object
{
    string objectName;
    internal bool destroyed;

    public virtual string name { get => objectName; set => objectName = value; }

    static bool Alive(Object o) => o is not null && !o.destroyed;

    // The engine's null rule: a destroyed object compares equal to null and is false.
    public static implicit operator bool(Object o) => Alive(o);
    public static bool operator ==(Object a, Object b) => Alive(a) || Alive(b) ? ReferenceEquals(a, b) : true;
    public static bool operator !=(Object a, Object b) => !(a == b);
    public override bool Equals(object other) => ReferenceEquals(this, other);
    public override int GetHashCode() => base.GetHashCode();

    public static T Instantiate<T>(T original) where T : Object =>
        (T)Clone(original, null, true, false, default, default);

    public static T Instantiate<T>(T original, Transform parent) where T : Object =>
        (T)Clone(original, parent, false, false, default, default);

    public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object =>
        (T)Clone(original, parent, worldPositionStays, false, default, default);

    public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object =>
        (T)Clone(original, parent, true, true, position, rotation);

    public static void Destroy(Object obj) => Engine.ScheduleDestroy(obj, 0f);

    public static void Destroy(Object obj, float t) => Engine.ScheduleDestroy(obj, t);

    // Active objects of the scene only, in tree order; a disabled behaviour is still found.
    public static T FindObjectOfType<T>() where T : Object
    {
        foreach (GameObject g in Engine.ActiveObjects())
            foreach (Component c in g.components)
                if (c is T t && !c.destroyed)
                    return t;
        return null;
    }

    static Object Clone(Object original, Transform parent, bool worldStays, bool hasPose, Vector3 pos, Quaternion rot)
    {
        if (original is null)
            throw new ArgumentException("The Object you want to instantiate is null.");
        var map = new Dictionary<Object, Object>();
        GameObject source = original as GameObject ?? (original as Component)?.gameObject;
        if (source is null)
        {
            var asset = (Object)Activator.CreateInstance(original.GetType(), true);
            Serializer.CopyFields(original, asset, map);
            asset.name = original.name + "(Clone)";
            return asset;
        }
        GameObject copy = CopyTree(source, map);
        foreach (KeyValuePair<Object, Object> pair in map)
            if (pair.Key is Component c && c is not Transform)
                Serializer.CopyFields(c, pair.Value, map);
        copy.name = source.name + "(Clone)";
        Transform from = source.transform, to = copy.transform;
        to.AttachTo(parent);
        if (hasPose || worldStays)
        {
            to.position = hasPose ? pos : from.position;
            to.rotation = hasPose ? rot : from.rotation;
        }
        return map[original];
    }

    static GameObject CopyTree(GameObject source, Dictionary<Object, Object> map)
    {
        var copy = new GameObject(source.name, false);
        copy.SetActive(source.activeSelf);
        copy.transform.localPosition = source.transform.localPosition;
        copy.transform.localRotation = source.transform.localRotation;
        map[source] = copy;
        map[source.transform] = copy.transform;
        foreach (Component c in source.components)
        {
            if (c is Transform || c.destroyed)
                continue;
            Component n = copy.AddComponent(c.GetType());
            if (c is Behaviour b)
                ((Behaviour)n).isEnabled = b.isEnabled;
            map[c] = n;
        }
        foreach (Transform child in source.transform.children)
            CopyTree(child.gameObject, map).transform.AttachTo(copy.transform);
        return copy;
    }
}

public sealed class GameObject : Object
{
    internal readonly List<Component> components = new List<Component>();
    internal bool inScene;
    bool active = true;

    public GameObject(string name) : this(name, true) { }

    internal GameObject(string name, bool scene)
    {
        this.name = name;
        transform = new Transform();
        Attach(transform);
        if (scene)
            Engine.AddRoot(this);
    }

    public Transform transform { get; }

    public GameObject gameObject => this;

    public bool activeSelf => active;

    public bool activeInHierarchy => active && (transform.parent is null || transform.parent.gameObject.activeInHierarchy);

    /// <summary>
    /// Only flips the flag in this stub; Unity also calls OnEnable or OnDisable on the affected
    /// scripts.
    /// </summary>
    public void SetActive(bool value) => active = value;

    void Attach(Component c)
    {
        c.go = this;
        components.Add(c);
    }

    public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

    internal Component AddComponent(Type type)
    {
        var c = (Component)Activator.CreateInstance(type, true);
        Attach(c);
        return c;
    }

    public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));

    internal Component GetComponent(Type type)
    {
        foreach (Component c in components)
            if (!c.destroyed && type.IsInstanceOfType(c))
                return c;
        return null;
    }

    public T GetComponentInChildren<T>() => (T)(object)GetComponentInChildren(typeof(T));

    Component GetComponentInChildren(Type type)
    {
        Component found = GetComponent(type);
        // Searches inactive children too, unlike Unity, whose default GetComponentInChildren only
        // returns components on active GameObjects.
        for (int i = 0; found is null && i < transform.children.Count; i++)
            found = transform.children[i].gameObject.GetComponentInChildren(type);
        return found;
    }

    // Calls the named method (any visibility) on every component that has one.
    public void SendMessage(string methodName, object value)
    {
        foreach (Component c in components.ToArray())
            if (!c.destroyed)
                Engine.Call(c, methodName, value, true);
    }
}

public class Component : Object
{
    internal GameObject go;

    public GameObject gameObject => go;

    public Transform transform => go.transform;

    public override string name { get => go?.name; set => go.name = value; }

    public T GetComponent<T>() => go.GetComponent<T>();

    public T GetComponentInChildren<T>() => go.GetComponentInChildren<T>();
}

public class Behaviour : Component
{
    internal bool isEnabled = true;

    /// <summary>
    /// Setting enabled only stores the flag here; in Unity it also calls OnEnable or OnDisable.
    /// </summary>
    public bool enabled { get => isEnabled; set => isEnabled = value; }
}

public class MonoBehaviour : Behaviour
{
    internal bool started;
}

public class ScriptableObject : Object
{
    public static T CreateInstance<T>() where T : ScriptableObject => (T)Activator.CreateInstance(typeof(T), true);
}

// World pose = parent's position + parent's rotation * local position; no scale.
public class Transform : Component
{
    Vector3 localPos;
    Quaternion localRot = Quaternion.identity;
    Transform parentTransform;
    internal readonly List<Transform> children = new List<Transform>();

    public Transform parent => parentTransform;

    public Vector3 localPosition { get => localPos; set => localPos = value; }

    public Quaternion localRotation { get => localRot; set => localRot = value; }

    public Vector3 position
    {
        get => parentTransform is null ? localPos : parentTransform.position + parentTransform.rotation * localPos;
        set => localPos = parentTransform is null ? value : Quaternion.Inverse(parentTransform.rotation) * (value - parentTransform.position);
    }

    public Quaternion rotation
    {
        get => parentTransform is null ? localRot : parentTransform.rotation * localRot;
        set => localRot = parentTransform is null ? value : Quaternion.Inverse(parentTransform.rotation) * value;
    }

    public int childCount => children.Count;

    public Transform GetChild(int index) => children[index];

    public void LookAt(Vector3 worldPosition) => rotation = Quaternion.LookRotation(worldPosition - position);

    public void SetParent(Transform parent, bool worldPositionStays = true)
    {
        Vector3 pos = position;
        Quaternion rot = rotation;
        Detach();
        AttachTo(parent);
        if (worldPositionStays)
        {
            position = pos;
            rotation = rot;
        }
    }

    internal Transform root => parentTransform is null ? this : parentTransform.root;

    internal void Detach()
    {
        if (parentTransform is null)
            Engine.RemoveRoot(gameObject);
        else
            parentTransform.children.Remove(this);
        parentTransform = null;
    }

    // A null parent is the scene root.
    internal void AttachTo(Transform parent)
    {
        if (parent is null)
        {
            Engine.AddRoot(gameObject);
            return;
        }
        parentTransform = parent;
        parent.children.Add(this);
    }
}
