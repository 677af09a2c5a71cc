// Stand-in for NGUI's layout scripts (UIPanel, UIRoot, UIGrid, UITable, UIScrollView, UICenterOnChild,
// UICenterOnClick, UIWrapContent, UIDragScrollView, UIAnchor, UIViewport): positions are worked out
// from the widgets' sizes, as NGUI lays them out; nothing is drawn or clipped on screen.
using System.Collections.Generic;
using UnityEngine;

/// <summary>Draw-call settings of a panel.</summary>
public partial class UIDrawCall
{
	public enum Clipping { None = 0, TextureMask = 1, SoftClip = 3, ConstrainButDontClip = 4 }
}

/// <summary>A panel: alpha, depth and an optional clip region (centre and size, moved by clipOffset).</summary>
public partial class UIPanel : UIRect
{
	public delegate void OnClippingMoved(UIPanel panel);

	float mAlpha = 1f;
	Vector4 mClipRange = new Vector4(0f, 0f, 300f, 200f);
	Vector2 mClipOffset = Vector2.zero;
	public UIDrawCall.Clipping clipping = UIDrawCall.Clipping.None;
	public OnClippingMoved onClipMove;
	public string sortingLayerName;
	public int depth = 0;

	public override float alpha { get { return mAlpha; } set { mAlpha = Mathf.Clamp01(value); } }
	public Vector4 baseClipRegion { get { return mClipRange; } set { mClipRange = value; } }
	public Vector2 clipOffset
	{
		get { return mClipOffset; }
		set { if (mClipOffset != value) { mClipOffset = value; if (onClipMove != null) onClipMove(this); } }
	}
	/// <summary>Size of the visible region: the clip size, or the screen without clipping.</summary>
	public float width { get { return finalClipRegion.z; } }
	public float height { get { return finalClipRegion.w; } }
	public bool hasClipping { get { return clipping != UIDrawCall.Clipping.None; } }

	/// <summary>The clip region in the panel's space, offset included; without clipping, the screen.</summary>
	public Vector4 finalClipRegion
	{
		get
		{
			if (!hasClipping) return new Vector4(0f, 0f, Screen.width, Screen.height);
			return new Vector4(mClipRange.x + mClipOffset.x, mClipRange.y + mClipOffset.y, mClipRange.z, mClipRange.w);
		}
	}

	/// <summary>How far content spanning min..max (panel space) must move to sit within the clip region.</summary>
	public Vector3 CalculateConstrainOffset(Vector2 min, Vector2 max)
	{
		Vector4 c = finalClipRegion;
		float hx = c.z * 0.5f, hy = c.w * 0.5f;
		return new Vector3(Constrain(min.x, max.x, c.x - hx, c.x + hx), Constrain(min.y, max.y, c.y - hy, c.y + hy), 0f);
	}

	static float Constrain(float min, float max, float cmin, float cmax)
	{
		if (max - min > cmax - cmin)
		{
			if (min > cmin) return cmin - min;
			if (max < cmax) return cmax - max;
		}
		else
		{
			if (min < cmin) return cmin - min;
			if (max > cmax) return cmax - max;
		}
		return 0f;
	}

	/// <summary>The clip region's corners in world space: bottom-left, top-left, top-right, bottom-right.</summary>
	public Vector3[] worldCorners
	{
		get
		{
			Vector4 c = finalClipRegion;
			float hx = c.z * 0.5f, hy = c.w * 0.5f;
			Transform t = cachedTransform;
			return new Vector3[] { t.TransformPoint(c.x - hx, c.y - hy, 0f), t.TransformPoint(c.x - hx, c.y + hy, 0f), t.TransformPoint(c.x + hx, c.y + hy, 0f), t.TransformPoint(c.x + hx, c.y - hy, 0f) };
		}
	}

	public bool IsVisible(Vector3 worldPos)
	{
		if (!hasClipping) return true;
		Vector3 p = cachedTransform.InverseTransformPoint(worldPos);
		Vector4 c = finalClipRegion;
		return Mathf.Abs(p.x - c.x) <= c.z * 0.5f && Mathf.Abs(p.y - c.y) <= c.w * 0.5f;
	}

	public bool IsVisible(UIWidget w)
	{
		Vector3[] corners = w.localCorners;
		for (int i = 0; i < 4; ++i) if (IsVisible(w.cachedTransform.TransformPoint(corners[i]))) return true;
		return false;
	}
}

/// <summary>Root of a UI: the height the UI is laid out for.</summary>
public partial class UIRoot : MonoBehaviour
{
	public int manualHeight = 720;
	public int minimumHeight = 320;
	public int maximumHeight = 1536;

	/// <summary>UI units per screen pixel for the root above go.</summary>
	public static float GetPixelSizeAdjustment(GameObject go)
	{
		UIRoot root = NGUITools.FindInParents<UIRoot>(go);
		if (root == null || Screen.height <= 0) return 1f;
		return (float)root.manualHeight / Screen.height;
	}
}

/// <summary>Lays its children out in cells of a fixed size.</summary>
public partial class UIGrid : MonoBehaviour
{
	public enum Arrangement { Horizontal, Vertical }
	public delegate void OnReposition();

	public Arrangement arrangement = Arrangement.Horizontal;
	public int maxPerLine = 0;
	public float cellWidth = 200f;
	public float cellHeight = 200f;
	public bool sorted = false;
	public bool hideInactive = true;
	public bool repositionNow = false;
	public OnReposition onReposition;

	/// <summary>The children laid out: active ones (unless hideInactive is off), by name when sorted.</summary>
	public List<Transform> GetChildList()
	{
		Transform t = transform;
		List<Transform> list = new List<Transform>();
		for (int i = 0; i < t.childCount; ++i)
		{
			Transform c = t.GetChild(i);
			if (!hideInactive || (c != null && c.gameObject.activeSelf)) list.Add(c);
		}
		if (sorted) list.Sort((a, b) => string.CompareOrdinal(a.name, b.name));
		return list;
	}

	public int GetIndex(Transform trans) { return GetChildList().IndexOf(trans); }

	void Start() { Reposition(); }

	void Update()
	{
		if (repositionNow) { repositionNow = false; Reposition(); }
	}

	public void Reposition()
	{
		repositionNow = false;
		List<Transform> list = GetChildList();
		int x = 0, y = 0;
		for (int i = 0; i < list.Count; ++i)
		{
			Transform t = list[i];
			float depth = t.localPosition.z;
			t.localPosition = arrangement == Arrangement.Horizontal ? new Vector3(cellWidth * x, -cellHeight * y, depth) : new Vector3(cellWidth * y, -cellHeight * x, depth);
			if (++x >= maxPerLine && maxPerLine > 0) { x = 0; ++y; }
		}
		if (onReposition != null) onReposition();
	}
}

/// <summary>Lays its children out in rows and columns sized by their widgets' bounds.</summary>
public partial class UITable : MonoBehaviour
{
	public delegate void OnReposition();

	public int columns = 0;
	public Vector2 padding = Vector2.zero;
	public bool sorted = false;
	public bool hideInactive = true;
	public bool repositionNow = false;
	public OnReposition onReposition;

	public List<Transform> GetChildList()
	{
		Transform t = transform;
		List<Transform> list = new List<Transform>();
		for (int i = 0; i < t.childCount; ++i)
		{
			Transform c = t.GetChild(i);
			if (!hideInactive || (c != null && c.gameObject.activeSelf)) list.Add(c);
		}
		if (sorted) list.Sort((a, b) => string.CompareOrdinal(a.name, b.name));
		return list;
	}

	void Start() { Reposition(); }

	void Update()
	{
		if (repositionNow) { repositionNow = false; Reposition(); }
	}

	public void Reposition()
	{
		repositionNow = false;
		List<Transform> children = GetChildList();
		int n = children.Count;
		int cols = columns > 0 ? columns : n;
		if (cols == 0) return;
		int rows = (n + cols - 1) / cols;
		Bounds[] bounds = new Bounds[n];
		float[] colWidth = new float[cols];
		float[] rowHeight = new float[rows];
		for (int i = 0; i < n; ++i)
		{
			bounds[i] = NGUIMath.CalculateRelativeWidgetBounds(children[i]);
			Vector3 s = Vector3.Scale(bounds[i].size, children[i].localScale);
			colWidth[i % cols] = Mathf.Max(colWidth[i % cols], s.x);
			rowHeight[i / cols] = Mathf.Max(rowHeight[i / cols], s.y);
		}
		float y = 0f;
		for (int r = 0; r < rows; ++r)
		{
			float x = 0f;
			for (int c = 0; c < cols && r * cols + c < n; ++c)
			{
				int i = r * cols + c;
				Transform t = children[i];
				Vector3 sc = t.localScale;
				t.localPosition = new Vector3(x + padding.x - bounds[i].min.x * sc.x, y - padding.y - bounds[i].max.y * sc.y, t.localPosition.z);
				x += colWidth[c] + padding.x * 2f;
			}
			y -= rowHeight[r] + padding.y * 2f;
		}
		if (onReposition != null) onReposition();
	}
}

/// <summary>A dragged area: moves its content within its panel's clip region.</summary>
public partial class UIScrollView : MonoBehaviour
{
	public enum Movement { Horizontal, Vertical, Unrestricted, Custom }
	public delegate void OnDragNotification();

	public Movement movement = Movement.Horizontal;
	public UIWidget.Pivot contentPivot = UIWidget.Pivot.TopLeft;
	public OnDragNotification onDragStarted;
	public OnDragNotification onDragFinished;
	public OnDragNotification onMomentumMove;
	public OnDragNotification onStoppedMoving;
	UIPanel mPanel;

	public UIPanel panel { get { if (mPanel == null) mPanel = GetComponent<UIPanel>(); return mPanel; } }
	/// <summary>Bounds of the content, in the scroll view's space.</summary>
	public Bounds bounds { get { return NGUIMath.CalculateRelativeWidgetBounds(transform); } }
	public bool canMoveHorizontally { get { return movement == Movement.Horizontal || movement == Movement.Unrestricted; } }
	public bool canMoveVertically { get { return movement == Movement.Vertical || movement == Movement.Unrestricted; } }
	public bool shouldMoveHorizontally { get { return panel != null && bounds.size.x > panel.finalClipRegion.z; } }
	public bool shouldMoveVertically { get { return panel != null && bounds.size.y > panel.finalClipRegion.w; } }

	/// <summary>Moves the content by relative; the panel's clip offset moves back so the view stays put.</summary>
	public void MoveRelative(Vector3 relative)
	{
		transform.localPosition += relative;
		if (panel != null) panel.clipOffset = panel.clipOffset - new Vector2(relative.x, relative.y);
	}

	/// <summary>Scrolls so the view sits at x, y (0..1, from the top-left of the content).</summary>
	public void SetDragAmount(float x, float y, bool updateScrollbars)
	{
		if (panel == null) return;
		Bounds b = bounds;
		if (b.size.x == 0f && b.size.y == 0f) return;
		Vector4 clip = panel.finalClipRegion;
		float hx = clip.z * 0.5f, hy = clip.w * 0.5f;
		float left = b.min.x + hx, right = b.max.x - hx;
		float bottom = b.min.y + hy, top = b.max.y - hy;
		if (right < left) right = left;
		if (top < bottom) bottom = top;
		Vector3 delta = Vector3.zero;
		if (canMoveHorizontally) delta.x = clip.x - Mathf.Lerp(left, right, x);
		if (canMoveVertically) delta.y = clip.y - Mathf.Lerp(top, bottom, y);
		MoveRelative(delta);
	}

	/// <summary>Back to the start of the content, by the content pivot.</summary>
	public void ResetPosition()
	{
		Vector2 pv = NGUIMath.GetPivotOffset(contentPivot);
		SetDragAmount(pv.x, 1f - pv.y, false);
	}

	/// <summary>Pulls the content back inside the clip region; true when it moved.</summary>
	public bool RestrictWithinBounds(bool instant)
	{
		if (panel == null) return false;
		Bounds b = bounds;
		Vector3 offset = panel.CalculateConstrainOffset(b.min, b.max);
		if (!canMoveHorizontally) offset.x = 0f;
		if (!canMoveVertically) offset.y = 0f;
		if (offset.sqrMagnitude < 0.1f) return false;
		MoveRelative(offset);
		if (onStoppedMoving != null) onStoppedMoving();
		return true;
	}
}

/// <summary>Scrolls the scroll view above it so a child sits at the clip centre.</summary>
public partial class UICenterOnChild : MonoBehaviour
{
	public delegate void OnCenterCallback(GameObject centeredObject);
	public delegate void OnFinished();

	public OnCenterCallback onCenter;
	public OnFinished onFinished;
	GameObject mCenteredObject;

	public GameObject centeredObject { get { return mCenteredObject; } }

	void OnEnable() { Recenter(); }

	/// <summary>Centres on the child nearest the clip centre.</summary>
	public void Recenter()
	{
		UIScrollView sv = NGUITools.FindInParents<UIScrollView>(gameObject);
		if (sv == null || sv.panel == null) return;
		Transform trans = transform;
		Vector4 clip = sv.panel.finalClipRegion;
		Vector3 center = sv.panel.cachedTransform.TransformPoint(new Vector3(clip.x, clip.y, 0f));
		float min = float.MaxValue;
		Transform closest = null;
		for (int i = 0; i < trans.childCount; ++i)
		{
			Transform t = trans.GetChild(i);
			if (!t.gameObject.activeInHierarchy) continue;
			float d = Vector3.SqrMagnitude(t.position - center);
			if (d < min) { min = d; closest = t; }
		}
		if (closest != null) CenterOn(closest);
	}

	public void CenterOn(Transform target)
	{
		UIScrollView sv = NGUITools.FindInParents<UIScrollView>(gameObject);
		if (target == null || sv == null || sv.panel == null) return;
		Transform panelTrans = sv.panel.cachedTransform;
		Vector4 clip = sv.panel.finalClipRegion;
		Vector3 cp = panelTrans.InverseTransformPoint(target.position);
		Vector3 offset = new Vector3(clip.x, clip.y, 0f) - cp;
		if (!sv.canMoveHorizontally) offset.x = 0f;
		if (!sv.canMoveVertically) offset.y = 0f;
		offset.z = 0f;
		sv.MoveRelative(offset);
		mCenteredObject = target.gameObject;
		if (onCenter != null) onCenter(mCenteredObject);
		if (onFinished != null) onFinished();
	}
}

/// <summary>On click, asks the UICenterOnChild above it to centre on this object.</summary>
public partial class UICenterOnClick : MonoBehaviour
{
	void OnClick()
	{
		UICenterOnChild center = NGUITools.FindInParents<UICenterOnChild>(gameObject);
		if (center != null && center.enabled) center.CenterOn(transform);
	}
}

/// <summary>Keeps a row of children at itemSize steps and tells onInitializeItem which item each shows.</summary>
public partial class UIWrapContent : MonoBehaviour
{
	public delegate void OnInitializeItem(GameObject go, int wrapIndex, int realIndex);

	public int itemSize = 100;
	public bool cullContent = true;
	public int minIndex = 0;
	public int maxIndex = 0;
	public OnInitializeItem onInitializeItem;
	UIScrollView mScroll;

	void Start() { SortBasedOnScrollMovement(); }

	/// <summary>Lays the children out along the scroll direction and initializes each.</summary>
	public void SortBasedOnScrollMovement()
	{
		if (mScroll == null) mScroll = NGUITools.FindInParents<UIScrollView>(gameObject);
		bool horizontal = mScroll == null || mScroll.movement != UIScrollView.Movement.Vertical;
		Transform t = transform;
		for (int i = 0; i < t.childCount; ++i)
		{
			Transform c = t.GetChild(i);
			c.localPosition = horizontal ? new Vector3(i * itemSize, 0f, 0f) : new Vector3(0f, -i * itemSize, 0f);
			if (onInitializeItem != null) onInitializeItem(c.gameObject, i, horizontal ? i : -i);
		}
	}
}

/// <summary>Passes drags on this object to the scroll view above it.</summary>
public partial class UIDragScrollView : MonoBehaviour
{
	public UIScrollView scrollView;

	void OnDrag(Vector2 delta)
	{
		if (scrollView == null) scrollView = NGUITools.FindInParents<UIScrollView>(gameObject);
		if (scrollView == null || !NGUITools.GetActive(scrollView)) return;
		Vector3 d = new Vector3(scrollView.canMoveHorizontally ? delta.x : 0f, scrollView.canMoveVertically ? delta.y : 0f, 0f);
		scrollView.MoveRelative(d);
	}
}

/// <summary>Keeps its object at a side or corner of the container.</summary>
public partial class UIAnchor : MonoBehaviour
{
	public enum Side { BottomLeft, Left, TopLeft, Top, TopRight, Right, BottomRight, Bottom, Center }

	public GameObject container;
	public Side side = Side.Center;
	public Vector2 relativeOffset = Vector2.zero;
}

/// <summary>Fits a camera's viewport to the screen rectangle between two UI corners.</summary>
public partial class UIViewport : MonoBehaviour
{
	public Camera sourceCamera;
	public Transform topLeft;
	public Transform bottomRight;
	public float fullSize = 1f;
	Camera mCam;

	void Start() { mCam = GetComponent<Camera>(); }

	void LateUpdate()
	{
		if (topLeft == null || bottomRight == null || sourceCamera == null || mCam == null) return;
		Vector3 tl = sourceCamera.WorldToScreenPoint(topLeft.position);
		Vector3 br = sourceCamera.WorldToScreenPoint(bottomRight.position);
		Rect rect = new Rect(tl.x / Screen.width, br.y / Screen.height, (br.x - tl.x) / Screen.width, (tl.y - br.y) / Screen.height);
		float size = fullSize * rect.height;
		if (rect != mCam.rect) mCam.rect = rect;
		if (mCam.orthographicSize != size) mCam.orthographicSize = size;
	}
}
