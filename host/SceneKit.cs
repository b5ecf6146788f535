// The host's tools for building scenes in code: objects, components and serialized fields.
using System;
using System.Reflection;
using UnityEngine;

public static class SceneKit
{
    private const BindingFlags FIELD_FLAGS = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

    // A new object under parent (or at the root), with the given components added in order.
    public static GameObject Obj(string name, GameObject parent, params Type[] components)
    {
        GameObject go = new GameObject(name);
        if (parent != null)
        {
            go.transform.parent = parent.transform;
        }
        foreach (Type type in components)
        {
            go.AddComponent(type);
        }
        return go;
    }

    // Sets a field, private ones too, as the engine fills a serialized field.
    public static void Set(object target, string fieldName, object value)
    {
        Field(target.GetType(), fieldName).SetValue(target, value);
    }

    public static object Get(object target, string fieldName)
    {
        return Field(target.GetType(), fieldName).GetValue(target);
    }

    public static bool HasField(Type type, string fieldName)
    {
        return FindField(type, fieldName) != null;
    }

    public static FieldInfo Field(Type type, string fieldName)
    {
        FieldInfo field = FindField(type, fieldName);
        if (field == null)
        {
            throw new MissingFieldException(type.Name, fieldName);
        }
        return field;
    }

    // Walks the base types, most derived first.
    private static FieldInfo FindField(Type type, string fieldName)
    {
        for (Type t = type; t != null; t = t.BaseType)
        {
            FieldInfo field = t.GetField(fieldName, FIELD_FLAGS);
            if (field != null)
            {
                return field;
            }
        }
        return null;
    }
}
