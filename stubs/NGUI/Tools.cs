// Stand-in for NGUI's helpers (NGUITools, NGUIMath, NGUIText, BetterList): hierarchy helpers work on
// the engine stand-in; text layout uses a fixed-advance font (half the size for narrow characters,
// the full size for wide ones).
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

/// <summary>A growable list that hands out its buffer.</summary>
public partial class BetterList<T>
{
	public T[] buffer;
	public int size = 0;

	public T this[int i] { get { return buffer[i]; } set { buffer[i] = value; } }

	public void Add(T item)
	{
		if (buffer == null) buffer = new T[32];
		else if (size == buffer.Length) Array.Resize(ref buffer, buffer.Length << 1);
		buffer[size++] = item;
	}

	public void Clear() { size = 0; }
	public void Release() { size = 0; buffer = null; }

	public T[] ToArray()
	{
		T[] r = new T[size];
		if (size > 0) Array.Copy(buffer, r, size);
		return r;
	}

	public IEnumerator<T> GetEnumerator()
	{
		for (int i = 0; i < size; ++i) yield return buffer[i];
	}
}

/// <summary>Hierarchy helpers on the engine's objects.</summary>
public static partial class NGUITools
{
	public static void SetActive(GameObject go, bool state) { SetActive(go, state, true); }

	public static void SetActive(GameObject go, bool state, bool compatibilityMode)
	{
		if (go != null) go.SetActive(state);
	}

	public static bool GetActive(Behaviour mb) { return mb != null && mb.enabled && mb.gameObject.activeInHierarchy; }
	public static bool GetActive(GameObject go) { return go != null && go.activeInHierarchy; }

	/// <summary>A new empty child at the parent's origin, on the parent's layer.</summary>
	public static GameObject AddChild(GameObject parent)
	{
		GameObject go = new GameObject();
		if (parent != null)
		{
			Transform t = go.transform;
			t.parent = parent.transform;
			t.localPosition = Vector3.zero;
			t.localRotation = Quaternion.identity;
			t.localScale = Vector3.one;
			go.layer = parent.layer;
		}
		return go;
	}

	/// <summary>A copy of the prefab as a child of the parent, at the parent's origin.</summary>
	public static GameObject AddChild(GameObject parent, GameObject prefab)
	{
		GameObject go = UnityEngine.Object.Instantiate(prefab) as GameObject;
		if (go != null && parent != null)
		{
			Transform t = go.transform;
			t.parent = parent.transform;
			t.localPosition = Vector3.zero;
			t.localRotation = Quaternion.identity;
			t.localScale = Vector3.one;
			go.layer = parent.layer;
		}
		return go;
	}

	public static T AddChild<T>(GameObject parent) where T : Component
	{
		GameObject go = AddChild(parent);
		go.name = typeof(T).Name;
		return go.AddComponent<T>();
	}

	/// <summary>A new widget child; int.MaxValue puts it above every widget under the parent.</summary>
	public static T AddWidget<T>(GameObject go, int depth) where T : UIWidget
	{
		if (depth == int.MaxValue) depth = CalculateNextDepth(go);
		T w = AddChild<T>(go);
		w.width = 100;
		w.height = 100;
		w.depth = depth;
		return w;
	}

	public static int CalculateNextDepth(GameObject go)
	{
		int depth = -1;
		UIWidget[] widgets = go.GetComponentsInChildren<UIWidget>();
		for (int i = 0; i < widgets.Length; ++i) depth = Mathf.Max(depth, widgets[i].depth);
		return depth + 1;
	}

	public static T FindInParents<T>(GameObject go) where T : Component
	{
		return go == null ? null : FindInParents<T>(go.transform);
	}

	public static T FindInParents<T>(Transform trans) where T : Component
	{
		for (Transform t = trans; t != null; t = t.parent)
		{
			T comp = t.GetComponent<T>();
			if (comp != null) return comp;
		}
		return null;
	}

	public static GameObject GetRoot(GameObject go)
	{
		Transform t = go.transform;
		while (t.parent != null) t = t.parent;
		return t.gameObject;
	}

	/// <summary>The camera that draws the given layer: the main camera first (as NGUI looks after its event cameras,
	/// which the stand-in keeps no list of), else the first enabled one.</summary>
	public static Camera FindCameraForLayer(int layer)
	{
		int mask = 1 << layer;
		Camera main = Camera.main;
		if (main != null && (main.cullingMask & mask) != 0) return main;
		Camera[] cams = Camera.allCameras;
		for (int i = 0; i < cams.Length; ++i)
			if (cams[i] != null && (cams[i].cullingMask & mask) != 0) return cams[i];
		return null;
	}

	/// <summary>Random integer in [min, max], both ends included.</summary>
	public static int RandomRange(int min, int max)
	{
		if (min == max) return min;
		return UnityEngine.Random.Range(min, max + 1);
	}

	public static void Destroy(UnityEngine.Object obj)
	{
		if (obj == null) return;
		GameObject go = obj as GameObject;
		if (go != null) go.transform.parent = null;
		UnityEngine.Object.Destroy(obj);
	}

	public static void DestroyChildren(Transform t)
	{
		for (int i = t.childCount - 1; i >= 0; --i) Destroy(t.GetChild(i).gameObject);
	}

	public static void SetLayer(GameObject go, int layer)
	{
		go.layer = layer;
		SetChildLayer(go.transform, layer);
	}

	public static void SetChildLayer(Transform t, int layer)
	{
		for (int i = 0; i < t.childCount; ++i)
		{
			Transform child = t.GetChild(i);
			child.gameObject.layer = layer;
			SetChildLayer(child, layer);
		}
	}
}

/// <summary>Math helpers of NGUI.</summary>
public static partial class NGUIMath
{
	public static int RepeatIndex(int val, int max)
	{
		if (max < 1) return 0;
		while (val < 0) val += max;
		while (val >= max) val -= max;
		return val;
	}

	public static Vector2 GetPivotOffset(UIWidget.Pivot pv)
	{
		Vector2 v = Vector2.zero;
		if (pv == UIWidget.Pivot.Top || pv == UIWidget.Pivot.Center || pv == UIWidget.Pivot.Bottom) v.x = 0.5f;
		else if (pv == UIWidget.Pivot.TopRight || pv == UIWidget.Pivot.Right || pv == UIWidget.Pivot.BottomRight) v.x = 1f;
		if (pv == UIWidget.Pivot.Left || pv == UIWidget.Pivot.Center || pv == UIWidget.Pivot.Right) v.y = 0.5f;
		else if (pv == UIWidget.Pivot.TopLeft || pv == UIWidget.Pivot.Top || pv == UIWidget.Pivot.TopRight) v.y = 1f;
		return v;
	}

	/// <summary>Bounds of the widgets under trans, in trans's own space.</summary>
	public static Bounds CalculateRelativeWidgetBounds(Transform trans) { return CalculateRelativeWidgetBounds(trans, trans); }

	/// <summary>Bounds of the active widgets under content, in relativeTo's space.</summary>
	public static Bounds CalculateRelativeWidgetBounds(Transform relativeTo, Transform content)
	{
		UIWidget[] widgets = content.GetComponentsInChildren<UIWidget>();
		bool any = false;
		Bounds b = new Bounds(Vector3.zero, Vector3.zero);
		for (int i = 0; i < widgets.Length; ++i)
		{
			UIWidget w = widgets[i];
			if (!w.enabled) continue;
			Vector3[] corners = w.localCorners;
			for (int j = 0; j < 4; ++j)
			{
				Vector3 p = relativeTo.InverseTransformPoint(w.cachedTransform.TransformPoint(corners[j]));
				if (!any) { b = new Bounds(p, Vector3.zero); any = true; }
				else b.Encapsulate(p);
			}
		}
		return b;
	}
}

/// <summary>Text layout shared by the labels: fixed-advance glyphs, wrapping at the rect width.</summary>
public static partial class NGUIText
{
	public enum Alignment { Automatic, Left, Center, Right, Justified }

	public static int fontSize = 16;
	public static int spacingX = 0;
	public static int spacingY = 0;
	public static int rectWidth = 1000000;
	public static int rectHeight = 1000000;
	public static float pivotOffsetX = 0f;
	public static int maxLines = 0;
	public static Alignment alignment = Alignment.Left;
	public static float finalLineHeight = 16f;

	/// <summary>Recomputes the derived values from the settings.</summary>
	public static void Update(bool request)
	{
		finalLineHeight = fontSize + spacingY;
	}

	/// <summary>Advance of one character: wide (CJK) glyphs take the full size.</summary>
	public static float GetGlyphWidth(char ch)
	{
		return (ch >= 0x2E80 ? fontSize : fontSize * 0.5f) + spacingX;
	}

	/// <summary>Length of a markup symbol ([rrggbb], [-], [b], [/b], …) at index, or 0.</summary>
	public static int ParseSymbol(string text, int index)
	{
		if (text[index] != '[') return 0;
		int end = text.IndexOf(']', index);
		if (end < 0) return 0;
		string inner = text.Substring(index + 1, end - index - 1);
		if (inner == "-" || inner == "b" || inner == "/b" || inner == "i" || inner == "/i" || inner == "u" || inner == "/u" || inner == "s" || inner == "/s" || inner == "sub" || inner == "/sub" || inner == "sup" || inner == "/sup" || inner == "/url") return end - index + 1;
		if ((inner.Length == 6 || inner.Length == 8) && IsHex(inner)) return end - index + 1;
		if (inner.StartsWith("url=")) return end - index + 1;
		return 0;
	}

	static bool IsHex(string s)
	{
		for (int i = 0; i < s.Length; ++i) if (!Uri.IsHexDigit(s[i])) return false;
		return true;
	}

	/// <summary>Breaks text into lines no wider than rectWidth; false when lines past rectHeight were dropped.</summary>
	public static bool WrapText(string text, out string finalText, bool keepCharCount)
	{
		Update(false);
		if (string.IsNullOrEmpty(text)) { finalText = ""; return true; }
		int fit = Mathf.Max(1, Mathf.FloorToInt((rectHeight + spacingY) / Mathf.Max(1f, finalLineHeight)));
		int lineLimit = maxLines > 0 ? Mathf.Min(maxLines, fit) : fit;
		StringBuilder sb = new StringBuilder();
		int lines = 1;
		float x = 0f;
		for (int i = 0; i < text.Length; ++i)
		{
			char ch = text[i];
			int sym = ParseSymbol(text, i);
			if (sym > 0) { sb.Append(text, i, sym); i += sym - 1; continue; }
			if (ch == '\n')
			{
				if (lines == lineLimit) { finalText = sb.ToString(); return false; }
				sb.Append('\n'); ++lines; x = 0f; continue;
			}
			float w = GetGlyphWidth(ch);
			if (x > 0f && x + w - spacingX > rectWidth)
			{
				if (lines == lineLimit) { finalText = sb.ToString(); return false; }
				sb.Append('\n'); ++lines; x = 0f;
				if (ch == ' ') continue;
			}
			sb.Append(ch);
			x += w;
		}
		finalText = sb.ToString();
		return true;
	}

	static float LineWidth(string text, int start)
	{
		float x = 0f;
		for (int i = start; i < text.Length && text[i] != '\n'; ++i)
		{
			int sym = ParseSymbol(text, i);
			if (sym > 0) { i += sym - 1; continue; }
			x += GetGlyphWidth(text[i]);
		}
		return x > 0f ? x - spacingX : 0f;
	}

	/// <summary>Width of the widest line and height of all lines.</summary>
	public static Vector2 CalculatePrintedSize(string text)
	{
		Update(false);
		if (string.IsNullOrEmpty(text)) return Vector2.zero;
		float w = 0f;
		int lines = 1;
		w = LineWidth(text, 0);
		for (int i = 0; i < text.Length; ++i)
			if (text[i] == '\n') { ++lines; w = Mathf.Max(w, LineWidth(text, i + 1)); }
		return new Vector2(w, lines * finalLineHeight - spacingY);
	}

	/// <summary>Two corners per printed character (top-left, bottom-right, from the rect's top-left) and its index.</summary>
	public static void PrintExactCharacterPositions(string text, BetterList<Vector3> verts, BetterList<int> indices)
	{
		Update(false);
		if (string.IsNullOrEmpty(text)) return;
		int line = 0;
		float x = LineStart(text, 0);
		for (int i = 0; i < text.Length; ++i)
		{
			char ch = text[i];
			int sym = ParseSymbol(text, i);
			if (sym > 0) { i += sym - 1; continue; }
			if (ch == '\n') { ++line; x = LineStart(text, i + 1); continue; }
			float w = GetGlyphWidth(ch);
			float y = -line * finalLineHeight;
			verts.Add(new Vector3(x, y, 0f));
			verts.Add(new Vector3(x + w - spacingX, y - fontSize, 0f));
			indices.Add(i);
			x += w;
		}
	}

	static float LineStart(string text, int start)
	{
		if (rectWidth >= 1000000) return 0f;
		float free = rectWidth - LineWidth(text, start);
		if (alignment == Alignment.Center) return free * 0.5f;
		if (alignment == Alignment.Right) return free;
		if (alignment == Alignment.Automatic) return free * pivotOffsetX;
		return 0f;
	}

	/// <summary>Colour as the six hex digits of NGUI markup.</summary>
	public static string EncodeColor(Color c)
	{
		int r = Mathf.RoundToInt(Mathf.Clamp01(c.r) * 255f);
		int g = Mathf.RoundToInt(Mathf.Clamp01(c.g) * 255f);
		int b = Mathf.RoundToInt(Mathf.Clamp01(c.b) * 255f);
		return ((r << 16) | (g << 8) | b).ToString("X6");
	}
}
