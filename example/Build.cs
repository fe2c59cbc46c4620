// Small helpers for the scene builders: what an engine scene file holds, made as plain objects.
using UnityEngine;

public static class Build
{
    public static GameObject Object(string name, Vector3 position, Transform parent = null, int layer = 0)
    {
        var go = new GameObject(name) { layer = layer };
        if (parent != null) go.transform.SetParent(parent, false);
        go.transform.position = position;
        return go;
    }

    /// <summary>Adds a component and sets its serialized fields by name: Add&lt;T&gt;(go, "field", value, ...).</summary>
    public static T Add<T>(GameObject go, params object[] fields) where T : Component, new()
    {
        T component = go.AddComponent<T>();
        if (fields.Length > 0) Host.Set(component, fields);
        return component;
    }

    public static BoxCollider Box(GameObject go, Vector3 size, bool trigger = false)
    {
        var box = go.AddComponent<BoxCollider>();
        box.size = size;
        box.isTrigger = trigger;
        return box;
    }

    /// <summary>A static block whose top face is walkable ground.</summary>
    public static GameObject Block(string name, Vector3 center, Vector3 size, int layer = Layers.Ground)
    {
        var go = Object(name, center, null, layer);
        go.isStatic = true;
        Box(go, size);
        return go;
    }
}

public static class Layers
{
    public const int Default = 0, IgnoreRaycast = 2, Ground = 6, Player = 7, Enemy = 8, Interactable = 9, Projectile = 10, Character = 11;
    public static int Mask(params int[] layers)
    {
        int mask = 0;
        foreach (int layer in layers) mask |= 1 << layer;
        return mask;
    }
}
