/*
 * Drives one reward node on the weekly task track. It shows the player's weekly score against the
 * node's required score, or a claimed label once the award is taken, and it scales, fades and
 * shifts itself as UpdateShow reports a value. A click asks WeekTaskPanel to center the node, then
 * either requests the award from everydayTaskMgr when the score suffices or opens
 * WeekAwardMsgPanel to preview the rewards. A claim callback and a user-data event keep the labels
 * current; Init subscribes to both and OnDestroy removes both. Layout baselines are cached once so
 * that repeated scaling starts from the original size and position.
 */
using selneRo.DataManager.Others;
using selneRo.GameLogic.Others.PackageSystem;
using selneRo.Project.Assets.Scripts.DataManager;
using selneRo.Project.UIScript;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using cybeZo;

public class WeekTaskItem : MonoBehaviour
{

    /// <summary>
    /// Vertical position of this node in its parent UIPanel's local space, captured by CacheInfo.
    /// It stays 0 if no panel is found.
    /// </summary>
    public float y
    {
        get { return mY;}
        private set { mY = value; }
    }

    private UITexture mTex;
    /// <summary>
    /// Set after the first CacheInfo so that the size and position baselines are captured only
    /// once.
    /// </summary>
    private bool mIsCached = false;
    private float mY;
    private int needScore = 0;
    private bool gainAward = false;

    /// <summary>
    /// Original texture width and height. UpdateShow multiplies these rather than the current size,
    /// so scaling does not compound.
    /// </summary>
    private Vector2 mInitScale = Vector2.zero;
    private Vector3 mInitPos = Vector3.zero;

    /// <summary>
    /// Last value passed to UpdateShow; it is reused as the particle scale when particles are
    /// turned on.
    /// </summary>
    private float mValue;

    private UIPanel mPanel;
    private WeekTaskPanel mWeekPanel;

    private UILabel lbMyScoreNum;
    private UILabel lbNeedScoreNum;

    private ParticleScaler mParticleScaler;
    private GameObject mParticleTag;

    private List<WeekTaskAwardItemData> mAwardItemData = new List<WeekTaskAwardItemData>();

    /// <summary>
    /// Stays -1 until ShowInfo assigns the task ID; claim callbacks for other IDs are ignored.
    /// </summary>
    private int ID = -1;

    private void Awake()
    {
        XDataWeekTaskItem xData = GetComponent<XDataWeekTaskItem>();
        if (xData != null)
        {
            this.enabled = xData.enabled;
            mTex = xData.tex;
            lbMyScoreNum = xData.lbMyScoreNum;
            lbNeedScoreNum = xData.lbNeedScoreNum;
        }

        Init();
    }

    private void Init()
    {
        Transform selfCache = transform;

        // The effect object starts hidden; SetParticle turns it on.
        Transform parent = selfCache.Find("effect");
        if (parent != null)
        {
            mParticleTag = parent.gameObject;

            UITools.SetActive(mParticleTag, false);
        }

        parent = selfCache.Find("effect/GameObject");
        if (parent != null)
        {
            mParticleScaler = parent.GetComponent<ParticleScaler>();
        }

        // Both subscriptions are undone in OnDestroy, so the two lists must stay paired.
        TSingleton<PackageSystem>.GetInstance().everydayTaskMgr.AddGainEverydayWeekTaskAwardListener(GainEverydayWeekTaskAward);
        TSingleton<UserData>.GetInstance().AddEventListener("USER_DATA_UPDATECHARINFO", UpdateUserInfo);

        // Caching in Awake records the layout before any UpdateShow call changes size or position.
        CacheInfo();
    }

    /// <summary>
    /// The award items are replaced, so each call leaves only data.AwardItem in the list.
    /// </summary>
    public void ShowInfo(WeekTaskAwardData data)
    {
        // Same label logic as RefreshInfo, but it reads from data directly because the fields are
        // assigned only afterwards.
        if (!data.getState)
        {
            if (lbMyScoreNum)
            {
                lbMyScoreNum.text = TSingleton<UserData>.GetInstance().charWeekTaskScore.ToString();
            }
            if (lbNeedScoreNum)
            {
                lbNeedScoreNum.gameObject.SetActive(true);
                lbNeedScoreNum.text = string.Format("/{0}", data.needScore);
            }
        }
        else
        {
            if (lbMyScoreNum)
            {
                // Once the award is claimed, string 70 replaces the score and the "/needed" label
                // is hidden.
                lbMyScoreNum.text = UIHelper.getString(70);
            }
            if (lbNeedScoreNum)
            {
                lbNeedScoreNum.gameObject.SetActive(false);
            }
        }

        gainAward = data.getState;
        ID = data.ID;
        needScore = data.needScore;

        mAwardItemData.Clear();
        mAwardItemData.AddRange(data.AwardItem);
    }

    public void UpdateShow(float value)
    {
        mValue = value;
        CacheInfo();

        if (mTex != null)
        {
            // Worked case: a 100x100 baseline with value 1.5 gives a 150x150 texture, alpha 1.0
            // and an x offset of 50. Value 1 keeps the original size at alpha 0.5 with no offset.
            mTex.width = Mathf.CeilToInt(mInitScale.x * value);
            mTex.height = Mathf.CeilToInt(mInitScale.y * value);
            mTex.alpha = value - 0.5f;
        }

        // Only x is changed; y and z come from the cached local position.
        mInitPos.x = (value - 1) * 100;

        // Labels are refreshed only for values above 1.4: 1.5 refreshes them and 1.3 does not.
        if (value > 1.4f)
        {
            RefreshInfo();
        }

        transform.localPosition = mInitPos;
    }

    public void SetParticle(bool actived)
    {
        UITools.SetActive(mParticleTag, actived);

        RefreshInfo();

        // The particle scale is applied at the end of the current frame, not immediately.
        StartCoroutine(DelaySetParticleScale(actived));
    }

    private IEnumerator DelaySetParticleScale(bool bActived)
    {
        yield return new WaitForEndOfFrame();

        if (bActived)
        {
            if (mParticleScaler != null)
            {
                // Uses the last UpdateShow value; turning particles off restores a scale of 1.
                mParticleScaler.particleScale = mValue;
            }
        }
        else
        {
            if (mParticleScaler != null)
            {
                mParticleScaler.particleScale = 1;
            }
        }
    }

    private void CacheInfo()
    {
        // Runs again if the panel reference is lost, and then recaptures the size and position
        // baselines from the current values.
        if (!mIsCached || mPanel == null)
        {
            mPanel = NGUITools.FindInParents<UIPanel>(transform);
            if (mPanel != null)
            {
                y = mPanel.transform.InverseTransformPoint(transform.position).y;
            }
            if (mTex != null)
            {
                mInitScale.x = mTex.width;
                mInitScale.y = mTex.height;
            }
            mInitPos = transform.localPosition;

            mIsCached = true;
        }

        // Looked up separately, so a missing WeekTaskPanel is retried on every call.
        if (mWeekPanel == null)
        {
            mWeekPanel = NGUITools.FindInParents<WeekTaskPanel>(transform);
        }
    }

    void OnClick()
    {
        if (mWeekPanel != null)
        {
            mWeekPanel.OnCenterItem(transform);
        }

        RefreshInfo();

        // A score at or above the requirement sends a claim request for this node's ID. Below it,
        // the node's rewards are previewed with bGain false.
        if (TSingleton<UserData>.GetInstance().charWeekTaskScore >= needScore)
        {
            TSingleton<PackageSystem>.GetInstance().everydayTaskMgr.RequestGetWeekAward(ID);
        }
        else
        {
            PlayerUIManager.UIManager.Instance.GetPanel<WeekAwardMsgPanel>(UIPrefabManager.UIDefine["WeekAwardMsgPanel"], true).Show(mAwardItemData, false);
        }
    }

    private void RefreshInfo()
    {
        if (!gainAward)
        {
            if (lbMyScoreNum)
            {
                lbMyScoreNum.text = TSingleton<UserData>.GetInstance().charWeekTaskScore.ToString();
            }
            if (lbNeedScoreNum)
            {
                lbNeedScoreNum.gameObject.SetActive(true);
                lbNeedScoreNum.text = string.Format("/{0}", needScore);
            }
        }
        else
        {
            if (lbMyScoreNum)
            {
                lbMyScoreNum.text = UIHelper.getString(70);
            }
            if (lbNeedScoreNum)
            {
                lbNeedScoreNum.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Called for every claim. Only the node whose ID matches marks itself claimed and opens
    /// WeekAwardMsgPanel with the manager's gained list and bGain true.
    /// </summary>
    private void GainEverydayWeekTaskAward(int mID)
    {
        if (ID == mID)
        {            
            gainAward = true;
            RefreshInfo();

            PlayerUIManager.UIManager.Instance.GetPanel<WeekAwardMsgPanel>(UIPrefabManager.UIDefine["WeekAwardMsgPanel"], true).Show(TSingleton<PackageSystem>.GetInstance().everydayTaskMgr.GainTaskWeekAwardList, true);
        }
    }

    private void UpdateUserInfo(object sender, EventArgs param)
    {
        if(lbMyScoreNum)
        {
            lbMyScoreNum.text = TSingleton<UserData>.GetInstance().charWeekTaskScore.ToString();
        }
    }

    void OnDestroy()
    {
        TSingleton<PackageSystem>.GetInstance().everydayTaskMgr.RemoveGainEverydayWeekTaskAwardListener(GainEverydayWeekTaskAward);
        TSingleton<UserData>.GetInstance().RemoveEventListener("USER_DATA_UPDATECHARINFO", UpdateUserInfo);
    }
}
