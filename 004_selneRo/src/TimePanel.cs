/*
 * Shows a countdown bar above a character's head. It hides itself when the head bone or the
 * HPFollowTarget is missing. Init resets the bar to full, sets the skill description, raises
 * widget depths and copies the gray state. Update then drains the bar over the given time and
 * toggles the "frame" child every five seconds.
 */
using UnityEngine;
using selneRo.Project.Assets.Scripts.GameLogic.ConcreteCharactor;
using selneRo.Project.Assets.Scripts.DataManager;
using selneRo.Project.UIScript;
using galvaTra.Audio;
using cybeZo;

/// <summary>
/// 暴走倒计时
/// </summary>
public class TimePanel : NGUIBasePanel
{
    public UILabel m_Des;
    public UISprite unitOne;

    UIWidget[] uiWidgets;


    /// <summary>
    /// Added to every child widget's depth on each Init call, so repeated Init calls keep raising
    /// it.
    /// </summary>
    private int _depthAdd = 10;

    UISlider uislider;
    private float m_Time;

    private float m_MaxTime;

    private Transform m_Obj;

    private float m_cdTime = 1f;

    /// <summary>
    /// The seconds left before the frame child next toggles.
    /// </summary>
    float m_descdt = 5f;

    bool m_objflag = false;
    void Start()
    {

    }

    /// <summary>
    /// The time argument is in milliseconds.
    /// </summary>
    public void Init(GameObject actor, int time, int skillid)
    {
        HPFollowTarget follow = GetComponent<HPFollowTarget>();
        Transform act = actor.transform.Find("Dummy_root/Dummy_head");
        if (act == null || follow == null)
        {
            gameObject.SetActive(false);
            return;
        }
        follow.target = act;
        gameObject.transform.localPosition = new Vector3(0, 2000, 0);
        // Caches all child widgets, including inactive ones, on the first Init only.
        if (uiWidgets == null)
            uiWidgets = GetComponentsInChildren<UIWidget>(true);
        m_Time = Time.time;
        // For example, time 8000 gives an 8 second countdown.
        m_MaxTime = time / 1000f;
        m_descdt = 5f;
        m_cdTime = 1;
        uislider = GetWidget<UISlider>("TSlider");
        m_Obj = this.transform.FindChild("frame");
        if (uislider != null)
        {
            uislider.value = 1;
            if (m_Des != null)
            {
                evvaRa.Skill.SkillModel skmodel = TSingleton<SkillDataManager>.GetInstance().GetSkillModel(skillid, -1);
                if (skmodel != null) {
                    m_Des.text = skmodel.Desc;
                }
            }
        }
        if (m_Obj != null)
        {
            m_Obj.gameObject.SetActive(m_objflag);
        }
        foreach (var uiwidget in uiWidgets)
        {
            uiwidget.depth += _depthAdd;
            uiwidget.enabled = true;
            uiwidget.Gray = HPRoot.Gray;
        }
    }

    void OnEnable()
    {

    }
    protected override void OnDestroy()
    {
        base.OnDestroy();
    }

    void Update()
    {
        // A panel whose transform has lost its parent is deactivated.
        if (_cachedTransform && _cachedTransform.parent == null && gameObject.activeSelf)
        {
            gameObject.SetActive(false);
        }
        m_cdTime -= Time.deltaTime;
        m_descdt -= Time.deltaTime;

        if (uislider != null)
        {
            // The bar falls linearly from 1. With an 8 second countdown, 2 seconds in gives 1 -
            // 2/8 = 0.75. It never drops below 0.02, so a sliver always remains.
            float value = 1 - (Time.time - m_Time) / m_MaxTime;
            uislider.value =  value > 0.02f ? value:0.02f;
        }

        // Every 5 seconds the frame child flips, and the sound plays only when it becomes visible.
        if (m_Obj != null && m_descdt < 0f)
        {
            m_objflag = !m_objflag;
            m_Obj.gameObject.SetActive(m_objflag);
            if (m_objflag)
                Playaudio(6057);
            m_descdt = 5f;
        }
    }

    private void SetStarLevel(int star)
    {
    }

    private void Playaudio(int id)
    {
        if (BvEventProcess.Instance.CurActiveHero != null)
            TSingleton<AudioController>.GetInstance().PlayAudio(id, BvEventProcess.Instance.CurActiveHero.audio);
    }

    protected override void Awake()
    {
        // Values from XDataTimePanel replace the serialized fields before base.Awake runs.
        XDataTimePanel dataComponent = GetComponent<XDataTimePanel>();
        if (dataComponent != null)
        {
            this.enabled = dataComponent.enabled;
            unitOne = dataComponent.unitOne;
            m_Des = dataComponent.m_Des;
        }

        base.Awake();
    }
}
