/*
 * Runs the in-battle term-word picker: a swipe in the lower-right screen area moves a select
 * button and a line to it, and each BattleTermWordItem compares its own direction against that
 * button. Setup waits one frame in DelayInitComponent before fetching the item components and the
 * target line. InitData then aims every item at the select button and clears the shared angle
 * table, and Show repeats InitData. The static fields carry state between the panel and its items,
 * so they outlive any one panel and are cleared on destroy.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using cybeZo;
using selneRo.Project.Assets.Scripts.LevelScript.LevelConfig;

//战中术语界面
public class BattleTermWordPanel : NGUIBasePanel
{
	private const int MAX_BUTTON_NUM = 5;
    GameObject objSelectButton;
	[SerializeField]
    GameObject[] objTermButton = new GameObject[MAX_BUTTON_NUM];
    GameObject objTargetLine;
    
    public static TermWordType selectTermWordType = TermWordType.EM_TYPE_NORMAL;
	TermWordType mtermWordType;
    public static bool canSelectTarget = true;

    /// <summary>
    /// Holds the latest angle for each item, keyed by the item's TermWordType cast to int; each
    /// item writes its own entry every frame.
    /// </summary>
    public static Dictionary<int, float> mItemAngle = new Dictionary<int, float>();

    ScreenTargetLine targetLine;
    Camera uiCamera;
    BattleTermWordItem[] battleTermWordItem = new BattleTermWordItem[MAX_BUTTON_NUM];

	bool mInit = false;
    Vector3 touchPosition = Vector3.zero;
    Vector3 lastTouchPosition = Vector3.zero;
    bool canGetPosition = true;

    protected override void Awake()
    {
        XDataBattleTermWordPanel studyGainPanel = this.GetComponent<XDataBattleTermWordPanel>();
        if (studyGainPanel != null)
        {
            this.enabled = studyGainPanel.enabled;

            objSelectButton = studyGainPanel.objSelectButton;
            objTermButton = studyGainPanel.objTermButton;
            for (int i = 0; i < studyGainPanel.objTermButton.Length; i++)
            {
                objTermButton[i] = studyGainPanel.objTermButton[i];
            }
            objTargetLine = studyGainPanel.objTargetLine;

            Init();
        }

        base.Awake();
    }

    void Init()
    {
        StartCoroutine("DelayInitComponent");
    }

	override public void Show()
    {
        InitData();
        base.Show();

    }

    override public bool Hide()
    {
        return base.Hide();
    }

	protected override void OnDestroy()
	{
        mItemAngle.Clear();

        RemoveListener();
        base.OnDestroy();
	}

    IEnumerator DelayInitComponent()
    {
        yield return new WaitForEndOfFrame();

        for (int i = 0; i < objTermButton.Length; i++)
        {
            battleTermWordItem[i] = objTermButton[i].GetComponent<BattleTermWordItem>();
        }

        targetLine = objTargetLine.GetComponent<ScreenTargetLine>();

        InitData();
        InitListener();
    }

    void InitData()
    {
        // InitData locks selection; RestData is where it is set back to true, together with a
        // normal selection.
        canSelectTarget = false;
        if (uiCamera == null)
        {
            uiCamera = NGUITools.FindCameraForLayer(this.gameObject.layer);
        }
        mInit = true;

        for (int i = 0; i < objTermButton.Length; i++)
        {
            battleTermWordItem[i].SetTargetTrans(objSelectButton.transform);
        }

        mItemAngle.Clear();
    }

	void InitListener()
	{
        TSingleton<LevelInfoManager>.GetInstance().m_BattleStarted.AddListener(new UnityEngine.Events.UnityAction<bool, bool>(_OnBattleStartStateChanged));
        EasyTouch.On_Swipe += new EasyTouch.SwipeHandler(On_Swipe);
	}

	void RemoveListener()
	{
        // A new delegate over the same method and instance compares equal to the old one, so this
        // removes the listener added in InitListener.
        TSingleton<LevelInfoManager>.GetInstance().m_BattleStarted.RemoveListener(new UnityEngine.Events.UnityAction<bool, bool>(_OnBattleStartStateChanged));
        EasyTouch.On_Swipe -= new EasyTouch.SwipeHandler(On_Swipe);
	}

	void On_Swipe(Gesture gesture)
    {
        if (IsPosInRightArea(gesture.position))
        {
            touchPosition = GetScreenPosition(gesture.position);
            // z is forced to 0 so the button stays on the UI plane, whatever depth
            // ScreenToWorldPoint returns.
            objSelectButton.transform.position = new Vector3(touchPosition.x, touchPosition.y, 0);
            targetLine.SetTargetWorldPos(objSelectButton.transform.position);
        }
	}

    Vector3 GetScreenPosition(Vector3 pos)
    {
        if (null == uiCamera)
            return Vector3.zero;
        pos = uiCamera.ScreenToWorldPoint(pos);
        return pos;
    }

    void _OnBattleStartStateChanged(bool cur, bool last)
    {
        if (cur)
        {
            if (uiCamera == null)
            {
                uiCamera = NGUITools.FindCameraForLayer(this.gameObject.layer);
            }
        }
    }

	void RestData()
	{
        selectTermWordType = TermWordType.EM_TYPE_NORMAL;
        canSelectTarget = true;
	}

    bool IsPosInRightArea(Vector3 pos)
    {
        // The rect is given top-down, starting 60% across and 35% down and spanning the rest of
        // both axes. Example on 1920x1080: after IsInRect flips it, x runs from 1152 to 1920 and y
        // from 0 to 702 in bottom-up screen coordinates, which is the lower-right area.
        if (!IsInRect(new Rect(Screen.width * 0.6f, Screen.height * 0.35f, Screen.width * 0.4f, Screen.height * 0.65f), pos))
            return false;

        return true;
    }

    bool IsInRect(Rect rect, Vector3 Pos)
    {
        // Converts a rect with a top-left origin to the bottom-left origin of Unity screen
        // positions by mirroring y about the screen height.
        rect = new Rect(rect.x, Screen.height - rect.y - rect.height, rect.width, rect.height);
        return rect.Contains(Pos);
    }
}
