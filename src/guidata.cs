/*
 * Keeps per-control state in static dictionaries keyed by IMGUI control ids, so values last
 * between the separate events of a GUI pass. The "new" part hands out one ControlData per id. It
 * captures a rect only during Repaint and exposes it through rect only after Apply, so reads see
 * the rect from the last applied repaint. The "old" part does the same with raw dictionaries:
 * setLastRectAs writes a pending map, and applyRect copies it into the map that getLastRectAs
 * reads. Nothing in the class removes entries.
 */
using System.Collections.Generic;
using UnityEngine;

public static class guidata
{
	//store datas for Controls in overhead gui editors. like a window or childwindow.
	private static Dictionary<int, ControlData> datas = new Dictionary<int, ControlData>();

	private static Dictionary<int, object> dictionary = new Dictionary<int, object>();

	private static Dictionary<int, Rect> dictionaryRects = new Dictionary<int, Rect>();

	private static Dictionary<int, Rect> dictionaryRectsNew = new Dictionary<int, Rect>();

	#region new
	public static ControlData getOrCreate(int id)
	{
		if (datas.TryGetValue(id, out ControlData data)) {
			return data;
		}

		data = new ControlData(id);
		datas.Add(id, data);
		return data;

	}

	/// <summary>
	/// Takes the id from OptionGui.getControlId for the focus type, then does the same
	/// lookup-or-create as the id overload.
	/// </summary>
	public static ControlData getOrCreate(FocusType focusType)
	{
		int id = OptionGui.getControlId(focusType);
		if (datas.TryGetValue(id, out ControlData data)) {
			return data;
		}

		data = new ControlData(id);
		datas.Add(id, data);
		return data;

	}

	public class ControlData
	{
		internal ControlData(int id)
		{
			this.id = id;
		}

		public int id { get; private set; }

		private Rect oldRect;
		private Rect newRect;

		public int idParent = -1;

		public object data;
		/// <summary>
		/// If data does not hold a T, it is overwritten with default(T). For example, a stored int
		/// 5 read as string leaves data null and returns null.
		/// </summary>
		public T GetDataOrDefault<T>()
		{
			if (data is T t) {
				return t;
			}

			data = default(T);
			return default(T);
		}

		/// <summary>
		/// The getter reads oldRect but the setter writes newRect, so a rect registered in this
		/// repaint stays hidden until Apply copies it over.
		/// </summary>
		public Rect rect
		{
			get { return oldRect; }
			private set { newRect = value; }
		}

		public void RegisterAsLastRect()
		{
			if (Event.current.type == EventType.Repaint)
				rect = GUILayoutUtility.GetLastRect();
		}

		/// <summary>
		/// Call this after RegisterAsLastRect in the same Repaint, or it publishes whatever newRect
		/// held before.
		/// </summary>
		public void Apply()
		{
			if (Event.current.type == EventType.Repaint)
				oldRect = newRect;
		}

	}
	#endregion new

	#region old

	private static object Get(int id)
	    {
	        if (dictionary.TryGetValue(id, out var ob))
	            return ob;
	        return null;
	    }

	private static Rect GetOldRect(int id)
    {
        if (dictionaryRects.TryGetValue(id, out var ob))
            return ob;
        return new Rect();
    }

    private static Rect GetNewRect(int id)
    {
        if (dictionaryRectsNew.TryGetValue(id, out var ob))
            return ob;
        return new Rect();
    }
    private static void SetNewRect(int id, Rect rect)
    {
        dictionaryRectsNew[id] = rect;
    }

    private static T Get<T>(int id)
    {
        if (dictionary.TryGetValue(id, out var ob))
            return (T)ob;
        return default(T);
    }

    private static void Set(int id, object value)
    {
        dictionary[id] = value;
    }

    /// <summary>
    /// On Repaint, caches the last layout rect under a passive control id and returns it. On other
    /// events, returns the cached rect. An id of -1 returns an empty Rect.
    /// </summary>
    public static Rect getLastRect()
    {
        var id = OptionGui.getControlId(FocusType.Passive);

        if (id == -1)
            return new Rect();

        if (Event.current.type == EventType.Repaint)
        {
            var r = GUILayoutUtility.GetLastRect();
            Set(id, r);
            return r;
        }
        else
        {
            var r = Get(id);
            if (r == null)
            {
                // With nothing cached yet, the event is marked used, so later GUI code in this
                // pass sees it as used, and an empty Rect is returned.
                Event.current.Use();
                return new Rect();
            }


            return (Rect)r;
        }

    }

    public static void setLastRectAs(int id)
    {
        if (Event.current.type == EventType.Repaint)
            SetNewRect(id, GUILayoutUtility.GetLastRect());
    }
    public static Rect getLastRectAs(int id)
    {
        return GetOldRect(id);
    }
    /// <summary>
    /// If nothing is pending for the id, GetNewRect yields an empty Rect, and that is what gets
    /// stored.
    /// </summary>
    public static void applyRect(int id)
    {
        if (Event.current.type == EventType.Repaint)
            dictionaryRects[id] = GetNewRect(id);
    }


    #endregion old
}
