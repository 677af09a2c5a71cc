/*
 * Drives one rank-tier slot of the player career panel for three modes: honor, god and ladder.
 * Awake copies scene references from an XDataPlayerRankItem on the same object, caches the widget
 * and animation, and loads the player's head icon. The owner passes raw values to SetHonorData,
 * SetGodData or SetLadderData. Each maps the value to this slot's display level through
 * GetItemHonorLevel, hands that level's data to the mode's PlayerRankType, and refreshes whether
 * the icon shows. SwitchType changes mode, either snapping through a Reset method or playing a
 * delayed clip, and ties the panel's onAnimationFinished event to the alpha update.
 */
using System.Collections;
using UnityEngine;
using cybeZo;
using selneRo.Project.Helper;
using selneRo.Project.UIScript;
using selneRo.Project.Assets.Scripts.DataManager;
using selneRo.DataManager.HonorData;

/// <summary>
/// 玩家生涯头像处理脚本
/// </summary>
public class PlayerRankItem : MonoBehaviour
{
    public const int MAX_STAR_COUNT = 3;

    /// <summary>
    /// Slot this item occupies on the panel. It selects the showLevel/type pair in
    /// GetItemHonorLevel, and at max level only the kLeft slot may show the icon.
    /// </summary>
    PlayerRankPositionDefine mRankPosition;
    private GameObject mHonorRankTypeObj;
    private GameObject mGodRankTypeObj;
    private GameObject mLadderRankTypeObj;
    private UITexture mPlayerIcon;
    /// <summary>
    /// Seconds DelayPlayAnimation waits before starting a transition clip.
    /// </summary>
    private float mAnimataionDelayTime;

    /// <summary>排位的类型</summary>
    private PlayerRankType mHonorType;
    /// <summary>完美的类型</summary>
    private PlayerRankType mGodType;
    /// <summary>天梯的类型</summary>
    private PlayerRankType mLadderType;
    /// <summary>排位数据</summary>
    PlayerHonorData mCurrentHonorData = null;
    /// <summary>完美数据</summary>
    PlayerHonorData mCurrentGodData = null;
    /// <summary>天梯数据</summary>
    PlayerHonorData mCurrentLadderData = null;

    /// <summary>当前模式类型</summary>
    PlayerRankTypeDefine mCurrentRankType;
    /// <summary>生涯类型数据</summary>
    PlayerRankPanel mRankPanel;
    /// <summary>Item控件</summary>
    UIWidget mWgt;
    /// <summary>是否有头像</summary>
    bool mIsIconStand = false;
    /// <summary>动画组件</summary>
    Animation mAnimation;
    /// <summary>排位到完美</summary>
    string mHonorToGod = "HonorToGodAnim";
    /// <summary>完美到排位</summary>
    string mGodToHonor = "GodToHonorAnim";

    void Awake()
    {
        // If the sibling component is missing, every reference stays null and the position and
        // delay keep their defaults. The null checks elsewhere then skip the icon, type and
        // animation work.
        XDataPlayerRankItem dataItem = GetComponent<XDataPlayerRankItem>();
        if (dataItem != null)
        {
            // The enabled state is copied from the data component, so a disabled data component
            // leaves this script disabled too.
            this.enabled = dataItem.enabled;
            this.mRankPosition = dataItem.rankPosition;
            this.mHonorRankTypeObj = dataItem.honorRankType;
            this.mGodRankTypeObj = dataItem.godRankType;
            this.mPlayerIcon = dataItem.playerIcon;
            this.mAnimataionDelayTime = dataItem.animataionDelayTime;
            this.mLadderRankTypeObj = dataItem.ladderRankType;
        }

        // Runs after the copy because SetPlayerIcon needs mPlayerIcon to be assigned.
        Init();
    }

    void OnDestroy()
    {
        if (mRankPanel != null)
        {
            // Unsubscribes so the panel no longer calls back into a destroyed item.
            mRankPanel.onAnimationFinished -= OnAnimationFinished;
        }
        mPlayerIcon = null;
    }

    /// <summary>
    /// 初始化
    /// </summary>
    private void Init()
    {
        InitComponent();
        SetPlayerIcon();
    }

    /// <summary>
    /// 初始化组件
    /// </summary>
    private void InitComponent()
    {
        Transform trans = transform;
        mWgt = trans.GetComponent<UIWidget>();
        // Legacy Unity Animation shortcut; it may be null, which DelayPlayAnimation checks before
        // playing.
        mAnimation = trans.animation;
    }

    /// <summary>
    /// 切换类型
    /// </summary>
    /// <param name="type">当前类型</param>
    /// <param name="bAnim">动画</param>
    public void SwitchType(PlayerRankTypeDefine type, bool bAnim)
    {
        if (mRankPanel == null)
        {
            // The panel is looked up lazily on the first switch by walking up the transform
            // hierarchy, then cached.
            mRankPanel = NGUITools.FindInParents<PlayerRankPanel>(transform);
        }

        if (mRankPanel != null)
        {
            // Removing before adding keeps exactly one subscription however often SwitchType is
            // called.
            mRankPanel.onAnimationFinished -= OnAnimationFinished;
            mRankPanel.onAnimationFinished += OnAnimationFinished;
        }

        if (type == PlayerRankTypeDefine.kHonor)
        {
            if (bAnim)
            {
                // Unity cannot start a coroutine on an inactive object, so an inactive item skips
                // the transition entirely.
                if (gameObject.activeSelf)
                {
                    // String-based stop cancels a clip still waiting on its delay, so two quick
                    // switches play only the latest one.
                    StopCoroutine("DelayPlayAnimation");
                    StartCoroutine("DelayPlayAnimation", mGodToHonor);
                }
            }
            else
            {
                ResetHonor();
            }
        }
        else if (type == PlayerRankTypeDefine.kGod)
        {
            if (bAnim)
            {
                if (gameObject.activeSelf)
                {
                    StopCoroutine("DelayPlayAnimation");
                    StartCoroutine("DelayPlayAnimation", mHonorToGod);
                }
            }
            else
            {
                ResetGod();
            }
        }
        else if (type == PlayerRankTypeDefine.kLadder)
        {
            if (bAnim)
            {
                if (gameObject.activeSelf)
                {
                    StopCoroutine("DelayPlayAnimation");
                    StartCoroutine("DelayPlayAnimation", mHonorToGod);
                }
            }
            else
            {
                ResetLadder();
            }
        }

        // The mode is stored before the icon refresh. The Set*Data methods later compare
        // PlayerRankPanel.currentType against this value.
        mCurrentRankType = type;
        SetPlayerIconState(mCurrentRankType);
        if (bAnim)
        {
            // Alpha is applied right away from the new icon state rather than after the clip. The
            // panel event can apply it again when the clip ends.
            OnAnimationFinished();
        }
    }

    /// <summary>
    /// 延迟播放动画
    /// </summary>
    IEnumerator DelayPlayAnimation(string animName)
    {
        yield return new WaitForSeconds(mAnimataionDelayTime);
        if (mAnimation != null)
        {
            UIAnimationHelper.Instance.PlayAnimation(mAnimation, animName, true, 1f);
        }
    }

    public void SetHonorData(int honorValue)
    {
        // The raw value becomes the real level, then this slot's display level, then that level's
        // data. If the data is null, the method logs and returns, leaving the previous data and
        // view unchanged.
        int nLevel = PlayerHonorDataManager.GetInstance().GetLevelByHonorValue(honorValue);
        int nMaxLevel = PlayerHonorDataManager.GetInstance().MaxLevel;
        int nShowLevel = GetItemHonorLevel(nLevel, nMaxLevel);
        PlayerHonorData data = PlayerHonorDataManager.GetInstance().GetLevelData(nShowLevel);

        if (data == null)
        {
            Debug.LogError("The Honor Data is Null!");
            return;
        }

        // The PlayerRankType component is fetched on first use and cached.
        if (mHonorType == null && mHonorRankTypeObj != null)
        {
            mHonorType = mHonorRankTypeObj.GetComponent<PlayerRankType>();
        }

        if (mHonorType != null)
        {
            mHonorType.SetHonorData(data);
        }

        mCurrentHonorData = data;

        // The refresh uses the mode stored by SwitchType. Until SwitchType has run, that mode is
        // the enum's default value.
        if (PlayerRankPanel.currentType == mCurrentRankType)
        {
            SetPlayerIconState(mCurrentRankType);
        }
    }

    public void SetGodData(int godValue)
    {
        // Same pipeline as SetHonorData, using the god level lookup, MaxGodLevel and god level
        // data.
        int nLevel = PlayerHonorDataManager.GetInstance().GetGodLevelByValue(godValue);
        int nMaxLevel = PlayerHonorDataManager.GetInstance().MaxGodLevel;
        int nShowLevel = GetItemHonorLevel(nLevel, nMaxLevel);
        PlayerHonorData data = PlayerHonorDataManager.GetInstance().GetGodDataByLevel(nShowLevel);

        if (data == null)
        {
            Debug.LogError("The God Data is Null!");
            return;
        }

        if (mGodType == null && mGodRankTypeObj != null)
        {
            mGodType = mGodRankTypeObj.GetComponent<PlayerRankType>();
        }

        if (mGodType != null)
        {
            mGodType.SetHonorData(data);
        }

        mCurrentGodData = data;

        if (PlayerRankPanel.currentType == mCurrentRankType)
        {
            SetPlayerIconState(mCurrentRankType);
        }
    }

    // 设置天梯数据
    public void SetLadderData(int value)
    {
        // Same pipeline again, using the ladder lookups and maxLadderLevel.
        int nLevel = PlayerHonorDataManager.GetInstance().GetLadderLevelByValue(value);
        int nMaxLevel = PlayerHonorDataManager.GetInstance().maxLadderLevel;
        int nShowLevel = GetItemHonorLevel(nLevel, nMaxLevel);
        PlayerHonorData data = PlayerHonorDataManager.GetInstance().GetLadderDataByLevel(nShowLevel);

        if (data == null)
        {
            Debug.LogError("The God Data is Null!");
            return;
        }

        if (mLadderType == null && mLadderRankTypeObj != null)
        {
            mLadderType = mLadderRankTypeObj.GetComponent<PlayerRankType>();
        }

        if (mLadderType != null)
        {
            mLadderType.SetHonorData(data);
        }

        mCurrentLadderData = data;

        if (PlayerRankPanel.currentType == mCurrentRankType)
        {
            SetPlayerIconState(mCurrentRankType);
        }
    }

    /// <summary>
    /// 重置成排位
    /// </summary>
    public void ResetHonor()
    {
        // Snaps to honor mode without animation by showing the honor type and hiding the ladder
        // type. None of the Reset methods touch mGodType.
        if (mHonorType != null)
        {
            mHonorType.ResetShow();
        }
        if (mLadderType != null)
        {
            mLadderType.ResetHide();
        }
    }

    /// <summary>
    /// 重置成完美
    /// </summary>
    public void ResetGod()
    {
        // Hides both the honor and the ladder type; no type is shown here.
        if (mHonorType != null)
        {
            mHonorType.ResetHide();
        }
        if (mLadderType != null)
        {
            mLadderType.ResetHide();
        }
    }

    /// <summary>
    /// 重置成天梯
    /// </summary>
    public void ResetLadder()
    {
        // Shows the ladder type and hides the honor type.
        if (mLadderType != null)
        {
            mLadderType.ResetShow();
        }
        if (mHonorType != null)
        {
            mHonorType.ResetHide();
        }
    }

    /// <summary>
    /// 设置玩家头像
    /// </summary>
    public void SetPlayerIcon()
    {
        if (mPlayerIcon != null)
        {
            // The icon is keyed by server id plus the character's head value.
            int nServerid = TSingleton<UserData>.GetInstance().serverId;
            Texture2D iconTexture = PlayerUIManager.UIManager.Instance.GetSummonerIcon(nServerid, TSingleton<UserData>.GetInstance().charHead.ToString());
            // A texture already held by UIManager is used directly; otherwise a request is sent.
            if (null != iconTexture)
            {
                mPlayerIcon.mainTexture = iconTexture;
            }
            else
            {
                // The request names the file with a ".jpg" suffix. The callback ignores its
                // argument and reads the texture from UIManager again. It checks mPlayerIcon
                // because OnDestroy clears it, so a reply that arrives after destruction changes
                // nothing.
                TSingleton<selneRo.RemoteScript.SummonerIconMgr>.GetInstance().requestGetSummonerIcon(nServerid, TSingleton<UserData>.GetInstance().charHead + ".jpg", delegate(object data)
                {
                    Texture2D tempIconTexture = PlayerUIManager.UIManager.Instance.GetSummonerIcon(nServerid, TSingleton<UserData>.GetInstance().charHead.ToString());
                    if (null != tempIconTexture && mPlayerIcon != null)
                    {
                        mPlayerIcon.mainTexture = tempIconTexture;
                    }
                });
            }
        }
    }

    /// <summary>
    /// 设置玩家头像状态
    /// </summary>
    private void SetPlayerIconState(PlayerRankTypeDefine type)
    {
        // When the current mode's data has not been set yet, nothing changes: the icon and
        // mIsIconStand keep their previous values.
        if (type == PlayerRankTypeDefine.kHonor)
        {
            if (mCurrentHonorData != null)
            {
                // Below max level, the icon shows on the slot whose level equals the player's. At
                // max, it shows only on the kLeft slot with that level. Example: max 10, player at
                // 10, left and top slots both at 10: only left shows the icon.
                if (PlayerRankPanel.GetPlayerHonorData().HonorLevel < PlayerHonorDataManager.GetInstance().MaxLevel)
                {
                    if (mCurrentHonorData.HonorLevel == PlayerRankPanel.GetPlayerHonorData().HonorLevel)
                    {
                        if (mPlayerIcon != null)
                            NGUITools.SetActive(mPlayerIcon.cachedGameObject, true);
                        mIsIconStand = true;
                    }
                    else
                    {
                        if (mPlayerIcon != null)
                            NGUITools.SetActive(mPlayerIcon.cachedGameObject, false);
                        mIsIconStand = false;
                    }
                }
                else
                {
                    // 此段判断是为了当荣誉等级为传奇时所做的
                    if (mCurrentHonorData.HonorLevel == PlayerRankPanel.GetPlayerHonorData().HonorLevel
                        && mRankPosition == PlayerRankPositionDefine.kLeft)
                    {
                        if (mPlayerIcon != null)
                            NGUITools.SetActive(mPlayerIcon.cachedGameObject, true);
                        mIsIconStand = true;
                    }
                    else
                    {
                        if (mPlayerIcon != null)
                            NGUITools.SetActive(mPlayerIcon.cachedGameObject, false);
                        mIsIconStand = false;
                    }
                }
            }
        }
   
        else if (type == PlayerRankTypeDefine.kGod)
        {
            // Same rule as the honor branch, using god data and MaxGodLevel.
            if (mCurrentGodData != null)
            {
                if (PlayerRankPanel.GetPlayerGodData().HonorLevel
                    < PlayerHonorDataManager.GetInstance().MaxGodLevel)
                {
                    if (mCurrentGodData.HonorLevel == PlayerRankPanel.GetPlayerGodData().HonorLevel)
                    {
                        if (mPlayerIcon != null)
                            NGUITools.SetActive(mPlayerIcon.cachedGameObject, true);
                        mIsIconStand = true;
                    }
                    else
                    {
                        if (mPlayerIcon != null)
                            NGUITools.SetActive(mPlayerIcon.cachedGameObject, false);
                        mIsIconStand = false;
                    }
                }
                else
                {
                    // 此段判断是为了当荣誉等级为传奇时所做的
                    if (mCurrentGodData.HonorLevel == PlayerRankPanel.GetPlayerGodData().HonorLevel
                        && mRankPosition == PlayerRankPositionDefine.kLeft)
                    {
                        if (mPlayerIcon != null)
                            NGUITools.SetActive(mPlayerIcon.cachedGameObject, true);
                        mIsIconStand = true;
                    }
                    else
                    {
                        if (mPlayerIcon != null)
                            NGUITools.SetActive(mPlayerIcon.cachedGameObject, false);
                        mIsIconStand = false;
                    }
                }
            }
        }
        else if (type == PlayerRankTypeDefine.kLadder)
        {
            if (mCurrentLadderData != null)
            {
                // The ladder branch uses SetIconState, which holds the same rule in shared form.
                SetIconState(PlayerRankPanel.GetPlayerLadderData().HonorLevel,
                             PlayerHonorDataManager.GetInstance().maxLadderLevel,
                             mCurrentLadderData.HonorLevel);
            }
        }
    }

    /// <summary>
    /// 设置icon显示
    /// </summary>
    private void SetIconState(int curLevel, int maxLevel, int itemLevel)
    {
        // Example: curLevel 4, maxLevel 10, itemLevel 4 shows the icon and sets mIsIconStand true.
        // With curLevel 10 equal to maxLevel, a kTop slot at 10 hides the icon because only kLeft
        // qualifies.
        if (curLevel < maxLevel)
        {
            if (itemLevel == curLevel)
            {
                if (mPlayerIcon != null)
                    NGUITools.SetActive(mPlayerIcon.cachedGameObject, true);
                mIsIconStand = true;
            }
            else
            {
                if (mPlayerIcon != null)
                    NGUITools.SetActive(mPlayerIcon.cachedGameObject, false);
                mIsIconStand = false;
            }
        }
        else
        {
            // 此段判断是为了当荣誉等级为传奇时所做的
            if (itemLevel == curLevel
                && mRankPosition == PlayerRankPositionDefine.kLeft)
            {
                if (mPlayerIcon != null)
                    NGUITools.SetActive(mPlayerIcon.cachedGameObject, true);
                mIsIconStand = true;
            }
            else
            {
                if (mPlayerIcon != null)
                    NGUITools.SetActive(mPlayerIcon.cachedGameObject, false);
                mIsIconStand = false;
            }
        }
    }

    /// <summary>
    /// 动画播放完成后的事件
    /// </summary>
    private void OnAnimationFinished()
    {
        if (mWgt != null)
        {
            // The slot holding the icon is fully opaque and every other slot is dimmed to 0.3.
            // mIsIconStand reflects the last SetPlayerIconState or SetIconState call.
            mWgt.alpha = mIsIconStand ? 1 : 0.3f;
        }
    }

    /// <summary>
    /// 获取当前排位的等级
    /// </summary>
    /// <param name="level"> 传进来的真实等级</param>
    /// <param name="maxLevel">当前类型最大等级</param>
    private int GetItemHonorLevel(int level, int maxLevel)
    {
        // Left的赛位永远停留在不满级别
        int showLevel = 0;
        // Each position maps to a showLevel/type pair for PlayerRankPanel.GetHonorLevel, which
        // computes the displayed level from the real level and the maximum. Left, top and right
        // share showLevel 0 with types 1, 2 and 3. Bottom-left and bottom-right use type 1 with
        // showLevel 1 and 2. Any other position passes 0 and 0.
        int type = 0;
        switch (mRankPosition)
        {
            case PlayerRankPositionDefine.kLeft: showLevel = 0; type = 1; break; 
            case PlayerRankPositionDefine.kTop: showLevel = 0; type = 2; break;
            case PlayerRankPositionDefine.kRight: showLevel = 0; type = 3; break;
            case PlayerRankPositionDefine.kBottomLeft: showLevel = 1; type = 1; break;
            case PlayerRankPositionDefine.kBottomRight: showLevel = 2; type = 1; break;
        }

        return PlayerRankPanel.GetHonorLevel(level, showLevel, type, maxLevel);
    }
}
