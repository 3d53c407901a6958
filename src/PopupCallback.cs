/*
 * Carries the result of a popup menu from its callback back to the drawing code through one shared
 * static instance. Init, which both SetValue factories call, replaces that instance, so only the
 * most recent control can be waiting. The returned callback sets change and stores the value.
 * IsForControl tells whether that pending value belongs to a given control id, and GetValue
 * returns the value and clears the instance.
 */
using System.Monads;
using UnityEditor;

public class PopupCallback
{
    //---------------------------- types -----------------------------//
    public delegate void SetValueDelegate(object data);

    //---------------------------- variables -------------------------//
    public static PopupCallback instance;

    public int controlId;

    public bool change;

    public object obj;

    //---------------------------- calculations ----------------------//
    public static void Init(int controlId)
    {
        instance = new PopupCallback { controlId = controlId };
    }

    public static bool IsForControl(int controlId)
    {
        return instance.With(x => x.change) && instance.controlId == controlId;
    }

    public static EditorUtility.SelectMenuItemFunction SetValueStandart(int controlId)
    {
        Init(controlId);
        return instance._SetValue;
    }

    public static SetValueDelegate SetValue(int controlId)
    {
        Init(controlId);
        return instance._SetValue;
    }

    public void _SetValue(object userData, string[] options, int selected)
    {
        change = true;
        // Stores the selected index boxed as an int, not the option text, so GetValue<int>() reads
        // it back.
        obj = selected;
    }

    public void _SetValue(object data)
    {
        change = true;
        obj = data;
    }

    public static object GetValue()
    {
        object ret = instance.obj;
        // Clearing the instance consumes the result, so every later read needs a new Init first.
        instance = null;
        return ret;
    }

    public static T GetValue<T>()
    {
        // The cast throws InvalidCastException when T differs from the stored type, for example
        // reading the int index as a string.
        var ret = (T) instance.obj;
        instance = null;
        return ret;
    }
}
