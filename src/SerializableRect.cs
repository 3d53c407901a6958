/*
 * Wraps a UnityEngine.Rect in a serializable class that can be built from floats or Vector2 parts,
 * read through x, y, width and height, and converted back to Rect implicitly. Equality, hashing
 * and the arithmetic operators all work on the four values of the wrapped Rect.
 */
using System;
using UnityEditor;
using UnityEngine;

[Serializable]
public class SerializableRect
{
    public Rect Value;

    public SerializableRect()
    {
        Value = new Rect();
    }

    public SerializableRect(float x, float y, float w, float h)
    {
        Value = new Rect(x, y, w, h);
    }

    public SerializableRect(Vector2 pos, Vector2 size)
    {
        Value = new Rect(pos.x, pos.y, size.x, size.y);
    }
    public SerializableRect(float x, float y, Vector2 size)
    {
        Value = new Rect(x, y, size.x, size.y);
    }
    public SerializableRect(Vector2 pos, float w, float h)
    {
        Value = new Rect(pos.x, pos.y, w, h);
    }

    protected bool Equals(SerializableRect other)
    {
        return Value.Equals(other.Value);
    }

    public override bool Equals(object obj)
    {
        if (ReferenceEquals(null, obj)) return false;
        if (ReferenceEquals(this, obj)) return true;
        // The runtime types must match exactly, so a subclass instance never equals a plain
        // SerializableRect, even when both hold the same Value.
        if (obj.GetType() != this.GetType()) return false;
        return this.Equals((SerializableRect)obj);
    }

    public override int GetHashCode()
    { return Value.GetHashCode(); }

    public float x { get { return Value.x; } }
    public float y { get { return Value.y; } }
    public float width { get { return Value.width; } }
    public float height { get { return Value.height; } }

    public static implicit operator Rect(SerializableRect value)
    {
        return value.Value;
    }


    public static bool operator ==(SerializableRect a, SerializableRect b)
    {
        // The ?? turns a null operand into an empty Rect before comparing, through the implicit
        // conversion. So null == new SerializableRect() is true, and two nulls are equal.
        return (a ?? new Rect()) == (b ?? new Rect());
    }

    public static bool operator !=(SerializableRect a, SerializableRect b)
    {
        return (a ?? new Rect()) != (b ?? new Rect());
    }
    /// <summary>
    /// Every field is added, size included. For example, (1,2,3,4) + (10,20,30,40) gives
    /// (11,22,33,44).
    /// </summary>
    public static SerializableRect operator +(SerializableRect a, SerializableRect b)
    {
        return new SerializableRect(a.x + b.x, a.y + b.y, a.width + b.width, a.height + b.height);
    }

    public static SerializableRect operator -(SerializableRect a, SerializableRect b)
    {
        return new SerializableRect(a.x - b.x, a.y - b.y, a.width - b.width, a.height - b.height);
    }
}
