// Stand-in for NGUI's event side (UIEventListener, EventDelegate, UICamera): the engine stand-in has
// no input, so events arrive as messages (go.SendMessage("OnClick")), as UICamera sends them.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

/// <summary>Turns the messages a UI object receives into delegate calls.</summary>
public partial class UIEventListener : MonoBehaviour
{
	public delegate void VoidDelegate(GameObject go);
	public delegate void BoolDelegate(GameObject go, bool state);
	public delegate void FloatDelegate(GameObject go, float delta);
	public delegate void VectorDelegate(GameObject go, Vector2 delta);
	public delegate void ObjectDelegate(GameObject go, GameObject obj);

	public object parameter;
	public VoidDelegate onSubmit;
	public VoidDelegate onClick;
	public VoidDelegate onDoubleClick;
	public BoolDelegate onHover;
	public BoolDelegate onPress;
	public BoolDelegate onSelect;
	public FloatDelegate onScroll;
	public VoidDelegate onDragStart;
	public VectorDelegate onDrag;
	public VoidDelegate onDragOver;
	public VoidDelegate onDragOut;
	public VoidDelegate onDragEnd;
	public ObjectDelegate onDrop;

	void OnSubmit() { if (onSubmit != null) onSubmit(gameObject); }
	void OnClick() { if (onClick != null) onClick(gameObject); }
	void OnDoubleClick() { if (onDoubleClick != null) onDoubleClick(gameObject); }
	void OnHover(bool isOver) { if (onHover != null) onHover(gameObject, isOver); }
	void OnPress(bool isPressed) { if (onPress != null) onPress(gameObject, isPressed); }
	void OnSelect(bool selected) { if (onSelect != null) onSelect(gameObject, selected); }
	void OnScroll(float delta) { if (onScroll != null) onScroll(gameObject, delta); }
	void OnDragStart() { if (onDragStart != null) onDragStart(gameObject); }
	void OnDrag(Vector2 delta) { if (onDrag != null) onDrag(gameObject, delta); }
	void OnDragOver() { if (onDragOver != null) onDragOver(gameObject); }
	void OnDragOut() { if (onDragOut != null) onDragOut(gameObject); }
	void OnDragEnd() { if (onDragEnd != null) onDragEnd(gameObject); }
	void OnDrop(GameObject go) { if (onDrop != null) onDrop(gameObject, go); }

	/// <summary>The listener on go, added when missing.</summary>
	public static UIEventListener Get(GameObject go)
	{
		UIEventListener listener = go.GetComponent<UIEventListener>();
		if (listener == null) listener = go.AddComponent<UIEventListener>();
		return listener;
	}
}

/// <summary>A callback: a delegate, or a method named on a target script.</summary>
public partial class EventDelegate
{
	public delegate void Callback();

	MonoBehaviour mTarget;
	string mMethodName;
	Callback mCachedCallback;
	public bool oneShot = false;

	public EventDelegate() { }
	public EventDelegate(Callback call) { Set(call); }
	public EventDelegate(MonoBehaviour target, string methodName) { Set(target, methodName); }

	public MonoBehaviour target { get { return mTarget; } }
	public string methodName { get { return mMethodName; } }
	public bool isValid { get { return mCachedCallback != null || (mTarget != null && !string.IsNullOrEmpty(mMethodName)); } }

	public void Set(Callback call) { mCachedCallback = call; mTarget = null; mMethodName = null; }

	public void Set(MonoBehaviour target, string methodName)
	{
		mTarget = target;
		mMethodName = methodName;
		mCachedCallback = null;
		if (target != null && !string.IsNullOrEmpty(methodName))
		{
			// Only a public or private instance method with no parameters is looked up here, so a
			// named method that takes arguments leaves the delegate without a callback and Execute
			// returns false. NGUI's own EventDelegate can also bind methods with parameters.
			MethodInfo mi = target.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
			if (mi != null) mCachedCallback = (Callback)Delegate.CreateDelegate(typeof(Callback), target, mi);
		}
	}

	public bool Execute()
	{
		if (mCachedCallback == null) return false;
		mCachedCallback();
		return true;
	}

	bool Matches(Callback call) { return mCachedCallback != null && mCachedCallback.Equals(call); }

	public static void Execute(List<EventDelegate> list)
	{
		if (list == null) return;
		for (int i = 0; i < list.Count; )
		{
			EventDelegate del = list[i];
			// A null entry is removed from the list here. NGUI's own loop steps over a null entry
			// and leaves it in the list.
			if (del == null) { list.RemoveAt(i); continue; }
			del.Execute();
			if (i >= list.Count) break;
			if (list[i] != del) continue;
			if (del.oneShot) { list.RemoveAt(i); continue; }
			++i;
		}
	}

	public static bool IsValid(List<EventDelegate> list)
	{
		if (list == null) return false;
		for (int i = 0; i < list.Count; ++i) if (list[i] != null && list[i].isValid) return true;
		return false;
	}

	public static void Set(List<EventDelegate> list, Callback callback)
	{
		if (list == null) return;
		list.Clear();
		list.Add(new EventDelegate(callback));
	}

	public static void Set(List<EventDelegate> list, EventDelegate del)
	{
		if (list == null) return;
		list.Clear();
		list.Add(del);
	}

	public static EventDelegate Add(List<EventDelegate> list, Callback callback) { return Add(list, callback, false); }

	public static EventDelegate Add(List<EventDelegate> list, Callback callback, bool oneShot)
	{
		if (list == null) return null;
		for (int i = 0; i < list.Count; ++i)
			if (list[i] != null && list[i].Matches(callback)) return list[i];
		EventDelegate del = new EventDelegate(callback);
		del.oneShot = oneShot;
		list.Add(del);
		return del;
	}

	public static void Add(List<EventDelegate> list, EventDelegate ev) { Add(list, ev, ev != null && ev.oneShot); }

	public static void Add(List<EventDelegate> list, EventDelegate ev, bool oneShot)
	{
		if (list == null || ev == null) return;
		if (list.Contains(ev)) return;
		ev.oneShot = oneShot;
		list.Add(ev);
	}

	public static bool Remove(List<EventDelegate> list, Callback callback)
	{
		if (list == null) return false;
		for (int i = 0; i < list.Count; ++i)
			if (list[i] != null && list[i].Matches(callback)) { list.RemoveAt(i); return true; }
		return false;
	}

	public static bool Remove(List<EventDelegate> list, EventDelegate ev) { return list != null && list.Remove(ev); }
}

/// <summary>The UI camera: holds the current touch and camera and sends UI events as messages.</summary>
public partial class UICamera : MonoBehaviour
{
	public delegate void OnScreenResize();
	public delegate void VoidDelegate(GameObject go);

	/// <summary>One touch or mouse pointer.</summary>
	public partial class MouseOrTouch
	{
		public Vector2 pos;
		public Vector2 lastPos;
		public Vector2 delta;
		public GameObject current;
		public GameObject pressed;
		public int clickCount;
	}

	public static Camera currentCamera;
	public static MouseOrTouch currentTouch;
	public static GameObject selectedObject;
	/// <summary>Set when the last touch or drag was taken by the UI, so the game ignores it.</summary>
	public static bool UsedTouch;
	public static bool UsedDrag;
	public static OnScreenResize onScreenResize;
	public static VoidDelegate onClick;

	/// <summary>Sends an event to go, as a click or press reaches it; clicks are also told to onClick.</summary>
	public static void Notify(GameObject go, string funcName, object obj)
	{
		if (go == null || !go.activeInHierarchy) return;
		if (obj == null) go.SendMessage(funcName, SendMessageOptions.DontRequireReceiver);
		else go.SendMessage(funcName, obj, SendMessageOptions.DontRequireReceiver);
		// This stub calls the static onClick from Notify for every OnClick message it sends. In
		// NGUI, UICamera calls onClick while it processes a release, not inside Notify.
		if (funcName == "OnClick" && onClick != null) onClick(go);
	}
}
