// Stand-in for EasyTouch 3 (Hedgehog Team): turns the engine stand-in's mouse (first finger) into
// gestures: touch down/up, simple and double tap, swipe start/swipe/end and drag/drag end.
using UnityEngine;

/// <summary>One gesture as handed to the EasyTouch events.</summary>
public partial class Gesture
{
	public int fingerIndex;
	public int touchCount = 1;
	public Vector2 startPosition;
	public Vector2 position;
	public Vector2 deltaPosition;
	public float actionTime;
	public float deltaTime;
	public EasyTouch.SwipeType swipe = EasyTouch.SwipeType.None;
	public float swipeLength;
	public Vector2 swipeVector;
	public float twoFingerDistance;
	public GameObject pickObject;
	public bool isHoverReservedArea;

	/// <summary>Whether the gesture's position lies in rect; a GUI rect counts y from the top.</summary>
	public bool IsInRect(Rect rect, bool guiRect) { return IsPostionInRect(rect, position, guiRect); }

	/// <summary>Whether pos lies in rect; a GUI rect counts y from the top.</summary>
	public bool IsPostionInRect(Rect rect, Vector2 pos, bool guiRect)
	{
		if (guiRect) pos = new Vector2(pos.x, Screen.height - pos.y);
		return rect.Contains(pos);
	}
}

/// <summary>A joystick's state, sent to its receiver as On_JoystickMove and the like.</summary>
public partial class MovingJoystick
{
	public string joystickName;
	public Vector2 joystickAxis;
	public Vector2 joystickValue;
	public MonoBehaviour joystick;
}

/// <summary>Gesture recognizer: one per scene, events are static.</summary>
public partial class EasyTouch : MonoBehaviour
{
	public enum SwipeType { None, Left, Right, Up, Down, Other }

	public delegate void TouchDownHandler(Gesture gesture);
	public delegate void TouchUpHandler(Gesture gesture);
	public delegate void SimpleTapHandler(Gesture gesture);
	public delegate void DoubleTapHandler(Gesture gesture);
	public delegate void SwipeStartHandler(Gesture gesture);
	public delegate void SwipeHandler(Gesture gesture);
	public delegate void SwipeEndHandler(Gesture gesture);
	public delegate void DragHandler(Gesture gesture);
	public delegate void DragEndHandler(Gesture gesture);

	public static event TouchDownHandler On_TouchDown;
	public static event TouchUpHandler On_TouchUp;
	public static event SimpleTapHandler On_SimpleTap;
	public static event DoubleTapHandler On_DoubleTap;
	public static event SwipeStartHandler On_SwipeStart;
	public static event SwipeHandler On_Swipe;
	public static event SwipeEndHandler On_SwipeEnd;
	public static event DragHandler On_Drag;
	public static event DragEndHandler On_DragEnd;

	public static EasyTouch instance;

	public Camera easyTouchCamera;
	public LayerMask pickableLayers;
	public float doubleTapTime = 0.3f;
	public float swipeTolerance = 0.85f;
	public float minSwipeLength = 5f;

	bool mDown;
	bool mSwiping;
	GameObject mPicked;
	float mDownTime;
	float mLastTapTime = -10f;
	Vector2 mStart;
	Vector2 mLast;

	void OnEnable() { instance = this; }
	void OnDestroy() { if (instance == this) instance = null; }

	/// <summary>Drops every listener.</summary>
	public static void ClearEvent()
	{
		On_TouchDown = null; On_TouchUp = null; On_SimpleTap = null; On_DoubleTap = null;
		On_SwipeStart = null; On_Swipe = null; On_SwipeEnd = null; On_Drag = null; On_DragEnd = null;
	}

	Gesture Make(Vector2 pos)
	{
		Gesture g = new Gesture();
		g.fingerIndex = 0;
		g.startPosition = mStart;
		g.position = pos;
		g.deltaPosition = pos - mLast;
		g.actionTime = Time.time - mDownTime;
		g.deltaTime = Time.deltaTime;
		g.pickObject = mPicked;
		Vector2 v = pos - mStart;
		g.swipeVector = v;
		g.swipeLength = v.magnitude;
		g.swipe = GetSwipe(v, swipeTolerance);
		return g;
	}

	/// <summary>Direction of a move: the axis it follows within the tolerance (dot product), else Other.</summary>
	public static SwipeType GetSwipe(Vector2 v, float tolerance)
	{
		if (v.sqrMagnitude < 0.0001f) return SwipeType.None;
		Vector2 n = v.normalized;
		if (Vector2.Dot(n, Vector2.up) >= tolerance) return SwipeType.Up;
		if (Vector2.Dot(n, -Vector2.up) >= tolerance) return SwipeType.Down;
		if (Vector2.Dot(n, Vector2.right) >= tolerance) return SwipeType.Right;
		if (Vector2.Dot(n, -Vector2.right) >= tolerance) return SwipeType.Left;
		return SwipeType.Other;
	}

	GameObject Pick(Vector2 pos)
	{
		Camera cam = easyTouchCamera != null ? easyTouchCamera : Camera.main;
		if (cam == null) return null;
		RaycastHit hit;
		if (Physics.Raycast(cam.ScreenPointToRay(pos), out hit, float.MaxValue, pickableLayers)) return hit.collider.gameObject;
		return null;
	}

	void Update()
	{
		// Reads only the mouse's first button, so touchCount stays 1 and twoFingerDistance stays
		// 0; real EasyTouch reads the device touches and tracks several fingers.
		Vector2 pos = Input.mousePosition;
		if (Input.GetMouseButtonDown(0))
		{
			mDown = true; mSwiping = false;
			mStart = pos; mLast = pos; mDownTime = Time.time;
			mPicked = Pick(pos);
			if (On_TouchDown != null) On_TouchDown(Make(pos));
		}
		else if (mDown && Input.GetMouseButton(0))
		{
			Gesture g = Make(pos);
			// Here a drag on a picked object starts only past minSwipeLength and raises no
			// drag-start event; real EasyTouch raises On_DragStart.
			if (!mSwiping && g.swipeLength > minSwipeLength)
			{
				mSwiping = true;
				if (mPicked == null) { if (On_SwipeStart != null) On_SwipeStart(g); }
			}
			else if (mSwiping && pos != mLast)
			{
				if (mPicked != null) { if (On_Drag != null) On_Drag(g); }
				else if (On_Swipe != null) On_Swipe(g);
			}
			mLast = pos;
		}
		if (mDown && Input.GetMouseButtonUp(0))
		{
			mDown = false;
			Gesture g = Make(pos);
			if (mSwiping) { if (mPicked == null) { if (On_SwipeEnd != null) On_SwipeEnd(g); } else if (On_DragEnd != null) On_DragEnd(g); }
			else if (Time.time - mLastTapTime <= doubleTapTime) { mLastTapTime = -10f; if (On_DoubleTap != null) On_DoubleTap(g); }
			else { mLastTapTime = Time.time; if (On_SimpleTap != null) On_SimpleTap(g); }
			if (On_TouchUp != null) On_TouchUp(g);
		}
	}
}
