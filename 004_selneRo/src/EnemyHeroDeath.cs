/*
 * Shows an enemy hero's death state: a grayed head icon, a revive countdown label and a radial
 * fill that drains toward zero. InitInfo stores the actor, loads the icon asynchronously and
 * subscribes to its ReliveCD and Alive values. Hide and OnDestroy unsubscribe and clear the actor.
 * The ReliveCD listener writes myMaxTime and myTime, and a coroutine reads them to animate the
 * fill.
 */
using UnityEngine;
using System.Collections;
using selneRo.Project.Assets.Scripts.GameLogic.ConcreteCharactor;
using selneRo.Project.Assets.Scripts.UIDataManager;

public class EnemyHeroDeath : MonoBehaviour
{
    private UITexture heroIcon;
    private UISprite CDSprite;
    private UILabel CDTime;

    private DynamicCharactor m_actor = null;

    //负责CD正确显示的记录变量
    private int myMaxTime = 0;
    /// <summary>
    /// myMaxTime is the largest countdown seen and the fill's denominator. Reset to 0, it lets the
    /// next death start a fresh coroutine.
    /// </summary>
    private int myTime = 0;

    void Awake()
    {
        XDataEnemyHeroDeath xData = GetComponent<XDataEnemyHeroDeath>();
        if (xData != null)
        {
            heroIcon = xData.heroIcon;
            CDTime = xData.CDTime;
            CDSprite = xData.CDSprite;
        }
    }

    public void InitInfo(DynamicCharactor actor)
    {
        if(actor != null)
        {
            m_actor = actor;
            InitCommpoment( );
        }
    }

    //初始化组件
    private void InitCommpoment()
    {
        if (m_actor != null)
        {
            // The texture may arrive later, so the callback checks heroIcon again when it runs.
            HeroPictureManager.Instance.GetHeroHeadTexture2(m_actor.staticData.RoleID, delegate(Texture2D tex)
            {
                if (heroIcon != null)
                {
                    heroIcon.mainTexture = tex;
                }
            });

            if (heroIcon != null)
            {
                heroIcon.Gray = true;
            }

            if (CDSprite != null)
            {
                CDSprite.fillAmount = 1.0f;
            }
            AddListener();
        }
    }

    //添加监听
    private void AddListener()
    {
        m_actor.ReliveCD.AddListener(_ShowMyReliveCD);
        m_actor.Alive.AddListener(_OnMyHeroAliveState);
    }

    //切换到CD显示
    private void _ShowMyReliveCD(int iCur, int iLast)
    {
        // Negative values are ignored. A value at or above myMaxTime starts a new fill coroutine
        // with that duration, and smaller values only update myTime. Example: 10 starts the fill
        // over 10, then 9 and 8 just move myTime.
        if (iCur >= 0)
        {
            if (CDTime != null)
                CDTime.text = iCur.ToString();
            if (iCur >= myMaxTime)
            {
                myMaxTime = iCur;
                myTime = iCur;
                StartCoroutine(_ShowMyReliveCDUI(myMaxTime, 0));
            }
            else
            {
                myTime = iCur;
            }
        }
    }

    //英雄状态改变
    private void _OnMyHeroAliveState(bool bCur, bool bLast)
    {
        // On revival, Hide deactivates the object, which also stops the running fill coroutine.
        if (bCur)
        {
            Hide();
            if (CDTime != null)
            {
                CDTime.text = string.Empty;
                if (CDSprite != null)
                {
                    CDSprite.fillAmount = 0.0f;
                }
            }
        }
        else
        {
            if (heroIcon != null)
            {
                heroIcon.Gray = true;
            }
        }
    }

    /// <summary>
    /// The fill is capped at (myTime+1)/myMaxTime; with a maximum of 10 and myTime 7 the cap is
    /// 0.8. tf snaps down to the cap, otherwise it drains by deltaTime/value per pass, so it moves
    /// smoothly within each second. The loop ends when myTime goes negative, or when the fill hits
    /// exactly 0, which hides the panel.
    /// </summary>
    IEnumerator _ShowMyReliveCDUI(float value , int index)
    {
        float tf = 1.0f;

        while (myTime >= 0)
        {
            float _checkValue = (myTime + 1) * 1.0f / myMaxTime;
            if (tf > _checkValue)
            {
                tf = _checkValue;
            }
            else
            {
                tf -= Time.deltaTime / value;
            }
            yield return new WaitForSeconds(Time.deltaTime);
            if (CDSprite != null)
            {
                CDSprite.fillAmount = tf;
                if (CDSprite.fillAmount == 0.0f)
                {
                    Hide();
                    yield break;
                }
            }
            // If tf reaches exactly 0 while time remains, it is set to myTime, and the next pass
            // clamps it back down to the cap.
            if (myTime > 0)
            {
                if (tf == 0.0f)
                {
                    tf = myTime;
                }
            }
        }
    }

    //移除监听
    private void RemovetListener()
    {
        if(m_actor != null)
        {
            m_actor.ReliveCD.RemoveListener(_ShowMyReliveCD);
            m_actor.Alive.RemoveListener(_OnMyHeroAliveState);
        }
    }

    void OnDestroy()
    {
        RemovetListener();
        m_actor = null;
        myMaxTime = 0;
    }

    /// <summary>
    /// Clears the same state as OnDestroy, then deactivates the object.
    /// </summary>
    private void Hide()
    {
        RemovetListener();
        m_actor = null;
        myMaxTime = 0;
        this.gameObject.SetActive(false);
    }
}
