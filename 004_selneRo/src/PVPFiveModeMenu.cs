/*
 * Drives a 5v5 entry in the battle-mode menu. On Awake it copies its settings and effect list from
 * an XDataPVPFiveModeMenu component on the same object and turns on one randomly chosen effect. It
 * then computes how many more battles are needed to unlock the mode, greys the background and
 * shows the lock when that count is above zero, and loads the background texture and an effect
 * prefab. A click, or the newcomer teaching step, passes the lock and device-score checks and then
 * fires the static OnButtonClick action; it does not set any combat data itself. Teaching
 * listeners are added in Awake and removed in OnDestroy.
 */
using UnityEngine;
using cybeZo;
using selneRo.Project.Assets.Scripts.DataManager.Combat;
using selneRo.GameLogic.UILogic.GameHallLogic;
using selneRo.Project.UIScript;
using selneRo.Project.Assets.Scripts.DataManager;
using selneRo.GameLogic.UILogic;

public class PVPFiveModeMenu : BaseBattleMode
{
    #region 挂载
    /// <summary>
    /// Candidate effect objects; InitComponent activates one of them at random and deactivates the
    /// rest.
    /// </summary>
    GameObject[] efffect5v5;
    #endregion

    private Transform particleRoot;
    private CombatMapMode mMapMode;
    private CombatPlayerNumberMode mPlayerNum;
    private ModePanel mModePanel;
    /// <summary>
    /// Battles still needed before this mode unlocks, set by ShowState; any value above zero keeps
    /// the entry locked and makes OnClick stop early.
    /// </summary>
    private int mNeedBattleTime;
    private bool mIsActived;
    private int randomNum;
    /// <summary>
    /// Static, so one handler is shared by every instance; Start5V5 invokes it only when something
    /// has subscribed, and with no subscriber a click has no further effect.
    /// </summary>
    public static UnityEngine.Events.UnityAction OnButtonClick;

    protected override void Awake()
    {
        base.Awake();

        XDataPVPFiveModeMenu dataMode = GetComponent<XDataPVPFiveModeMenu>();
        if ( dataMode != null )
        {
            // Copies the data component's enabled flag, so a disabled data component leaves this
            // behaviour disabled too; without the data component, map mode, player number and
            // effects keep their defaults.
            this.enabled = dataMode.enabled;
            this.mMapMode = dataMode.mapMode;
            this.mPlayerNum = dataMode.playerNum;
            efffect5v5 = dataMode.efffect5v5;
            int iNum = dataMode.efffect5v5.Length;
            // A new array is filled with the same elements, so writing to this array's slots later
            // does not touch the data component's array.
            efffect5v5 = new GameObject[iNum];
            for (int iIndex = 0; iIndex < iNum; iIndex++) 
            {
                efffect5v5[iIndex] = dataMode.efffect5v5[iIndex];
            }
        }
        addNewTeachEvent();
        Init();
    }
    #region 初始化
    // 初始化
    private void Init()
    {
        InitComponent();
        ShowState();
        // Runs after InitComponent because the effect clone is parented under particleRoot, which
        // InitComponent looks up, and after ShowState, which finds the background the base class left
        // unassigned.
        DynamicLoadBackground();
    }
    private void InitComponent()
    {
        if (mModePanel == null)
        {
            mModePanel = GetModePanel();
        }
        if (efffect5v5 != null)
        {
            // Random.Range with int bounds excludes the upper bound, so randomNum lies in
            // 0..Length-1; with three effects and randomNum 1, effect 1 is shown and effects 0 and
            // 2 are hidden. An empty array gives 0 and the loop does nothing.
            randomNum = Random.Range(0, efffect5v5.Length);
            for (int i = 0; i < efffect5v5.Length; i++)
            {
                if (randomNum == i)
                {
                    // Slots holding null or destroyed objects are skipped instead of throwing.
                    if (efffect5v5[randomNum])
                    {
                        efffect5v5[randomNum].SetActive(true);
                    }
                }
                else
                {
                    if (efffect5v5[i])
                    {
                        efffect5v5[i].SetActive(false);
                    }
                }
            }
        }
        // Null when there is no child named Effect, in which case DynamicLoadBackground creates no
        // effect clone.
        particleRoot = this.transform.Find("Effect");
    }

    /// <summary>
    /// Confirm callback of the device-score prompt in OnClick; it goes straight to the start
    /// without repeating the checks.
    /// </summary>
    void OnClickEnter() 
    {
        Start5V5();
    }
    void Start5V5()
    {
        SetMode();
    }




    #endregion

    #region 按钮事件
    // 开始按钮

    private void OnClick()
    {
        // Locked: shows UI string 1170 with the remaining battle count substituted, for example 3
        // when three more battles are needed, and stops.
        if (mNeedBattleTime > 0)
        {
            string info = UIStringHelper.GetUIStringInfo(1170);
            info = string.Format(info, mNeedBattleTime);
            PlayerUIManager.UIManager.Instance.GetPanel<MessageOKPanel>(UIPrefabManager.UIDefine["MessageOKPanel"]).ShowMessage(info, MessageTipType.Long);
            return;
        }
        // When the device score check fails, the player gets a check message whose confirm
        // callback is OnClickEnter; null is passed as the other callback.
        if (false == ThirdPtfMgr.Instance.CheckDeviceScore())
        {
            PlayerUIManager.UIManager.Instance.GetPanel<MessageCheckPanel>(UIPrefabManager.UIDefine["MessageCheckPanel"]).ShowMessage(
                UIStringHelper.GetUIStringInfo(4506),
                OnClickEnter,
                null,
                MessageTipType.Default);
            return;
        }
        Start5V5();
    }
    #endregion
    #region 方法
    // 设置模式
    private void SetMode()
    {
        if (OnButtonClick != null)
        {
            OnButtonClick();
        }
    }
    // 显示状态
    private void ShowState()
    {
        // GetRelieveNeedBattleTime combines this entry's map mode, the inherited teamMode and the
        // player's battle count; the one result drives both the grey tint and the lock icon, so
        // both follow the same threshold.
        mNeedBattleTime = GetRelieveNeedBattleTime(mMapMode, teamMode, TSingleton<UserData>.GetInstance().charBattleTimes);
        if (backgroundTex == null)
        {
            Transform t = this.transform.FindChild("Background");
            if (t != null)
            {
                backgroundTex = t.GetComponent<UITexture>();
            }
        }
        if (backgroundTex != null)
        {
            backgroundTex.Gray = mNeedBattleTime > 0;
        }
        if (lockObject != null)
        {
            NGUITools.SetActive(lockObject, mNeedBattleTime > 0);
        }
    }

    private void DynamicLoadBackground()
    {
        if (backgroundTex != null)
        {
            // Both paths sit in the same folder: one is the background texture and the other is
            // the effect prefab.
            string resourcePath = string.Format("UpdateUITexture/ModePanel/image_5v5");
            string pathEffect = string.Format("UpdateUITexture/ModePanel/Effect_5v5");
            // In asset-bundle or light-update builds the folder's bundle is requested through
            // LoadCacheAb and everything is assigned inside the callback; the return keeps the
            // direct-load path below from also running.
            if (FS.IS_AB || FS.IS_LitUpdate)
            {
                string abPath = "UpdateUITexture/ModePanel";
                AbMgr.AbResMgr.Instance().LoadCacheAb(abPath, (ab) =>
                {

                    // A null bundle leaves the current texture in place and creates no effect.
                    if (ab != null)
                    {
                        Texture2D tex = (Texture2D)FS.LoadFromAssetBundle(ab, resourcePath);
                        backgroundTex.mainTexture = tex;
                        UnityEngine.GameObject goEffect = FS.LoadFromAssetBundle(ab, pathEffect) as UnityEngine.GameObject;
                        if (null != goEffect && particleRoot)
                        {
                            GameObject cloned1 = UnityEngine.GameObject.Instantiate(goEffect) as UnityEngine.GameObject;
                            // The clone is parented under particleRoot with zero local position
                            // and unit scale, so it sits at the entry's Effect child.
                            cloned1.transform.parent = particleRoot;
                            cloned1.transform.localPosition = Vector3.zero;
                            cloned1.transform.rotation = new Quaternion(0f, 0f, 0f, 0f);
                            cloned1.transform.localScale = Vector3.one;
                        }
                    }
                });
                return;
            }

            // Without bundles, LoadFromAssetBundle is called with a null bundle, followed by the
            // same assignments as in the callback.
            Texture2D tex2 = (Texture2D)FS.LoadFromAssetBundle(null, resourcePath);
            backgroundTex.mainTexture = tex2;
            UnityEngine.GameObject goEffect2 = FS.LoadFromAssetBundle(null, pathEffect) as UnityEngine.GameObject;
            if (null != goEffect2 && particleRoot)
            {
                GameObject cloned = UnityEngine.GameObject.Instantiate(goEffect2) as UnityEngine.GameObject;
                cloned.transform.parent = particleRoot;
                cloned.transform.localPosition = Vector3.zero;
                cloned.transform.rotation = new Quaternion(0f, 0f, 0f, 0f);
                cloned.transform.localScale = Vector3.one;
            }
        }
    }
   
    #endregion
   void OnDestroy() {
       removeNewTeachEvent();
    }
   /// <summary>
   /// Listeners are added only while the newcomer teaching has not ended; one event highlights this
   /// entry and the other presses it.
   /// </summary>
   private void addNewTeachEvent() {
       if (!TSingleton<NewComerSystem>.GetInstance().TeachIsEnd)
       {
           TSingleton<NewComerSystem>.GetInstance().AddEventListener(NewComerSystem.NewComerTeachEventType.teachPVPFiveModeButton, getButton);
           TSingleton<NewComerSystem>.GetInstance().AddEventListener(NewComerSystem.NewComerTeachEventType.teachPVPFiveModeClick, clickButton);
       }
   }
   /// <summary>
   /// Uses the same event types and handler delegates as addNewTeachEvent, so the matching
   /// listeners are the ones removed.
   /// </summary>
   private void removeNewTeachEvent()
   {
       if (!TSingleton<NewComerSystem>.GetInstance().TeachIsEnd)
       {
           TSingleton<NewComerSystem>.GetInstance().RemoveEventListener(NewComerSystem.NewComerTeachEventType.teachPVPFiveModeButton, getButton);
           TSingleton<NewComerSystem>.GetInstance().RemoveEventListener(NewComerSystem.NewComerTeachEventType.teachPVPFiveModeClick, clickButton);
       }
   }
   /// <summary>
   /// Teaching step that presses the entry: clears the teach panel's targets, runs the normal
   /// OnClick checks and marks the current step finished whether or not the click got past them.
   /// </summary>
   private void clickButton(object obj) {
       NewComerTeachPanel tempPanel = PlayerUIManager.UIManager.Instance.GetPanelWithType<NewComerTeachPanel>();
       tempPanel.TargetButton = null;
       tempPanel.TargetButtonSourceParent = null;
       OnClick();
       TSingleton<NewComerSystem>.GetInstance().CurStepIsFinsh = true;
   }
   /// <summary>
   /// Teaching step that highlights the entry: shows its Arrow child and makes this object the
   /// teach panel's target button. Unlike the 3v3 entry, this one is not reparented.
   /// </summary>
   private void getButton(object obj) {
       NewComerTeachPanel tempPanel = PlayerUIManager.UIManager.Instance.GetPanelWithType<NewComerTeachPanel>();
       gameObject.transform.Find("Arrow").gameObject.SetActive(true);
       tempPanel.TargetButton = this.gameObject; 
   }
}
