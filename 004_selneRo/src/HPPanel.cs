/*
 * Draws a health bar above one character: it follows the character's head and shows health with
 * shield, mana or XP, hero experience, level, name, country flag and star rating. Init binds a
 * character, and ResetPanel unbinds it before the panel goes back to the pool. Listeners
 * registered on the character's dynamic data refresh the bars. Each binding raises the depth of
 * every cached widget by _depthAdd. When the FireHP setting is on, heroes also get a second
 * "HP_state2" layout, and showing it adds 2500 or 4000 more depth. The fields hasReset, bHasShow2
 * and _ResetMainAcotrDepth record which of these offsets are applied, so Init and ResetPanel
 * subtract each one exactly once. Update polls the enemy marker, the T slider, the shield width
 * and a deferred 400-depth bump for the main hero.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using cybeZo;
using selneRo.Project.Assets.Scripts.GameLogic.ConcreteCharactor;
using selneRo.Project.Assets.Scripts.LevelScript.LevelConfig;
using selneRo.Project.Assets.Scripts.DataManager;
using selneRo.GameLogic.Others;
using selneRo.GameLogic.BattleTeachSystem;
using selneRo.Project.Assets.Scripts.DataManager.Combat;
using selneRo.RemoteScript.DataMgr;
using evvaRa.Charactor;
using selneRo.Project.Assets.Scripts.GameLogic.Helper;
using selneRo.Project.Assets.Scripts.LevelScript.LevelUtility;
using selneRo.Project.UIScript;
using selneRo.Project.Assets.Scripts.DataManager.Actor;

public class HPPanel : NGUIBasePanel 
{
	/// <summary>
	/// The character currently bound, or null while the panel is pooled. Every listener in
	/// AddListener is registered on this object, so RemoveListener must run before it is replaced
	/// or cleared.
	/// </summary>
	public DynamicCharactor m_actor;
    public UISlider m_HPSlider;
    public UISlider m_MPSlider;
    public UISlider m_EXPSlider;
    /// <summary>
    /// Driven every frame in Update from the bound character's Life divided by MaxLife.
    /// </summary>
    public UISlider m_TSlider;

    UISprite m_ExpFore;

    UILabel m_Name;
    public UILabel m_Level;

    /// <summary>
    /// Tile sprites that draw tick marks on the health bar. updateBlood sets TileWidth to OneHP /
    /// bloodTotal, so with OneHP 100 and bloodTotal 2000 each tile spans 0.05 of the bar, which is
    /// one tick per 100 health.
    /// </summary>
    public UISprite unitOne;
    public UISprite unitTwo;

    public float OneHP = 100;
    public float TwoHP = 1000;
    /// <summary>
    /// Cached on the first Init with inactive children included. Every depth shift in this class
    /// (Init, ResetPanel, Update, updateLockedCount) walks this same array, so the amounts added
    /// and subtracted stay matched.
    /// </summary>
    private UIWidget[] uiWidgets = null;

    //是否已经Reset过，用做深度重置
    private bool hasReset = true;

    /// <summary>
    /// Per-character depth offset that Init adds to every widget: InstanceID * 10, plus 200 for
    /// heroes on the front team. Only hero bindings assign it; other bindings keep the previous
    /// value. ResetPanel and the undo step in Init subtract the same value, and hasReset records
    /// whether it is currently applied.
    /// </summary>
    private int _depthAdd = 0;

    //护盾条
    private UISprite m_HPSheild;
    /// <summary>
    /// Child named "Enmity", looked up once in Init. TargetChange shows it while the bound
    /// character's current enemy is the main hero.
    /// </summary>
    private Transform m_Enmity;

    void Start()
    {
        // Disables the panel's collider when one is present.
        if (collider != null)
        {
            collider.enabled = false;
        }

        TSingleton<LevelInfoManager>.GetInstance().m_BattleStarted.AddListener(OnBattleStateChange);

        // Removing before adding keeps a single registration even if this runs more than once for
        // the same panel.
        TSingleton<LevelEventManager>.GetInstance().RemoveEventListener(LevelEventDefine.SHIELD_POOL_CHANGE, OnSheildChange);
        TSingleton<LevelEventManager>.GetInstance().AddEventListener(LevelEventDefine.SHIELD_POOL_CHANGE, OnSheildChange);

        //实验性功能
        float fireHPValue = TSingleton<SystemSettingManager>.GetInstance().GetSettingValue(SettingDefine.FireHP);
        // Any FireHP setting value above zero turns on the second hero layout, the LockedCount
        // listener and the extra depth offsets that go with it.
        bFireMask = fireHPValue > 0 ? true : false;
    }

    /// <summary>
    /// Set by Init for front-team heroes and copied from XDataHPPanel in Awake. While it is true,
    /// Update waits for a non-negative main hero ID, adds 400 depth if this panel's actor is the
    /// main hero, and then clears it. ResetPanel and Init subtract that 400 only when the flag is
    /// already false, which means the bump was applied.
    /// </summary>
    public bool _ResetMainAcotrDepth = false;

    protected override void OnDestroy()
    {
        // The teach callback is removed only under the same hero and teach-state condition
        // AddListener used to add it.
        if (m_actor != null && m_actor.staticData != null && m_actor.staticData.RoleType == CharactorDataDefine.EACTORROLETYPE.EROLETYPE_HERO && (int)TSingleton<BattleTeachSys>.GetInstance().CurBattleTeachState.Value == (int)BattleTeachBaseOp.TeachState.BATTLE)
            BattleTeachBaseOp.RemoveBattleTeachCallback(BattleTeachStep);

        TSingleton<LevelInfoManager>.GetInstance().m_BattleStarted.RemoveListener(OnBattleStateChange);
        // Must run before m_actor is cleared, because it unregisters from that actor's data.
        RemoveListener();
        base.OnDestroy();
        m_actor = null;
    }

    /// <summary>
    /// One-shot handler: the first time the battle-started value turns true, it unsubscribes itself
    /// and colours the experience bar, because the enemy hero list is complete by then.
    /// </summary>
    private void OnBattleStateChange(bool cur, bool last)
    {
        if (cur)
        {
            TSingleton<LevelInfoManager>.GetInstance().m_BattleStarted.RemoveListener(OnBattleStateChange);
            InitExpForegroundColor();
        }
    }

    /// <summary>
    /// The shield pool event is level-wide, so the sender is matched against this panel's actor and
    /// other characters are ignored.
    /// </summary>
    private void OnSheildChange(object sender, System.EventArgs arg)
    {
        DynamicCharactor changeSheildActor = sender as DynamicCharactor;
        if (null == changeSheildActor || null == m_actor)
        {
            return;
        }
        if (changeSheildActor != m_actor)
        {
            return;
        }
        // updateBlood ignores its arguments and re-reads blood, total and shield, so zeros are
        // passed here.
        updateBlood(0, 0);
    }

    //重置到对象未注册值，动态池时的数值状态
    public void ResetPanel()
    {
        // After this, Init treats the widget depths as carrying no offset and skips its own undo
        // step.
        hasReset = true;
        RemoveListener();
        // The total to subtract is _depthAdd, plus the second-layout offset if it is shown, plus
        // 400 if the main-hero bump was applied. Example: an enemy hero with InstanceID 2 and the
        // second layout shown gives 20 + 4000 = 4020.
        int depthAdd = this._depthAdd;
        if (m_actor != null && m_actor.staticData.ShowRoleType == 0)
        {
            if(bHasShow2 && bFireMask)
            {
                // Deactive
                this.transform.FindChild("Root/HP_state2").gameObject.SetActive(false);

                bHasShow2 = false;
                //restore depth
                int f = 2500;
                if (m_actor.TeamID != TSingleton<LevelInfoManager>.GetInstance().PlayerTeamID)
                {
                    f = 4000;
                }
                depthAdd += f;
            }

            // A false flag on the main hero means Update already added its 400, so that amount is
            // removed here too.
            if (this._ResetMainAcotrDepth == false && m_actor.InstanceID == TSingleton<LevelInfoManager>.GetInstance().GetMainHeroID())
            {
                depthAdd += 400;
            }
        }

        // Clearing the actor after RemoveListener leaves the panel with no references into the
        // character, and detaching it removes the panel from its UI parent.
        m_actor = null;
        if (gameObject != null && gameObject.transform != null && gameObject.transform.parent != null)
        {
            gameObject.transform.parent = null;
        }

        // Widgets are disabled and their depths restored. The panel is deactivated only when the
        // widget array exists, which means Init has run at least once.
        if (uiWidgets != null)
        {
            
            foreach (UIWidget temp in uiWidgets)
            {
                if (temp != null)
                {
                    temp.enabled = false;
                    temp.depth -= depthAdd;
                }
            }
            
            if (gameObject != null)
            {
                gameObject.SetActive(false);
            }
            
        }
    }

    /// <summary>
    /// Observer-mode hero colouring by fixed team IDs: team 1 gets the blue bar and team 2 the red
    /// one, on both layouts. Any other team ID keeps the current sprite.
    /// </summary>
    void SetHPSliderColor()
    {
        if (m_actor != null)
        {
            if (m_actor.TeamID == 1)
            {
                (m_HPSlider.foregroundWidget as UISprite).spriteName = "ObBlUEBar";
                if(m_HPSlider2 != null)
                {
                    (m_HPSlider2.foregroundWidget as UISprite).spriteName = "ObBlUEBar";
                }
            }
            if (m_actor.TeamID == 2)
            {
                (m_HPSlider.foregroundWidget as UISprite).spriteName = "ObRedBar";
                if (m_HPSlider2 != null)
                {
                    (m_HPSlider2.foregroundWidget as UISprite).spriteName = "ObRedBar";
                }
            }
        }
    }

    /// <summary>
    /// Observer-mode soldier colouring with the small bar sprites, on the primary slider only. Team
    /// IDs other than 1 and 2 are left unchanged.
    /// </summary>
    void SetSoliderHPSliderColor()
    {
        if (m_actor != null)
        {
            if (m_actor.TeamID == 1)
            {
                (m_HPSlider.foregroundWidget as UISprite).spriteName = "SmallBlueBar";
            }

            if (m_actor.TeamID == 2)
            {
                (m_HPSlider.foregroundWidget as UISprite).spriteName = "SmallRedBar";
            }
        }
    }

    /// <summary>
    /// Non-observer colouring relative to the player's team. Enemies are recoloured here only when
    /// they are HERO_CO, which get red; other enemies keep whatever sprite the bar already has.
    /// </summary>
    void SetRoleHPCoSliderColor()
    {
        if(m_actor == null)
        {
            return;
        }
        if (m_actor.TeamID == TSingleton<LevelInfoManager>.GetInstance().PlayerTeamID)
        {
            // Green marks the player's own units: those owned by the main hero's master, the
            // active remote hero, or, on the normal map, heroes that are not creators. Because &&
            // binds tighter than ||, the creator exclusion goes only with the normal-map hero test
            // and not with the first two tests.
            if (m_actor.OwnerID == TSingleton<LevelInfoManager>.GetInstance().GetMainHeroMasterID()
                    || TSingleton<RemoteDataMgr>.GetInstance().ActiveHeroInstanceId == m_actor.InstanceID
                    || (TSingleton<CombatDataRemoteManager>.GetInstance().MapMode == CombatMapMode.NORMAL && m_actor.staticData.RoleType == CharactorDataDefine.EACTORROLETYPE.EROLETYPE_HERO)
                    && m_actor.staticData.SubRoleType != CharactorDataDefine.EACTORACTIONTYPE.ECATEGORY_CREATOR)
            {
                (m_HPSlider.foregroundWidget as UISprite).spriteName = "GreenBar";
                if (m_HPSlider2 != null)
                {
                    (m_HPSlider2.foregroundWidget as UISprite).spriteName = "GreenBar";
                }
            }
            else
            {
                // Other allies get the full-size blue bar when ShowRoleType is 0 and the small
                // blue bar otherwise. The second layout is updated only in the full-size case.
                if (m_actor.staticData.ShowRoleType == 0)
                {
                    (m_HPSlider.foregroundWidget as UISprite).spriteName = "ObBlUEBar";
                    if (m_HPSlider2 != null)
                    {
                        (m_HPSlider2.foregroundWidget as UISprite).spriteName = "ObBlUEBar";
                    }
                }
                else
                {
                    (m_HPSlider.foregroundWidget as UISprite).spriteName = "SmallBlueBar";
                }
            }
            
        }
        else
        {
            if(m_actor.staticData.RoleType == CharactorDataDefine.EACTORROLETYPE.EROLETYPE_HERO_CO)
            {
                (m_HPSlider.foregroundWidget as UISprite).spriteName = "ObRedBar";
            }
        }
    }

    #region 2013-12-02据策划需求 需要将经验条改为敌方色彩
     /// <summary>
     /// Static, so it is shared by every panel. The position of a hero in this list picks its
     /// experience-bar colour, which keeps the colours consistent across panels.
     /// </summary>
     static List<DynamicCharactor> mCachedEnemyHeroList;

    /// <summary>
    /// Returns false when any cached entry is null or the character manager now maps its InstanceID
    /// to a different object. The list must be non-null when this is called. An empty list counts
    /// as current, so it is not filled again.
    /// </summary>
    private static bool IsCachedEnemyListCurrent()
    {
        DynamicCharactorMgr charMgr = DynamicCharactorMgr.GetInstance();
        foreach (DynamicCharactor cached in mCachedEnemyHeroList)
        {
            if (cached == null || charMgr.FindCharactor(cached.InstanceID) != cached)
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// 设置经验条颜色 跟敌方英雄相对应
    /// </summary>
    private void InitExpForegroundColor()
    {
        // Only enemy heroes are coloured; friends of CurrentTeamID and non-heroes return early.
        // OnBattleStateChange calls this once when the battle starts.
        if (m_actor == null)
        {
            return;
        }

        if (m_actor.staticData.RoleType != CharactorDataDefine.EACTORROLETYPE.EROLETYPE_HERO)
        {
            return;
        }

        if (LevelInfoManager.IsFriend(m_actor.TeamID, TSingleton<LevelInfoManager>.GetInstance().CurrentTeamID))
        {
            return;
        }

        // The enemy hero list is static and filled again only when its actors are no longer the
        // current ones. Every panel after that shares the same index order, which sets the
        // experience bar colour.
        if (mCachedEnemyHeroList == null || !IsCachedEnemyListCurrent())
        {
            mCachedEnemyHeroList = new List<DynamicCharactor>();
            DynamicCharactorMgr charMgr = DynamicCharactorMgr.GetInstance();
            // Collects heroes whose TeamID equals EnmyTeamID, in the order the manager yields
            // them. That order decides which colour each hero gets.
            charMgr.GetActorByFilterFun(actor => actor.staticData.RoleType == CharactorDataDefine.EACTORROLETYPE.EROLETYPE_HERO && actor.TeamID == TSingleton<LevelInfoManager>.GetInstance().EnmyTeamID,
                                          mCachedEnemyHeroList);
        }

        if (mCachedEnemyHeroList == null)
        {
            return;
        }

        //查找当前对象的索引
        int index = -1;
        // Linear search by InstanceID; the lists hold only a few heroes.
        for (int i = 0; i < mCachedEnemyHeroList.Count; ++i)
        {
            if (mCachedEnemyHeroList[i].InstanceID == m_actor.InstanceID)
            {
                index = i;
                break;
            }
        }

        // The actor is not among the collected enemy heroes. An error is logged with a UI string
        // fetched by id plus the instance ID, and the colour is left unchanged.
        if (index < 0)
        {
            Debug.LogError(UIHelper.getString(228) + m_actor.InstanceID);
            return;
        }

        //根据Index设置进度条颜色
        if (m_ExpFore)
        {
            // Index 0 gets red (255, 29, 20), index 1 yellow (253, 255, 19) and index 2 blue (20,
            // 163, 255), each divided by 255. A fourth or later enemy hero keeps its existing
            // colour.
            switch (index)
            {
                case 0:
                    m_ExpFore.color = new Color(1f, (29f / 255f), 20f / 255f);
                    break;
                case 1:
                    m_ExpFore.color = new Color(253f / 255f, 1f, 19f / 255f);
                    break;
                case 2:
                    m_ExpFore.color = new Color(20f / 255f, 163f / 255f, 1f);
                    break;
            }
        }
    }
    #endregion

    /// <summary>
    /// The order of steps matters. First the previous binding's depth offsets are undone, but only
    /// if hasReset is false. Listeners are removed while m_actor is still the old actor, and then
    /// the new actor is stored. Widgets are resolved, values filled in and listeners added. The
    /// follow target is attached, and finally _depthAdd is added to every widget and hasReset is
    /// set to false.
    /// </summary>
    public void Init(DynamicCharactor actor)
    {
        if (this.uiWidgets == null)
        {
            // Includes inactive children, so widgets under the hidden "HP_state2" layout are
            // shifted along with the rest.
            uiWidgets = GetComponentsInChildren<UIWidget>(true);
        }

        // Detects a second-layout offset left from the previous binding by inspecting depths. Any
        // widget at depth 2500 or more is taken to mean the 2500/4000 offset is still applied, so
        // hasReset is set false and bHasShow2 true, and the block below subtracts it.
        if (actor != null && actor.staticData.ShowRoleType == 0 && bFireMask && uiWidgets != null)
        {
            foreach (UIWidget temp in uiWidgets)
            {
                if (temp != null && temp.depth >= 2500)
                {
                    hasReset = false;
                    bHasShow2 = true;
                    break;
                }
            }
        }

        // Lets the next updateLockedCount toggle the second layout even if the animation is still
        // playing from the previous binding.
        this.bForceAnimation = true; 

        // The same subtraction as ResetPanel, computed from the old m_actor, except that widgets
        // stay enabled and the panel stays active.
        if (!hasReset)
        {
            int depthAdd = this._depthAdd;
            if (m_actor != null && m_actor.staticData.ShowRoleType == 0)
            {
                if (bHasShow2 && bFireMask)
                {
                    // Deactive
                    this.transform.FindChild("Root/HP_state2").gameObject.SetActive(false);                    
                    bHasShow2 = false;
                    //restore depth
                    int f = 2500;
                    if (m_actor.TeamID != TSingleton<LevelInfoManager>.GetInstance().PlayerTeamID)
                    {
                        f = 4000;
                    }
                    depthAdd += f;
                }

                if (this._ResetMainAcotrDepth == false && m_actor.InstanceID == TSingleton<LevelInfoManager>.GetInstance().GetMainHeroID())
                {
                    depthAdd += 400;
                }
            }
            if (uiWidgets != null)
            {
                foreach (UIWidget temp in uiWidgets)
                {
                    if (temp != null)
                    {
                        temp.depth -= depthAdd;
                    }
                }
            }
        }
        // Runs while m_actor is still the previous actor, so its listeners are the ones removed.
        RemoveListener();
        // The actor passed in must be non-null, because the lines below dereference it with no
        // check.
        m_actor = actor;

        // Heroes with the FireHP setting use both layouts. Their sliders are found by path only
        // while m_HPSlider2 is unresolved, so the lookups happen once per panel.
        if (m_actor.staticData.RoleType == CharactorDataDefine.EACTORROLETYPE.EROLETYPE_HERO && bFireMask)
        {

            // 实验性 bug fixed
            if (m_HPSlider2 == null)
            {
                m_HPSlider = transform.FindChild("Root/HP_state1/HPSlider").GetComponent<UISlider>();
                m_MPSlider = transform.FindChild("Root/HP_state1/MPSlider").GetComponent<UISlider>();

                m_HPSlider2 = transform.FindChild("Root/HP_state2/HPSlider").GetComponent<UISlider>();
                m_MPSlider2 = transform.FindChild("Root/HP_state2/MPSlider").GetComponent<UISlider>();

                hpLabel2 = transform.FindChild("Root/HP_state2/HPSlider/Hp_Num").GetComponent<UILabel>();
            }

            Transform hpTransform = transform.FindChild("Root/HP_state1");
            Transform hp2Transform = transform.FindChild("Root/HP_state2");

            // When the second layout is not showing, the first layout is restored to its rest
            // position, scale and full alpha, since the animation may have left it changed.
            if (!bHasShow2)
            {
                hpTransform.localPosition = Vector3.zero;
                hpTransform.localScale = Vector3.one;
                hpTransform.GetComponent<UIWidget>().alpha = 1f;
            }

        }
        else
        {
            // Other actors look their sliders up by widget name, then fall back to the
            // first-layout paths when the named lookup finds no HP slider.
            if (m_HPSlider == null)
            {
                m_HPSlider = GetWidget<UISlider>("HPSlider");
            }

            if (m_MPSlider == null)
            {
                m_MPSlider = GetWidget<UISlider>("MPSlider");
            }


            if (m_TSlider == null)
            {
                m_TSlider = GetWidget<UISlider>("TSlider");
            }

            // 实验性 bug fixed
            if (m_HPSlider == null)
            {
                m_HPSlider = transform.FindChild("Root/HP_state1/HPSlider").GetComponent<UISlider>();
                m_MPSlider = transform.FindChild("Root/HP_state1/MPSlider").GetComponent<UISlider>();
            }
        }

        if (m_Enmity == null)
        {
            m_Enmity = transform.FindChild("Enmity");
        }

        if (m_HPSlider != null)
        {
            // Observer mode colours by fixed team IDs; otherwise the colour depends on the
            // relation to the player's team.
            if (TSingleton<LevelInfoManager>.GetInstance().m_bObserverMode)
            {
                if (m_actor.staticData.RoleType == CharactorDataDefine.EACTORROLETYPE.EROLETYPE_HERO
                    || m_actor.staticData.RoleType == CharactorDataDefine.EACTORROLETYPE.EROLETYPE_HERO_CO)
                {
                    SetHPSliderColor();
                }

                if (m_actor.staticData.RoleType == CharactorDataDefine.EACTORROLETYPE.EROLETYPE_SOLDIER
                    || m_actor.staticData.RoleType == CharactorDataDefine.EACTORROLETYPE.EROLETYPE_AISSO)
                {
                    SetSoliderHPSliderColor();
                }
            }
            else
            {
                SetRoleHPCoSliderColor();
            }

            // If either blood value is missing, Init returns here. The listeners, follow target
            // and depth offset below are then skipped, and hasReset keeps its current value.
            int blood = 0;
            if (!m_actor.DynamicData.GetValue((int)CharactorDataDefine.EDYNAMICDATA.EDATA_BLOOD,
            out blood))
            {
                return;
            }
            int bloodTotal = 0;
            if (!m_actor.DynamicData.GetValue((int)CharactorDataDefine.EDYNAMICDATA.EDATA_BLOODTOTAL,
                out bloodTotal))
            {
                return;
            }
            // A zero or negative total is replaced by 1 so the division cannot fail. For example,
            // blood 50 with total 0 gives a raw value of 50.
            if (bloodTotal <= 0)
            {
                bloodTotal = 1;
            }
            m_HPSlider.value = blood * 1.0f / bloodTotal;
            // The HP slider's background sprite serves as the shield bar, and updateshield
            // stretches its width.
            this.m_HPSheild = m_HPSlider.backgroundWidget as UISprite;

            // 实验性
            if(m_HPSlider2 != null)
            {
                m_HPSlider2.value = m_HPSlider.value;
                this.m_HPSheild2 = m_HPSlider2.backgroundWidget as UISprite;
                // The second layout also shows the numbers as "blood/total", for example
                // "800/1000".
                hpLabel2.text = "" + blood + "/" + bloodTotal;
            }
            
        }

        if (m_MPSlider != null)
        {
            // Starts full; the consume-type branch below and the updateXP/updateMagic listeners
            // overwrite it.
            m_MPSlider.value = 1;
            // 实验性
            if(m_MPSlider2 != null)
            {
                m_MPSlider2.value = 1f;
            }
        }

        // The XP tick sprite is hidden by default. It is shown only for XP actors whose XPCell is
        // above 0, and oneMpNum then holds the points per cell.
        if (m_MPSlider != null)
        {
            if(this.unitMpOne != null)
            {
                this.unitMpOne.gameObject.SetActive(false); 
            }
                     
            if (actor.staticData.ConsumeType == CharactorDataDefine.EACTORCONSUMTYPE.ECT_XP)
            {
                (m_MPSlider.foregroundWidget as UISprite).spriteName = "Yellow_Bar";

                // 实验性
                if(m_MPSlider2 != null)
                {
                    (m_MPSlider2.foregroundWidget as UISprite).spriteName = "Yellow_Bar";
                }

                if (this.unitMpOne != null)
                {                    
                    if (actor.staticData.XPCell > 0)
                    {
                        //每格多少点
                        oneMpNum = actor.staticData.XPCell;
                        oneMpNum = oneMpNum * 1f;
                        this.unitMpOne.gameObject.SetActive(true);
                    }
                    else
                    {
                        this.unitMpOne.gameObject.SetActive(false); 
                    }                    
                }
            }
            else if (actor.staticData.ConsumeType == CharactorDataDefine.EACTORCONSUMTYPE.ECT_MP)
            {
                (m_MPSlider.foregroundWidget as UISprite).spriteName = "Blue_Bar";
                // 实验性
                if (m_MPSlider2 != null)
                {
                    (m_MPSlider2.foregroundWidget as UISprite).spriteName = "Blue_Bar";
                }
            }
            else if (actor.staticData.ConsumeType == CharactorDataDefine.EACTORCONSUMTYPE.ECT_NONE)
            {
                m_MPSlider.value = 0;
                // 实验性
                if (m_MPSlider2 != null)
                {
                    m_MPSlider2.value = 0;
                }
            }
        }

        // Heroes resolve both name labels by path, once, while m_Name2 is unresolved. Other actors
        // use the widget name lookup, then fall back to the path.
        if (m_actor.staticData.RoleType == CharactorDataDefine.EACTORROLETYPE.EROLETYPE_HERO)
        {

            if (m_Name2 == null)
            {
                m_Name = transform.FindChild("Root/HP_state1/Name").GetComponent<UILabel>();

                m_Name2 = transform.FindChild("Root/HP_state2/Name").GetComponent<UILabel>();
            }
        }
        else
        {
            // 实验性 bug fixed
            if (m_Name == null)
            {
                m_Name = GetWidget<UILabel>("Name");
            }

            if (m_Name == null && transform.FindChild("Root/HP_state1/Name") != null)
            {
                m_Name = transform.FindChild("Root/HP_state1/Name").GetComponent<UILabel>();
            }
        }

        // Names are written only when the local user's character name is not empty.
        if (m_Name != null && TSingleton<UserData>.GetInstance().charName != string.Empty)
        {
            // Units owned by another character (InstanceID differs from OwnerID) look up combat
            // info with the owner's RoleID. The name is taken from the combat info first, then the
            // user's own name on the player's team, then the static Name.
            int roleId = m_actor.staticData.RoleID;
            if (m_actor.InstanceID != m_actor.OwnerID)
            {
                DynamicCharactor master = DynamicCharactorMgr.GetInstance().FindCharactor(m_actor.OwnerID);
                if (master != null && master.staticData != null)
                {
                    roleId = master.staticData.RoleID;
                }
            }
            CombatCharInfo info = TSingleton<CombatDataRemoteManager>.GetInstance().GetComBatCharByHero(m_actor.TeamID, roleId);
            if (info != null)
            {
                m_Name.text = string.Format("{0}", info.charName);

                // 实验性
                if(m_Name2 != null)
                {
                    m_Name2.text = string.Format("{0}", info.charName);
                }                
            }
            else
            {
                if (m_actor.TeamID == TSingleton<LevelInfoManager>.GetInstance().PlayerTeamID)
                {
                    m_Name.text = string.Format("{0}", TSingleton<UserData>.GetInstance().charName);

                    // 实验性
                    if (m_Name2 != null)
                    {
                        m_Name2.text = string.Format("{0}", TSingleton<UserData>.GetInstance().charName);
                    } 
                }
                else
                {
                    m_Name.text = string.Format("{0}", m_actor.staticData.Name);

                    // 实验性
                    if (m_Name2 != null)
                    {
                        m_Name2.text = string.Format("{0}", m_actor.staticData.Name);
                    } 
                }
                
            }
            // The country is taken from the combat info, and replaced by the user's own country
            // when the info's charId is the user's. With no info it stays 0.
            if (actor.staticData.RoleType == CharactorDataDefine.EACTORROLETYPE.EROLETYPE_HERO)
            {
                int country = 0;
                if (info != null)
                {
                    country = info.CountryID;
                    if (info.charId == TSingleton<UserData>.GetInstance().charId)
                    {
                        country = TSingleton<UserData>.GetInstance().charCountry;
                    }
                }

                // The flag icon is looked up once and reused by later bindings.
                if (countryIcon == null)
                {
                    Transform countryTransform = this.transform.FindChild("CountryRoot/CountryIcon");
                    if (countryTransform != null)
                    {
                        countryIcon = countryTransform.GetComponent<UISprite>();
                    }
                }

                if (countryIcon)
                {
                    countryIcon.atlas = TSingleton<DynamicAtlas>.GetInstance().GetAtlas("CountryDynamicAtlas");
					CountryFlag.SetCountryFlag(countryIcon, country);
                }
            }
        }

        // In TEAM_ELF_MULTI mode, heroes other than the main hero and its master, and other than
        // creators, get the UI string 347 appended in brackets. Otherwise, on the normal map,
        // non-creator heroes outside team 1 get the same suffix.
        if (TSingleton<CombatDataRemoteManager>.GetInstance().TeamMode == CombatTeamMode.TEAM_ELF_MULTI)
        {
            if (m_actor.staticData.RoleType == CharactorDataDefine.EACTORROLETYPE.EROLETYPE_HERO
                && m_actor.staticData.SubRoleType != CharactorDataDefine.EACTORACTIONTYPE.ECATEGORY_CREATOR
                && m_actor.InstanceID != TSingleton<LevelInfoManager>.GetInstance().GetMainHeroID()
                && m_actor.InstanceID != TSingleton<LevelInfoManager>.GetInstance().GetMainHeroMasterID())
            {
                m_Name.text = string.Format("{0}({1})", m_actor.staticData.Name, selneRo.GameLogic.UILogic.UIStringHelper.GetUIStringInfo(347));

                if (m_Name2 != null)
                {
                    // 实验性
                    m_Name2.text = string.Format("{0}({1})", m_actor.staticData.Name, selneRo.GameLogic.UILogic.UIStringHelper.GetUIStringInfo(347));
                }
            }
        }
        else if (TSingleton<CombatDataRemoteManager>.GetInstance().MapMode == CombatMapMode.NORMAL
            && m_actor.staticData.RoleType == CharactorDataDefine.EACTORROLETYPE.EROLETYPE_HERO
            && m_actor.staticData.SubRoleType != CharactorDataDefine.EACTORACTIONTYPE.ECATEGORY_CREATOR
            && m_actor.TeamID != 1)
        {
            m_Name.text = string.Format("{0}({1})", m_actor.staticData.Name, selneRo.GameLogic.UILogic.UIStringHelper.GetUIStringInfo(347));

            // 实验性
            if (m_Name2 != null)
            {
                m_Name2.text = string.Format("{0}({1})", m_actor.staticData.Name, selneRo.GameLogic.UILogic.UIStringHelper.GetUIStringInfo(347));
            }
        }

        // Only heroes resolve level labels by path. The second-layout label is looked up
        // separately whenever it is still null.
        if (m_actor.staticData.RoleType == CharactorDataDefine.EACTORROLETYPE.EROLETYPE_HERO)
        {
            if (m_Level == null)
            {
                m_Level = transform.FindChild("Root/HP_state1/Level").GetComponent<UILabel>();
            }

            // 实验性
            if(m_Level2 == null)
            {
                m_Level2 = transform.FindChild("Root/HP_state2/Level").GetComponent<UILabel>();
            }
        }

        // With the FireHP setting on, heroes resolve both EXP sliders by path, once. Otherwise the
        // named lookup is used, falling back to the first-layout path.
        if (m_actor.staticData.RoleType == CharactorDataDefine.EACTORROLETYPE.EROLETYPE_HERO
            && bFireMask)
        {
            if (m_EXPSlider2 == null)
            {
                m_EXPSlider = transform.FindChild("Root/HP_state1/EXPSlider").GetComponent<UISlider>();
                m_EXPSlider2 = transform.FindChild("Root/HP_state2/EXPSlider").GetComponent<UISlider>();
            }
            
        }
        else
        {
            if (m_EXPSlider == null)
            {
                m_EXPSlider = GetWidget<UISlider>("EXPSlider");
            }

            // 实验性 bug fixed
            if (m_EXPSlider == null && transform.FindChild("Root/HP_state1/EXPSlider") != null)
            {
                m_EXPSlider = transform.FindChild("Root/HP_state1/EXPSlider").GetComponent<UISlider>();
            }
        }

        // Runs after m_actor is assigned and the widgets are resolved, because the handlers use
        // both.
        AddListener();

        HPFollowTarget ht = GetComponent<HPFollowTarget>();
        // The panel follows the head dummy. If the dummy or the HPFollowTarget component is
        // missing, the panel is deactivated and Init returns, skipping the depth offset and the
        // hasReset update below.
        Transform tg = actor.findUserTransform("Dummy_Head_0");

        if (tg == null || ht == null)
        {
            gameObject.SetActive(false);
            return;
        }
        ht.target = tg;
        // Starts at local y 2000; updateAlive sets the same position again when the character
        // revives.
        gameObject.transform.localPosition = new Vector3(0f, 2000, 0f);

        if (actor.Alive.Value == true)
        {
            gameObject.SetActive(true);
        }
        else
        {
            gameObject.SetActive(false);
        }

        // The front team is team 1 in observer mode, otherwise the local player's current team.
        int frontTeamID = 1;
        if (!TSingleton<LevelInfoManager>.GetInstance().m_bObserverMode)
        {
            frontTeamID = TSingleton<LevelInfoManager>.GetInstance().CurrentTeamID;
        }

        // Example: a front-team hero with InstanceID 5 gets 5 * 10 + 200 = 250, while an enemy
        // hero with the same ID gets 50. Front-team heroes also arm the deferred main-hero check
        // in Update.
        if (actor.TeamID == frontTeamID)
        {
            if (actor.staticData.RoleType == CharactorDataDefine.EACTORROLETYPE.EROLETYPE_HERO)
            {
                _depthAdd = actor.InstanceID * 10 + 200;
                _ResetMainAcotrDepth = true;
            }
        }
        else
        {
            if (actor.staticData.RoleType == CharactorDataDefine.EACTORROLETYPE.EROLETYPE_HERO)
            {
                _depthAdd = actor.InstanceID * 10;
            }
        }

        // Sets the star display only when a StarGo object is assigned.
        if(StarGo != null)
        {
            SetStarLevel(actor.staticData.RoleStarLevel);
        }
        
        // Applies the offset to every cached widget, enables it and copies the gray state from
        // HPRoot.
        foreach (UIWidget temp in uiWidgets)
        {
            temp.depth += _depthAdd;
            temp.enabled = true;
            temp.Gray = HPRoot.Gray;
        }

        // Saved so BattleTeachStep can reach the parent UIPanel's alpha.
        this.transParent = this.transform.parent;
        // restore for pool
        hasReset = false; 
    }

    /// <summary>
    /// When an XDataHPPanel component is present, its inspector settings (tick sprites, HP per
    /// tick, star objects and offsets, XP tick sprite, depth flag and enabled state) are copied in
    /// before the base Awake runs.
    /// </summary>
    protected override void Awake()
    {
        XDataHPPanel dataPanel = this.GetComponent<XDataHPPanel>();
        if (dataPanel != null)
        {
            this.enabled = dataPanel.enabled;
            this.unitOne = dataPanel.unitOne;
            this.OneHP = dataPanel.OneHP;
            this.unitTwo = dataPanel.unitTwo;
            this.TwoHP = dataPanel.TwoHP;
            this._ResetMainAcotrDepth = dataPanel._ResetMainAcotrDepth;
            this.StarGo = dataPanel.StarGo;
            this.StarOffset = dataPanel.StarOffset;
            this.unitMpOne = dataPanel.unitMpOne;
        }

        base.Awake();
    }

    /// <summary>
    /// Must mirror RemoveListener, which picks its removals from the same role and consume-type
    /// checks. Both blood values share updateBlood, XP and XP total share updateXP, and magic and
    /// magic total share updateMagic.
    /// </summary>
    void AddListener()
    {
        if (m_actor != null && m_actor.DynamicData != null)
        {
            m_actor.DynamicData.AddDataChangeListener((int)CharactorDataDefine.EDYNAMICDATA.EDATA_BLOOD, updateBlood);
            m_actor.DynamicData.AddDataChangeListener((int)CharactorDataDefine.EDYNAMICDATA.EDATA_BLOODTOTAL, updateBlood);
            if (m_actor.staticData.ConsumeType == CharactorDataDefine.EACTORCONSUMTYPE.ECT_XP)
            {
                m_actor.DynamicData.AddDataChangeListener((int)CharactorDataDefine.EDYNAMICDATA.EDATA_XP,
                    updateXP);
                m_actor.DynamicData.AddDataChangeListener((int)CharactorDataDefine.EDYNAMICDATA.EDATA_XPTOTAL,
                    updateXP);
            }
            else if (m_actor.staticData.ConsumeType == CharactorDataDefine.EACTORCONSUMTYPE.ECT_MP)
            {
                m_actor.DynamicData.AddDataChangeListener((int)CharactorDataDefine.EDYNAMICDATA.EDATA_MAGIC,
                    updateMagic);
                m_actor.DynamicData.AddDataChangeListener((int)CharactorDataDefine.EDYNAMICDATA.EDATA_MAGICTOTAL,
                    updateMagic);
            }
            m_actor.DynamicData.AddDataChangeListener((int)CharactorDataDefine.EDYNAMICDATA.EDATA_HEROEXP,
                updateHeroExp);
            m_actor.DynamicData.AddDataChangeListener((int)CharactorDataDefine.EDYNAMICDATA.EDATA_HEROLEVEL,
                updateHeroLevel);

            m_actor.Alive.AddListener(updateAlive);
            m_actor.mEnableRenderer.AddListener(this.updateVisible);

            // The teach callback is removed before it is added, so rebinding the same panel leaves
            // a single registration.
            if (m_actor.staticData.RoleType == CharactorDataDefine.EACTORROLETYPE.EROLETYPE_HERO && (int)TSingleton<BattleTeachSys>.GetInstance().CurBattleTeachState.Value == (int)BattleTeachBaseOp.TeachState.BATTLE)
            {
                BattleTeachBaseOp.RemoveBattleTeachCallback(BattleTeachStep);
                BattleTeachBaseOp.AddBattleTeachCallback(BattleTeachStep);
            }

            // LockedCount is watched only for enemy heroes and for the main hero; other allied
            // heroes never show the second layout.
            if (m_actor.staticData.RoleType == CharactorDataDefine.EACTORROLETYPE.EROLETYPE_HERO && bFireMask)
            {
                if (m_actor.TeamID != TSingleton<LevelInfoManager>.GetInstance().PlayerTeamID)
                {
                    m_actor.LockedCount.AddListener(updateLockedCount);
                }
                else if (m_actor.InstanceID == TSingleton<LevelInfoManager>.GetInstance().GetMainHeroID())
                {
                    m_actor.LockedCount.AddListener(updateLockedCount);
                }
            }
        }
    }

    /// <summary>
    /// Re-reads the current values whenever the panel is re-enabled. A missing blood value returns
    /// before the MP bar is refreshed.
    /// </summary>
    void OnEnable()
    {
        if (m_actor == null)
        {
            return;
        }

        if (m_HPSlider != null)
        {
            if (TSingleton<LevelInfoManager>.GetInstance().m_bObserverMode 
                && m_actor.staticData.RoleType == CharactorDataDefine.EACTORROLETYPE.EROLETYPE_HERO)
            {
                SetHPSliderColor();
            }

            int blood = 0;
            if (!m_actor.DynamicData.GetValue((int)CharactorDataDefine.EDYNAMICDATA.EDATA_BLOOD,
                out blood))
            {
                return;
            }
            int bloodTotal = 0;
            if (!m_actor.DynamicData.GetValue((int)CharactorDataDefine.EDYNAMICDATA.EDATA_BLOODTOTAL,
                out bloodTotal))
            {
                return;
            }
            if (bloodTotal <= 0)
            {
                bloodTotal = 1;
            }
            m_HPSlider.value = blood * 1.0f / bloodTotal;

            // 实验性
            if (this.m_HPSlider2 != null)
            {
                m_HPSlider2.value = m_HPSlider.value;
                hpLabel2.text = "" + blood + "/" + bloodTotal;
            }

        }
		if (m_MPSlider != null)
		{
			if (m_actor.staticData.ConsumeType == CharactorDataDefine.EACTORCONSUMTYPE.ECT_XP)
			{
				(m_MPSlider.foregroundWidget as UISprite).spriteName = "Yellow_Bar";

				// 实验性
				if (m_MPSlider2 != null)
				{
					(m_MPSlider2.foregroundWidget as UISprite).spriteName = "Yellow_Bar";
				}

				int xp = 0;
				if (!m_actor.DynamicData.GetValue((int)CharactorDataDefine.EDYNAMICDATA.EDATA_XP,
					out xp))
				{
					return;
				}
				int xpTotal = 0;
				if (!m_actor.DynamicData.GetValue((int)CharactorDataDefine.EDYNAMICDATA.EDATA_XPTOTAL,
					out xpTotal))
				{
					return;
				}
				if (xpTotal <= 0)
				{
					xpTotal = 1;
				}
				m_MPSlider.value = xp * 1.0f / xpTotal;

				// 实验性
				if (this.m_MPSlider2 != null)
				{
					m_MPSlider2.value = m_MPSlider.value;
				}
			}
			else if (m_actor.staticData.ConsumeType == CharactorDataDefine.EACTORCONSUMTYPE.ECT_MP)
			{
				(m_MPSlider.foregroundWidget as UISprite).spriteName = "Blue_Bar";
				// 实验性
				if (m_MPSlider2 != null)
				{
					(m_MPSlider2.foregroundWidget as UISprite).spriteName = "Blue_Bar";
				}

				int magic = 0;
				if (!m_actor.DynamicData.GetValue((int)CharactorDataDefine.EDYNAMICDATA.EDATA_MAGIC,
					out magic))
				{
					return;
				}
				int magicTotal = 0;
				if (!m_actor.DynamicData.GetValue((int)CharactorDataDefine.EDYNAMICDATA.EDATA_MAGICTOTAL,
					out magicTotal))
				{
					return;
				}
				if (magicTotal <= 0)
				{
					magicTotal = 1;
				}
				m_MPSlider.value = magic * 1.0f / magicTotal;

				// 实验性
				if (this.m_MPSlider2 != null)
				{
					m_MPSlider2.value = m_MPSlider.value;
				}
			}
			else if (m_actor.staticData.ConsumeType == CharactorDataDefine.EACTORCONSUMTYPE.ECT_NONE)
			{
				m_MPSlider.value = 0;

				// 实验性
				if (this.m_MPSlider2 != null)
				{
					m_MPSlider2.value = 0f;
				}
			}
		}
    }

    /// <summary>
    /// Chooses what to remove from m_actor's current static data, so it must run before m_actor
    /// changes. The LockedCount removal covers every hero while the FireHP setting is on, which
    /// includes heroes that AddListener did not register.
    /// </summary>
    void RemoveListener()
    {
        if (m_actor != null && m_actor.DynamicData != null)
        {
            m_actor.DynamicData.RemoveDataChangeListener((int)CharactorDataDefine.EDYNAMICDATA.EDATA_BLOOD, updateBlood);
            m_actor.DynamicData.RemoveDataChangeListener((int)CharactorDataDefine.EDYNAMICDATA.EDATA_BLOODTOTAL, updateBlood);
            if (m_actor.staticData.ConsumeType == CharactorDataDefine.EACTORCONSUMTYPE.ECT_XP)
            {
                m_actor.DynamicData.RemoveDataChangeListener((int)CharactorDataDefine.EDYNAMICDATA.EDATA_XP,
                    updateXP);
                m_actor.DynamicData.RemoveDataChangeListener((int)CharactorDataDefine.EDYNAMICDATA.EDATA_XPTOTAL,
                    updateXP);
            }
            else if (m_actor.staticData.ConsumeType == CharactorDataDefine.EACTORCONSUMTYPE.ECT_MP)
            {
                m_actor.DynamicData.RemoveDataChangeListener((int)CharactorDataDefine.EDYNAMICDATA.EDATA_MAGIC,
                    updateMagic);
                m_actor.DynamicData.RemoveDataChangeListener((int)CharactorDataDefine.EDYNAMICDATA.EDATA_MAGICTOTAL,
                    updateMagic);
            }
            m_actor.DynamicData.RemoveDataChangeListener((int)CharactorDataDefine.EDYNAMICDATA.EDATA_HEROEXP,
                updateHeroExp);
            m_actor.DynamicData.RemoveDataChangeListener((int)CharactorDataDefine.EDYNAMICDATA.EDATA_HEROLEVEL,
                updateHeroLevel);

            m_actor.Alive.RemoveListener(updateAlive);
            m_actor.mEnableRenderer.RemoveListener(this.updateVisible);


			if (m_actor.staticData.RoleType == CharactorDataDefine.EACTORROLETYPE.EROLETYPE_HERO && bFireMask)
			{
                m_actor.LockedCount.RemoveListener(updateLockedCount);
            }
        }
    }


    /// <summary>
    /// Both arguments are ignored and the values are re-read, so this also serves as a general
    /// refresh for the shield event.
    /// </summary>
    void updateBlood(int cur, int last)
    {
        if (m_actor == null || m_actor.DynamicData == null)
        {
            return;
        }

        if (TSingleton<LevelInfoManager>.GetInstance().m_bObserverMode
                && m_actor.staticData.RoleType == CharactorDataDefine.EACTORROLETYPE.EROLETYPE_HERO)
        {
            SetHPSliderColor();
        }

        int blood = 0;
        if (!m_actor.DynamicData.GetValue((int)CharactorDataDefine.EDYNAMICDATA.EDATA_BLOOD,
            out blood))
        {
            return;
        }
        int bloodTotal = 0;
        if (!m_actor.DynamicData.GetValue((int)CharactorDataDefine.EDYNAMICDATA.EDATA_BLOODTOTAL,
            out bloodTotal))
        {
            return;
        }

		// When blood plus shield exceeds the total, the total is raised to make room for the
		// shield. Example: blood 800, total 1000 and shield 400 give a total of 1200, so the bar
		// shows 0.667 and updateshield fills the rest.
		if (bloodTotal < (blood + m_actor.GetSheildValue(true)))
        {
            bloodTotal = (blood + m_actor.GetSheildValue(true));
        }

        if (bloodTotal <= 0)
        {
            bloodTotal = 1;
        }
        m_HPSlider.value = blood * 1.0f / bloodTotal;

        // 实验性
        if (this.m_HPSlider2 != null)
        {
            m_HPSlider2.value = m_HPSlider.value;
            hpLabel2.text = "" + blood + "/" + bloodTotal;
        }

        if (this.unitOne != null)
        {
            // Uses the enlarged total, so ticks get narrower while a shield is up. The floor of
            // 0.02 applies only to the first tick sprite; with OneHP 100 it takes effect once the
            // total passes 5000.
            this.unitOne.TileWidth = this.OneHP / bloodTotal;

            if (this.unitOne.TileWidth < 0.02f)
            {
                this.unitOne.TileWidth = 0.02f;
            }

            if (this.unitTwo != null)
            {
                this.unitTwo.TileWidth = this.TwoHP / bloodTotal;
            }
        }


        updateshield();
    }

    void TargetChange(DynamicCharactor Cur)
    {
        if (null == m_Enmity)
        {
            return;
        }

        // The marker is shown while the bound character targets the main hero, and hidden
        // otherwise, including when there is no target.
        if (Cur != null && Cur.InstanceID == TSingleton<LevelInfoManager>.GetInstance().GetMainHeroID())
        {
            m_Enmity.gameObject.SetActive(true);
        }
        else
        {
            if (m_Enmity.gameObject.activeSelf)
            {
                m_Enmity.gameObject.SetActive(false);
            }
        }
    }

    private Transform transParent;

    //更新护盾
    private void updateshield()
    {
        // Bar width is 140 * (blood + shield) / max(total, blood + shield). Example: blood 500,
        // shield 100 and total 1000 give int(140 * 0.6) = 84. Blood 800, shield 400 and total 1000
        // fill the full 140.
        if (!CharactorHelper.IsValid(m_actor) || null == m_HPSheild)
        {
            return;
        }

        int blood = 0;
        if (!m_actor.DynamicData.GetValue((int)CharactorDataDefine.EDYNAMICDATA.EDATA_BLOOD, out blood))
        {
            return;
        }

		blood += m_actor.GetSheildValue(true);

        int bloodTotal = 1;
        if (!m_actor.DynamicData.GetValue((int)CharactorDataDefine.EDYNAMICDATA.EDATA_BLOODTOTAL, out bloodTotal))
        {
            return;
        }
        if (bloodTotal < blood)
        {
            bloodTotal = blood;
        }

        m_HPSheild.width = (int)(140 * (float)blood / bloodTotal);

        // 实验性
        if (this.m_HPSheild2 != null)
        {
            m_HPSheild2.width = m_HPSheild.width;
        }
    }

    /// <summary>
    /// Listener for magic and magic total. It re-reads both values, and a zero or negative total is
    /// treated as 1.
    /// </summary>
    void updateMagic(int cur, int last)
    {
        if (m_MPSlider == null)
        {
            return;
        }

        int magic = 0;
        if (!m_actor.DynamicData.GetValue((int)CharactorDataDefine.EDYNAMICDATA.EDATA_MAGIC,
            out magic))
        {
            return;
        }
        int magicTotal = 0;
        if (!m_actor.DynamicData.GetValue((int)CharactorDataDefine.EDYNAMICDATA.EDATA_MAGICTOTAL,
            out magicTotal))
        {
            return;
        }
        if (magicTotal <= 0)
        {
            magicTotal = 1;
        }
        m_MPSlider.value = magic * 1.0f / magicTotal;

        // 实验性
        if (this.m_MPSlider2 != null)
        {
            m_MPSlider2.value = m_MPSlider.value;
        }
    }

    /// <summary>
    /// Points per XP tick cell, set in Init from XPCell. updateXP sets the tick width to oneMpNum /
    /// xpTotal, so cells of 20 with a total of 100 give 0.2, which is five cells.
    /// </summary>
    float oneMpNum = 0f;
    void updateXP(int cur, int last)
    {
        if (m_MPSlider == null)
        {
            return;
        }

        int xp = 0;
        if (!m_actor.DynamicData.GetValue((int)CharactorDataDefine.EDYNAMICDATA.EDATA_XP,
            out xp))
        {
            return;
        }
        int xpTotal = 0;
        if (!m_actor.DynamicData.GetValue((int)CharactorDataDefine.EDYNAMICDATA.EDATA_XPTOTAL,
            out xpTotal))
        {
            return;
        }
        if (xpTotal <= 0)
        {
            xpTotal = 1;
        }

        m_MPSlider.value = xp * 1.0f / xpTotal;

        // 实验性
        if (this.m_MPSlider2 != null)
        {
            m_MPSlider2.value = m_MPSlider.value;
        }


        // The XP tick sprite is re-activated here if it was hidden, whenever a cell size is known.
        if (this.unitMpOne != null && oneMpNum > 0)
        {
            if (this.unitMpOne.gameObject.activeSelf == false)
            {
                this.unitMpOne.gameObject.SetActive(true);
            }
            this.unitMpOne.TileWidth =  oneMpNum / xpTotal;
        }

    }

    /// <summary>
    /// A level change moves the experience bar's range, so the bar is recomputed from the current
    /// experience value.
    /// </summary>
    void updateHeroLevel(int curValue, int lastValue)
    {
        if (m_Level != null)
        {
            m_Level.text = "" + curValue; 
            if(m_Level2 != null)
            {
                m_Level2.text = m_Level.text;
            }

            // refresh my exp value

            int myExpValue = 0;
            if (m_actor.DynamicData.GetValue((int)CharactorDataDefine.EDYNAMICDATA.EDATA_HEROEXP, out myExpValue) == true)
            {
                updateHeroExp(myExpValue, myExpValue);
            }

        }
    }

    /// <summary>
    /// The bar shows progress within the current level: (exp - previous threshold) / (current
    /// threshold - previous threshold). Example: thresholds 300 for level 2 and 700 for level 3
    /// with exp 500 give 200 / 400 = 0.5.
    /// </summary>
    void updateHeroExp(int curValue, int lastValue)
    {
        if (m_EXPSlider == null)
        {
            return;
        }
        int curLevel = 0;
        if (!m_actor.DynamicData.GetValue((int)CharactorDataDefine.EDYNAMICDATA.EDATA_HEROLEVEL,
            out curLevel))
        {
            Debug.LogError("Can not get hero level. ");
            return;
        }

        evvaRa.Charactor.ConcreteCharactor.DynamicCharactor.DynamicCharactorCombatData combatData = null;
        // Level data is looked up by the actor's weapon first, then falls back to the role's
        // hero-level weapon ID. If both lookups fail, no bar update happens.
        if (!TSingleton<ActorLevelDataManager>.GetInstance().GetDataByWeaponID(m_actor, curLevel, ref combatData))
        {
            if(m_actor.staticData != null)
                if (!TSingleton<ActorLevelDataManager>.GetInstance().GetData(
                    selneRo.DataManager.WeaponData.WeaponHelper.GetHeroLevelWeaponID(m_actor.staticData.RoleID),
                    curLevel, ref combatData))
                {
                    return;
                }
        }

       int lastLevelExp = 0;
        // At level 1 the previous threshold stays 0, so the bar is exp / current threshold.
        if (curLevel > 1)
        {
            evvaRa.Charactor.ConcreteCharactor.DynamicCharactor.DynamicCharactorCombatData lastLevelCombatData = null;
            if (TSingleton<ActorLevelDataManager>.GetInstance().GetDataByWeaponID(m_actor, curLevel - 1, ref lastLevelCombatData)
                || (m_actor.staticData != null && TSingleton<ActorLevelDataManager>.GetInstance().GetData(
                    selneRo.DataManager.WeaponData.WeaponHelper.GetHeroLevelWeaponID(m_actor.staticData.RoleID), curLevel - 1, ref lastLevelCombatData)))
            {
                lastLevelExp = lastLevelCombatData.EXP;
            }
        }
        // A threshold of 0 or less leaves the bar unchanged.
        if (combatData.EXP <= 0)
        {
            return;
        }
        m_EXPSlider.value = (curValue - lastLevelExp) /
            (float)(combatData.EXP - lastLevelExp);

        // 实验性
        if(this.m_EXPSlider2 != null)
        {
            m_EXPSlider2.value = m_EXPSlider.value;
        }
    }

    void updateAlive(bool cur, bool last)
    {
        // On revive the panel is moved back to y 2000 and shown, and the sliders are forced to
        // redraw. When the second layout is inactive, the first is restored to its rest position,
        // scale and alpha.
        if (cur)
        {
            this.gameObject.transform.localPosition = new Vector3(0f, 2000, 0f);
            Show();

			if (m_HPSlider != null)
			{
				m_HPSlider.ForceUpdate();
                // 实验性
                if(m_HPSlider2 != null)
                {
                    m_HPSlider2.ForceUpdate();
                }
			}
			if (m_MPSlider != null)
			{
				m_MPSlider.ForceUpdate();
                if (m_MPSlider2 != null)
                {
                    m_MPSlider2.ForceUpdate();
                }
            }
			if (m_EXPSlider != null)
			{
				m_EXPSlider.ForceUpdate();	
                // 实验性
                if(m_EXPSlider2 != null)
                {
                    m_EXPSlider2.ForceUpdate();
                }
			}

            // 实验性
            if(m_HPSlider2 != null)
            {
                // bug fixed
                Transform hp1node = this.transform.FindChild("Root/HP_state1");
                Transform hp2node = this.transform.FindChild("Root/HP_state2");

                if (hp2node.gameObject.activeSelf == false)
                {
                    hp1node.localPosition = Vector3.zero;
                    hp1node.localScale = Vector3.one;
                    hp1node.GetComponent<UIWidget>().alpha = 1f;
                }
            }
        }
        else
        {
            Hide();
        }

        // The gray state is copied from HPRoot on every alive change, in both directions.
        if (uiWidgets != null)
        {
            foreach (UIWidget temp in uiWidgets)
            {
                temp.Gray = HPRoot.Gray;
            }
        }
    }

    void updateVisible(bool cur, bool last)
    {

        // Becoming renderable shows the panel only if the character is alive and CVisible. Losing
        // renderability always hides it.
        if (cur)
        {
            if (m_actor.Alive.Value && m_actor.CVisible)
            {
                Show();
                if (m_HPSlider != null)
                {
                    m_HPSlider.ForceUpdate();

                    // 实验性
                    if (this.m_HPSlider2 != null)
                    {
                        m_HPSlider2.ForceUpdate();
                    }
                }
                if (m_MPSlider != null)
                {
                    m_MPSlider.ForceUpdate();

                    // 实验性
                    if (this.m_MPSlider2 != null)
                    {
                        m_MPSlider2.ForceUpdate();
                    }
                }
                if (m_EXPSlider != null)
                {
                    m_EXPSlider.ForceUpdate();

                    // 实验性
                    if (this.m_EXPSlider2 != null)
                    {
                        m_EXPSlider2.ForceUpdate();
                    }
                }
            }
        }
        else
        {
            Hide();
        }
    }
    /// <summary>
    /// True while the second layout counts as shown, which means the 2500/4000 depth offset is
    /// applied to every widget.
    /// </summary>
    [SerializeField]
    private bool bHasShow2 = false;
    /// <summary>
    /// When true, the next layout toggle runs even while the animation is playing. Init sets it,
    /// and each toggle clears it.
    /// </summary>
    [SerializeField]
    private bool bForceAnimation = false;

    /// <summary>
    /// Copied from the FireHP setting in Start. It gates the second layout, the LockedCount
    /// listener and the depth offsets that go with them.
    /// </summary>
    private bool bFireMask = false;

    /// <summary>
    /// Second-layout counterparts of the primary widgets; each update copies the primary value into
    /// them.
    /// </summary>
    private UISlider m_HPSlider2;
    private UISlider m_MPSlider2;
    private UISlider m_EXPSlider2;
    private UILabel m_Level2;
    private UILabel m_Name2;
    private UISprite m_HPSheild2;
    private UILabel hpLabel2;

    //实验性代码
    void updateLockedCount(int cur, int last)
    {
        //如果是单控的 一直显示出来       
        if (m_actor.InstanceID == TSingleton<LevelInfoManager>.GetInstance().GetMainHeroID())
        {
            // For the main hero, the second layout is shown while LockedCount is above 1 and
            // hidden at 1 or below. A toggle is skipped while the animation plays, unless forced.
            // For the main hero it is not retried until LockedCount changes again.
            if (cur > 1 && bHasShow2 == false)
            {
                if (!animation.isPlaying || bForceAnimation)
                {
                    // active 
                    this.transform.FindChild("Root/HP_state2").gameObject.SetActive(true);
                    // Showing plays the animation forward from the start; hiding plays it
                    // backwards from the end.
                    animation["HPAnimation"].normalizedTime = 0f;
                    animation["HPAnimation"].speed = 1f;
                    animation.Play("HPAnimation");

                    TSingleton<galvaTra.Audio.AudioController>.GetInstance().PlayAudio(1201);

                    bHasShow2 = true;
                    bForceAnimation = false;
                    
                    // 2500 for the player's team and 4000 for other teams; hiding, ResetPanel and
                    // Init subtract the same amount.
                    int depthAdd = 2500;
                    if (m_actor.TeamID != TSingleton<LevelInfoManager>.GetInstance().PlayerTeamID)
                    {
                        depthAdd = 4000;
                    }
                    // increase the depth
                    foreach(UIWidget temp in this.uiWidgets)
                    {
                        if(temp != null)
                        {
                            temp.depth += depthAdd;
                        }
                    }
                }

            }
            if (cur <= 1 && bHasShow2 == true)
            {
                if (!animation.isPlaying || bForceAnimation)
                {
                    // Deactive
                    this.transform.FindChild("Root/HP_state2").gameObject.SetActive(false);

                    animation["HPAnimation"].normalizedTime = 1f;
                    animation["HPAnimation"].speed = -1f;
                    animation.Play("HPAnimation");
                    bHasShow2 = false;
                    bForceAnimation = false;

                    int depthAdd = 2500;
                    if (m_actor.TeamID != TSingleton<LevelInfoManager>.GetInstance().PlayerTeamID)
                    {
                        depthAdd = 4000;
                    }

                    // decrease the depth
                    foreach (UIWidget temp in this.uiWidgets)
                    {
                        if (temp != null)
                        {
                            temp.depth -= depthAdd;
                        }
                    }
                }
            }

        }
        else // if not myself
        {
            // For other characters the count value is ignored. The layout is shown while the main
            // hero's current enemy is this actor, and hidden otherwise.
            int heroId = TSingleton<LevelInfoManager>.GetInstance().GetMainHeroID();

            DynamicCharactor myHero = DynamicCharactorMgr.GetInstance().FindCharactor(heroId);
            if(myHero != null && myHero.m_CurrentEnemy.Value == this.m_actor)
            {
                // target me.
                if (bHasShow2 == false)
                {
                    if (!animation.isPlaying || bForceAnimation)
                    {
                        // active 
                        this.transform.FindChild("Root/HP_state2").gameObject.SetActive(true);
                        animation["HPAnimation"].normalizedTime = 0f;
                        animation["HPAnimation"].speed = 1f;
                        animation.Play("HPAnimation");

                        //add audio
                        TSingleton<galvaTra.Audio.AudioController>.GetInstance().PlayAudio(1201);

                        bHasShow2 = true;
                        bForceAnimation = false;

					int depthAdd = 2500;
					if (m_actor.TeamID != TSingleton<LevelInfoManager>.GetInstance().PlayerTeamID)
					{
						depthAdd = 4000;
					}
					// increase the depth
					foreach (UIWidget temp in this.uiWidgets)
					{
						if (temp != null)
						{
							temp.depth += depthAdd;
						}
					} 

                        // The layout is re-checked once the animation finishes, plus 0.1 seconds,
                        // because changes that arrive while it plays are skipped.
                        StartCoroutine(ReCheckLockCount(animation["HPAnimation"].length + 0.1f));
                    }
                }
            }
            else
            {
                if (bHasShow2 == true)
                {
                    if (!animation.isPlaying || bForceAnimation)
                    {
                        // deactive 
                        this.transform.FindChild("Root/HP_state2").gameObject.SetActive(false);

                        animation["HPAnimation"].normalizedTime = 1f;
                        animation["HPAnimation"].speed = -1f;
                        animation.Play("HPAnimation");
                        bHasShow2 = false;
                        bForceAnimation = false;
					int depthAdd = 2500;
					if (m_actor.TeamID != TSingleton<LevelInfoManager>.GetInstance().PlayerTeamID)
					{
						depthAdd = 4000;
					}

					// decrease the depth
					foreach (UIWidget temp in this.uiWidgets)
					{
						if (temp != null)
						{
							temp.depth -= depthAdd;
						}
					} 

                        StartCoroutine(ReCheckLockCount(animation["HPAnimation"].length + 0.1f));                        
                    }
                }
            }
        }
    }

    /// <summary>
    /// During battle teaching, the parent panel stays invisible for steps ordered before
    /// AppearHero. It becomes visible at GestureOp, and the callback then removes itself. This
    /// relies on the numeric order of the TeachStep values.
    /// </summary>
    private void BattleTeachStep(BattleTeachBaseOp.TeachStep mStep)
    {
        if (null == transParent || null == transParent.GetComponent<UIPanel>())
        {
            return;
        }

        if ((int)mStep < (int)BattleTeachBaseOp.TeachStep.AppearHero && transParent.GetComponent<UIPanel>().alpha > 0)
        {
            transParent.GetComponent<UIPanel>().alpha = 0;
        }
        else if (mStep == BattleTeachBaseOp.TeachStep.GestureOp)
        {
            transParent.GetComponent<UIPanel>().alpha = 1;
            BattleTeachBaseOp.RemoveBattleTeachCallback(BattleTeachStep);
        }
    }

    // Update is called once per frame
    void Update()
    {
        // Deactivates the panel once its cached transform has lost its parent.
        if (this._cachedTransform && this._cachedTransform.parent == null && this.gameObject.activeSelf == true)
        {
            this.gameObject.SetActive(false);
        }


        // Waits until the main hero ID is non-negative, then adds 400 depth, only on the main
        // hero's panel, so the main hero draws above other bars. Clearing the flag tells
        // ResetPanel and Init to subtract it.
        if (_ResetMainAcotrDepth && TSingleton<LevelInfoManager>.GetInstance().GetMainHeroID() >= 0)
        {
            _ResetMainAcotrDepth = false;
            if (m_actor.InstanceID == TSingleton<LevelInfoManager>.GetInstance().GetMainHeroID())
            {
                foreach (UIWidget temp in uiWidgets)
                {
                    temp.depth += 400;
                }
            }
        }

        if (m_Enmity != null && m_actor != null)
        {
            TargetChange(m_actor.CurrentEnemy);
        }
        // Refreshes the T slider every frame.
        if (m_TSlider != null && m_actor != null)
        {
            m_TSlider.value = m_actor.Life / m_actor.MaxLife;
        }

        // The shield width is recomputed every frame while a shield object exists, not only when
        // the shield event fires.
        if (m_actor != null && m_actor.ShielD != null)
        {
            updateshield();
        }
    }
    //星级
    public GameObject StarGo = null;
    /// <summary>
    /// The x position for each star count, indexed by star - 1. StarGo needs at least
    /// StarOffset.Length children, and star must be between 1 and StarOffset.Length, or the index
    /// below is out of range.
    /// </summary>
    public int[] StarOffset = null;
    private void SetStarLevel(int star)
    {
        // The first star children are turned on and the rest off. Example: star 3 with five
        // offsets shows children 0 to 2 and moves StarGo to StarOffset[2].
        for (int i = 0; i < StarOffset.Length; i++)
        {
            if (i < star)
            {
                StarGo.transform.GetChild(i).gameObject.SetActive(true);
            }
            else
            {
                StarGo.transform.GetChild(i).gameObject.SetActive(false);
            }
        }
        StarGo.transform.localPosition = new Vector3(StarOffset[star - 1], StarGo.transform.localPosition.y, 0);
    }

    private UISprite countryIcon;

    /// <summary>
    /// Passes the current LockedCount value as cur after the delay, so the layout matches the count
    /// once the animation has finished.
    /// </summary>
    private IEnumerator ReCheckLockCount(float t)
    {
        yield return new WaitForSeconds(t);

        if (m_actor != null)
        {
            updateLockedCount(m_actor.LockedCount.ValueInt, 0);
        }
    }

    // unitMp
    private UISprite unitMpOne;


}
