/*
 * Drives the on-screen normal-attack button in battle. A click raises the select-target and
 * action-begin level events for the active hero. A press shows a range plane under the hero's
 * feet, and vertical drags pick targets by direction. Each frame, Update advances several timers.
 * Outside PVE, and when the map mode is above TCMM_BATTLE_FB, a long press fills the cooldown
 * sprites and opens a phrase panel; releasing it sends the chosen phrase, subject to a send
 * cooldown and a repeat limit. The plane is built from the object cache when a hero becomes
 * active, scaled to that hero's attack range, and faded in or out depending on whether an enemy is
 * in range. Awake copies inspector references from XDataNormalAttackButton before Start subscribes
 * to the events that OnDestroy removes.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using selneRo.Project.Assets.Scripts.DataManager;
using selneRo.Project.Assets.Scripts.DataManager.Combat;
using selneRo.Project.Assets.Scripts.GameLogic.ConcreteCharactor;
using selneRo.Project.Assets.Scripts.GameStates;
using selneRo.Project.Assets.Scripts.LevelScript.Actor.ActionFSM.AttackTargetFSM;
using selneRo.Project.Assets.Scripts.LevelScript.LevelConfig;
using selneRo.Project.Assets.Scripts.LevelScript.LevelUtility;
using selneRo.Project.Assets.Scripts.UIInterface;
using evvaRa.Charactor;
using galvaTra.Audio;
using galvaTra.Charactor;
using galvaTra.MemCache.GameObjectCachePool;
using cybeZo;
using cybeZo.Helper;
using selneRo.GameLogic.UILogic;
using System.Linq;
using static evvaRa.Charactor.CharactorDataDefine;

namespace selneRo.Project.UIScript
{   
    /// <summary>
    /// 攻击按钮
    /// </summary>
    public class NormalAttackButton : MonoBehaviour
    {
        #region Fields

        /// <summary>
        /// Seconds a press must last to open the phrase panel while the active hero is alive. It is
        /// also the scale factor for the first two cooldown sprites in PressButtonTimer.
        /// </summary>
        private const float SHOW_ALIVE_TER_TIME = 0.7f;

        /// <summary>
        /// Press duration used while the hero is dead. CrossFadeMotion also uses it as the minimum
        /// gap, in seconds, between a previous cross-fade and a new show fade.
        /// </summary>
        private const float SHOW_DIE_TER_TIME = 0.3f;

		/// <summary>
		/// Audio id played on an upward drag; Awake overwrites it from XDataNormalAttackButton.
		/// </summary>
		public int UpSound = 0;

		/// <summary>
		/// Audio id played on a downward drag; Awake overwrites it from XDataNormalAttackButton.
		/// </summary>
		public int DownSound = 0;


		/// <summary>
		/// Seconds after a phrase is sent during which a further send is refused with a tip.
		/// </summary>
		private const int SHOW_TER_INTERVAL_TIME = 4;
        private const int FORBID_TIME = 10;
	    /// <summary>
	    /// Number of sends inside one window that switches on the send ban.
	    /// </summary>
	    private const int SHOW_TER_MAX_TIME = 3;
	    /// <summary>
	    /// Length in seconds both of the send-count window and of the ban that follows it.
	    /// </summary>
	    private const int SHOW_TER_INTERVAL_MAX_TIME = 15;
        /// <summary>
        /// Button alpha while the hero's NormalAttackState is off during battle.
        /// </summary>
        private const float DISABLE_ALPHA = 0.5f;
        /// <summary>
        /// Margin added to the attack range on each side when sizing the plane: diameter =
        /// (AttackRange + COLLDER) * 2.
        /// </summary>
        float COLLDER = 1f;

        /// <summary>
        /// 攻击按钮碰撞框(长按有可能导致碰撞体关闭让人感知不到攻击方向)
        /// </summary>
		public SphereCollider buttonCollider;

	    /// <summary>
	    /// Instance ids of monsters already switched to. It is emptied once no unvisited monster
	    /// remains, so the cycle starts over.
	    /// </summary>
	    private List<int> cachedSwitchTargetList = new List<int>();
        /// <summary>
        /// Set to false when a show fade starts; while false, Update keeps calling OnRelease until
        /// the hide fade is issued.
        /// </summary>
        private bool isRelease = true;//是否播完隐藏动画
		private bool IsOnPress = false;//一开始是否按下
		private bool mDragUpLock = false;//是否锁向上
		private bool mDragDownLock = false;//是否锁向下
		private UIWidget mAttackWidget;//攻击按钮
		private GameObject objLanguagePanel;//选台词的面板
		private Animation mAnimation;
        /// <summary>
        /// Created in Start; OnClick returns early when it refuses the click.
        /// </summary>
        private WrongClickDetector mWrongClickDetector;
		/// <summary>
		/// Fed the press and drag events on this button so OnPressUp can read the last drag
		/// direction.
		/// </summary>
		private UpOrDownDrag mUpOrDownDrag;


		/// <summary>
		/// 当前施法的英雄
		/// </summary>
		private DynamicCharactor curHero;

        /// <summary>
        /// Drag feedback animation, taken from XDataNormalAttackButton in Awake with both clips
        /// sped up to 3.
        /// </summary>
        private Animation anim;
 
        // 攻击技能效果资源
        private GameObject m_attackEffectTrans = null;

        /// <summary>
        /// Animation on the plane's first child, switched between skilleffect_show and
        /// skilleffect_hide by CrossFadeMotion.
        /// </summary>
        private Animation m_attackEffectMotion = null;

        // 按下间隔
        private UISprite[] spPressTimeCD;

        // 战斗按钮
        private UISprite spAttackButton;

        // 资源对象
        private Material[] materials;

        // 播放动画时间
        private float crossfadetime = 0.0f;

        // 隐藏时间
        private float m_DisapperTime = 0f;

        /// <summary>
        /// Mirrors the press state from OnPress; PressButtonTimer accumulates press time only while
        /// it is true and clears it when the panel opens.
        /// </summary>
        private bool bPressAttackButton = false;
        /// <summary>
        /// Press duration needed to open the panel; OnCurActiveHero sets it to 0.7 s while alive
        /// and 0.3 s while dead.
        /// </summary>
        private float showTerTime = SHOW_ALIVE_TER_TIME;

        /// <summary>
        /// True from the moment a long press opens the phrase panel until HideTermWordPanel runs on
        /// the next press.
        /// </summary>
        private bool bShowTermButton = false;
        /// <summary>
        /// Set when a phrase is sent; ShowTermWordTimer clears it after SHOW_TER_INTERVAL_TIME
        /// seconds.
        /// </summary>
        private bool bRequestTermWord = false;
        /// <summary>
        /// Send ban, set after SHOW_TER_MAX_TIME sends and cleared by either window timer.
        /// </summary>
        private bool bForbidWord = false;

        private float addForbidWordTime = 0f;
        /// <summary>
        /// Sends counted in the current window. It is a float but is only ever incremented by one
        /// or reset to zero.
        /// </summary>
        private float addShowTerTimes = 0f;
        /// <summary>
        /// Time elapsed in the current send window, advanced only while between one and
        /// SHOW_TER_MAX_TIME - 1 sends are counted.
        /// </summary>
        private float addShowTerIntervalTime = 0f;
        private float addPressTime = 0f;
        private float addShowTime = 0f;

        #endregion
       

        #region MONO
        private void Start()
        {
            // Resets the move-attack rule state before any click can consult it.
            MoveAttackRule.Reset();

            // The first hero activation builds the range plane and hooks the state listeners.
            BvEventProcess.Instance.onPlayerHeroActive += OnActiveHero;
         
            mWrongClickDetector = new WrongClickDetector();
            mUpOrDownDrag = new UpOrDownDrag(this.gameObject);

            UIEventManager.Instance.AddEventListener(UIEventDefine.NormalEvent.BattleShop_ShowPanel, _OnShowBattleShopPanel);
            UIEventManager.Instance.AddEventListener(UIEventDefine.NormalEvent.BattleShop_HidePanel, _OnHideBattleShopPanel);

	    LevelEventManager.GetInstance().AddEventListener(LevelEventDefine.BATTLE_START, _OnActiveActorChanged);

            // Replaces the shared static notifier with a new one starting at true, then listens so
            // that pausing disables the button collider.
            BattlePauseStatePanel.IsPlayingGame = new cybeZo.TSimpleNotifier<bool>(true);
            BattlePauseStatePanel.IsPlayingGame.AddListener(GamePlayingState);

            // The widget's alpha is the dim/bright signal for whether the button is usable.
            mAttackWidget = GetComponent<UIWidget>();

			//默认攻击按钮可以显示
			if ( buttonCollider )
			{
				buttonCollider.enabled = true;
			}
			if ( mAttackWidget )
			{
				mAttackWidget.alpha = 1f;
			}

            // Optional child sprite; it stays null when the path is absent.
            Transform attack = transform.FindChild("UIPerformance/Sword/Sprite");
            if (attack != null)
            {
                spAttackButton = attack.GetComponent<UISprite>();
            }
        }

        private void OnDestroy()
        {
            if (null != m_attackEffectTrans)
            {
                // The plane is destroyed here instead of being handed back to the cache.
                GameObject.Destroy(m_attackEffectTrans);
            }

            // Removes the alive listener from whichever hero is active at destroy time.
            if (null != BvEventProcess.Instance.CurActiveHero)
            {
                BvEventProcess.Instance.CurActiveHero.Alive.RemoveListener(OnCurActiveHero);
            }

            UIEventManager.Instance.RemoveEventListener(UIEventDefine.NormalEvent.BattleShop_ShowPanel, _OnShowBattleShopPanel);
            UIEventManager.Instance.RemoveEventListener(UIEventDefine.NormalEvent.BattleShop_HidePanel, _OnHideBattleShopPanel);

	    LevelEventManager.GetInstance().RemoveEventListener(LevelEventDefine.BATTLE_START, _OnActiveActorChanged);

            BattlePauseStatePanel.IsPlayingGame.RemoveListener(GamePlayingState);

			if ( curHero != null )
			{
				// Detaches from the last hero passed to OnActiveHero.
				curHero.RemoveStateChangeListener(CAttackTargetFSM.NormalAttackState, UpdateNormalAttackState);
			}
        }

        private void Update()
        {
            // Long-press timing runs only outside PVE and above TCMM_BATTLE_FB, the same test
            // ShowTermWordPanel and HideTermWordPanel use.
            if (cybeZo.TSingleton<CombatDataRemoteManager>.GetInstance().TeamMode != CombatTeamMode.TCTM_PVE && cybeZo.TSingleton<CombatDataRemoteManager>.GetInstance().MapMode > CombatMapMode.TCMM_BATTLE_FB)
            {
                PressButtonTimer();
            }
            // The phrase timers advance every frame, even before any hero is active.
            ShowTermWordTimer();
            ShowTermInerValTimer();
            ForbidWordTimer();

            if(null == curHero)
            {
                return;
            }

            // Not pressed, or phrase panel open: the plane is driven toward hidden.
            if (!IsOnPress || bShowTermButton)
            {
                // Measures how long the plane has gone without SetDisColor showing it. OnRelease
                // uses this to force a hide after 2 s.
                m_DisapperTime += Time.deltaTime;

                // Calls OnRelease each frame until it actually issues the hide fade and sets
                // isRelease.
                if (!isRelease)
                {
                    OnRelease();
                    return;
                }
                // Once hidden for over a second, a still-visible tint (alpha above 0.05) triggers
                // another show fade and clears isRelease again.
                if (m_DisapperTime > 1.0f && materials != null && materials.Length > 0)
                {
                    if (materials[0].GetColor("_TintColor").a > 0.05f &&  m_attackEffectMotion!= null && !m_attackEffectMotion.IsPlaying("skilleffect_show"))
                    {
                        CrossFadeMotion(1,false);
                        isRelease = false;
                    }
                }
                return;
            }

            // While pressed, the plane shows when no enemy is in range and hides when one is.
            if (curHero.staticData != null)
            {  
                SetDisColor(CanAttackOther());
            }
        }

        /// <summary>
        /// Scratch list shared by CanAttackOther and SwitchAttackTarget; each clears it before use.
        /// </summary>
        private List<ObjInSceneNode> m_listTmpObj = new List<ObjInSceneNode>();
        /// <summary>
        /// Returns true when at least one living enemy player, monster, building or servant is
        /// within attack range of curHero. The scene query is first narrowed to objects accepted by
        /// the callback below.
        /// </summary>
        private bool CanAttackOther()
        {
            m_listTmpObj.Clear();
            // Broad search radius. For example, colliderRaidus 0.5 and AttackRange 3 give 0.5 + 2
            // + 3 = 5.5, before the precise bound check below.
            float fDetectRange = curHero.colliderRaidus + 2 + curHero.staticData.AttackRange;


            SceneMgr.GetInstance().ProcessNearObj(new Vector2(curHero.transform.position.x, curHero.transform.position.z), m_listTmpObj, fDetectRange,
                (obj) =>
                {
                    DynamicCharactor hHero = obj.GetDynamicCharactor();
                    if (null == hHero)
                    {
                        return 0;
                    }

                    //只检查活的
                    if (hHero.Alive.Value == false)
                    {
                        return 0;
                    }

                    //跳过自身
                    if (hHero.TeamID == curHero.TeamID)
                    {
                        return 0;
                    }

                    //只选择自己的敌人
                    if (false == curHero.Alive.Value)
                    {
                        return 0;
                    }

                    // Only these four role types can make the button count an enemy in range;
                    // bosses and other types return 0 here.
                    if (hHero.staticData.RoleType == EACTORROLETYPE.ACTORROLETYPE_PLAYER
                        || hHero.staticData.RoleType == EACTORROLETYPE.ACTORROLETYPE_MONSTER
                        || hHero.staticData.RoleType == EACTORROLETYPE.ACTORROLETYPE_BUILDING
                        || hHero.staticData.RoleType == EACTORROLETYPE.ACTORROLETYPE_SERVANT)
                    {
                        //在范围内
                        if (curHero.staticData != null && hHero.transform.position.DistanceInScopeWithBound(hHero.colliderRaidus,curHero.transform.position,curHero.colliderRaidus,curHero.staticData.AttackRange))
                        {
                            return 1;
                        }
                    }

                    return 0;
                });

            // The list is emptied before returning true so no actor references linger in it.
            if (m_listTmpObj.Count > 0)
            {
                m_listTmpObj.Clear();
                return true;
            }
            return false;
        }

        // 点击时选中攻击距离和角度
        public void SetDisColor(bool key)
        {
            // Nothing to show until _GetObject has built the plane.
            if (null == m_attackEffectTrans)
            {
                return;
            }
            // Materials are read lazily from the renderers under the plane's first child;
            // _OnActiveActorChanged sets them back to null so they are read again.
            if (null == materials)
            {
                MeshRenderer[] effectlist = m_attackEffectTrans.transform.GetChild(0).GetComponentsInChildren<MeshRenderer>();
                for (int i = 0; i < effectlist.Length; i++)
                {
                    materials = effectlist[i].materials;
                }
            }
            // Still null when no renderer was found under the plane.
            if (null == materials)
            {
                return;
            }
            // 不可攻击对象隐藏平面
            if (key)
            {
                m_attackEffectTrans.SetActive(false);
            }
            else
            {
                // Showing the plane restarts the disappear timer that Update uses to fade it out.
                m_attackEffectTrans.SetActive(true);
                m_DisapperTime = 0;

                if (materials.Length > 0)
                {
                    // Re-issues the show fade only when the tint is nearly transparent (alpha
                    // below 0.1), no show is playing, and the previous hide has been issued.
                    if (materials[0].GetColor("_TintColor").a < 0.1f && m_attackEffectMotion != null && !m_attackEffectMotion.IsPlaying("skilleffect_show") && isRelease)
                    {
                        CrossFadeMotion(1, false);
                    }
                }
            }
        }

        /// <summary>
        /// 点攻击按钮，发动攻击
        /// </summary>
		private void OnClick()
		{
            //调用点击攻击按钮事件，由外部脚本决定是否执行相应时间调用
            UIEventManager.Instance.RaiseEvent(UIEventDefine.ButtonEvent.ClickNormalAttackButton, null);

			if ( BvEventProcess.Instance.CurActiveHero == null ) {
				return;
			}

			// Taps the detector refuses produce no target selection and no action.
			if ( mWrongClickDetector != null && mWrongClickDetector.CheckCanClick() == false )
            {
				return;
            }

            // SELECT target type tells the level to choose a target for the hero.
            CharactorTargetArg ctag = new CharactorTargetArg();
            ctag.targetType = selneRo.Project.Assets.Scripts.LevelScript.Actor.ActionFSM.TargetType.SELECT;

	        ChangeActionArgs cag = TEventArgs<ChangeActionArgs>.AutoCreate();
	        cag.actionStatus = CharMainStateDefine.EACTORMAINSTATUS_ATTACK;
	        // With move-attack on, the source depends on whether an attack may cut into movement;
	        // otherwise the click always counts as direct input.
	        if (DefaultSettingDefine.DefaultSetting_IsMoveAttack)
	        {
                if (MoveAttackRule.AttackCanInterruptMove(BvEventProcess.Instance.CurActiveHero))
                {
                    cag.operationt_changesource = selneRo.Project.Assets.Scripts.LevelScript.Actor.ActionFSM.OperationTypeSource.OPERATIONT_INPUT;
                }
                else
                {
                    cag.operationt_changesource = selneRo.Project.Assets.Scripts.LevelScript.Actor.ActionFSM.OperationTypeSource.SCENARIO_AUTOATTACK;
                }
	        }
	        else
	        {
		        cag.operationt_changesource = selneRo.Project.Assets.Scripts.LevelScript.Actor.ActionFSM.OperationTypeSource.OPERATIONT_INPUT;
	        }

			// The select event is raised before ACTION_BEGIN so the hero already has a target when
			// the action starts.
			LevelEventManager.GetInstance().RaiseEvent(LevelEventDefine.SELECT_TARGET, BvEventProcess.Instance.CurActiveHero, ctag);

            // When the current attack can be interrupted, the request becomes IDLE instead of
            // ATTACK.
            if (MoveAttackRule.AttackCanInterrupted(BvEventProcess.Instance.CurActiveHero))
            {
				cag.actionStatus = CharMainStateDefine.EACTORMAINSTATUS_IDLE;
            }
            LevelEventManager.GetInstance().RaiseEvent(LevelEventDefine.ACTION_BEGIN, BvEventProcess.Instance.CurActiveHero, cag);

		}

		/// <summary>
		/// NGUI press message: value is true on press and false on release.
		/// </summary>
		private void OnPress(bool value)
		{
            // Cleared first so the early returns below leave the button treated as not pressed.
            IsOnPress = false;
			if (bShowTermButton)
			{ 
				// A press while the phrase panel is open closes it and may send the selected
				// phrase.
				HideTermWordPanel();
			}
			bPressAttackButton = value;
			// spPressTimeCD is only assigned in Awake when XDataNormalAttackButton is present.
			for (int i = 0; i < spPressTimeCD.Length; i++)
			{
				spPressTimeCD[i].fillAmount = 0;
			}
			if (null == m_attackEffectTrans)
			{
				return;
			}

            if (null == curHero)
            {
                return;
            }

			// The press state is recorded only once both the plane and a hero exist.
			IsOnPress = value;
			if (value)
			{ 
                OnPressDown();


                // The plane becomes visible immediately; the show fade is skipped if it is already
                // playing.
                m_attackEffectTrans.SetActive(true);
                if (m_attackEffectMotion != null && !m_attackEffectMotion.IsPlaying("skilleffect_show"))
                {
                    CrossFadeMotion(1,true);
                    isRelease = false;
                }
            }
            else
            {
                OnPressUp();

                // Release goes straight into the hide fade.
                OnRelease();
            }
        }

        /// <summary>
        /// Issues the hide fade unless it is already playing. After 2 s without a show, it is
        /// issued regardless, and isRelease is set so Update stops calling.
        /// </summary>
        private void OnRelease()
        {
            if (m_attackEffectMotion == null)
            { 
                return;
            }

            if (m_attackEffectMotion.animation != null)
            {
                if (!m_attackEffectMotion.animation.IsPlaying("skilleffect_hide") || m_DisapperTime > 2.0f)
                {
                    CrossFadeMotion(0, false);
                    m_DisapperTime = 0;
                    isRelease = true;

                }
            }
        }

        /// <summary>
        /// type 0 fades to hide and type 1 to show; any other value only stamps the time.
        /// </summary>
        private void CrossFadeMotion(int type, bool flags)
        {
            if (null == m_attackEffectMotion || null == m_attackEffectMotion.animation)
            {
                return;
            }

            if (type == 0)
            {
                m_attackEffectMotion.animation.CrossFade("skilleffect_hide");
            }
            else if (type == 1)
            {
                // A show request within 0.3 s of the last cross-fade is dropped without updating
                // the stamp. For example, a hide at 10.0 s followed by a show request at 10.2 s is
                // ignored, while a request at 10.35 s plays.
                if (Time.time - crossfadetime < SHOW_DIE_TER_TIME)
                {
                    return;
                }
                m_attackEffectMotion.animation.CrossFade("skilleffect_show");
            }
            crossfadetime = Time.time;
        }

        /// <summary>
        /// Moves the NormalAttackState listener to the new hero and builds the plane on first use.
        /// </summary>
        private void OnActiveHero(DynamicCharactor hero) 
		{
			if ( hero == null ) {
				return;
			}

			if ( curHero != null ) {
				curHero.RemoveStateChangeListener(CAttackTargetFSM.NormalAttackState, UpdateNormalAttackState);
			}


			curHero = hero;

            // _GetObject returns at once when a plane exists, so the plane is created and parented
            // for the first hero passed here.
            _GetObject(hero);

            curHero.AddStateChangeListener(CAttackTargetFSM.NormalAttackState, UpdateNormalAttackState);

            if ( BvEventProcess.Instance.CurActiveHero != null ) {
				// The alive listener decides whether the long press needs 0.7 s or 0.3 s.
				BvEventProcess.Instance.CurActiveHero.Alive.AddListener(OnCurActiveHero);
			}
			
		}

        private void _GetObject(DynamicCharactor hero)
        {
            if (null != m_attackEffectTrans)
            {
                return;
            }

            // Takes the plane prefab instance from the game-object cache.
            m_attackEffectTrans = cybeZo.TSingleton<GameObjectCacheMgr>.GetInstance().GetObject("Effect/SkillSelectEffect/skillplane_c1", Vector3.zero, true) as GameObject;
            if (null != m_attackEffectTrans && null != BvEventProcess.Instance.CurActiveHero)
            {
                // Parented to the hero's foot transform so the plane follows the hero.
                m_attackEffectTrans.transform.parent = hero.transform.FindTransform(GlobalDefine.PLAYER_FOOT_NAME);
                m_attackEffectTrans.transform.localPosition = Vector3.zero;
                m_attackEffectTrans.transform.localRotation = Quaternion.identity;
                m_attackEffectTrans.transform.localScale = Vector3.one;

                //要考虑人物大小, 不考虑效果大小
                Vector3 scale = m_attackEffectTrans.transform.parent != null ? m_attackEffectTrans.transform.parent.lossyScale : Vector3.one;
                scale.x = (scale.x == 0.0f) ? 100 : (1.0f/scale.x);
                scale.y = (scale.y == 0.0f) ? 100 : (1.0f/scale.y);
                scale.z = (scale.z == 0.0f) ? 100 : (1.0f/scale.z);

                m_attackEffectTrans.transform.GetChild(0).localScale = Vector3.Scale(new Vector3((hero.staticData.AttackRange + COLLDER) * 2, (hero.staticData.AttackRange + COLLDER) * 2, 1), scale);
                //因为放大之后，往上
                m_attackEffectTrans.transform.GetChild(0).localPosition = new Vector3(0f,0.2f,0f);

                // The plane's fades are played on this child's Animation.
                m_attackEffectMotion = m_attackEffectTrans.transform.GetChild(0).animation;


                _ResetEfffect(m_attackEffectTrans);
                // Kept hidden until a press or SetDisColor shows it.
                m_attackEffectTrans.SetActive(false);
            }
        }

	    /// <summary>
	    /// Alive-state listener for the active hero; it picks the long-press duration.
	    /// </summary>
	    private void OnCurActiveHero(bool cur, bool last) {
		    if ( cur ) {
			    showTerTime = SHOW_ALIVE_TER_TIME;
		    } else {
			    showTerTime = SHOW_DIE_TER_TIME;
		    }

	    }

        /// <summary>
        /// For every material under the plane's first child, swaps in the ZAlways particle shader
        /// and sets _TintColor to (160, 110, 50)/255 at alpha 0.5. The shader is loaded from an
        /// asset bundle when FS.IS_AB is set, otherwise found by name.
        /// </summary>
        private void _ResetEfffect(GameObject Effectobj)
        {
            if (null == Effectobj)
            {
                return;
            }
            if (Effectobj.transform.childCount < 1)
            {
                return;
            }

            MeshRenderer[] effectlist = Effectobj.transform.GetChild(0).GetComponentsInChildren<MeshRenderer>();
            for (int i = 0; i < effectlist.Length; i++)
            {
                if (effectlist[i].materials == null)
                {
                    continue;
                }
                for (int j = 0; j < effectlist[i].materials.Length; j++)
                {
                    if (null == effectlist[i].materials[j])
                    {
                        continue;
                    }
                    if (cybeZo.FS.IS_AB)
                    {
                        effectlist[i].materials[j].shader = cybeZo.FS.LoadShader("ParticleCombinedBlend_ZAlways", typeof(Shader)) as Shader;
                    }
                    else
                    {
                        effectlist[i].materials[j].shader = Shader.Find("Custom/OffScreenParticle/ParticleCombinedBlend-ZAlways"); 
                    }
                    // Starting alpha 0.5 is above the 0.1 threshold in SetDisColor, so that method
                    // does not re-fade a freshly reset plane.
                    effectlist[i].materials[j].SetColor("_TintColor", new Color(160f / 255f, 110f / 255f, 50f / 255f, 0.5f));
                }
            }
        }

		/// <summary>
		/// NormalAttackState listener. Entering the state brightens and enables the button unless
		/// the battle shop is open. Leaving it dims and disables the button only during BattleStart
		/// with the hero alive.
		/// </summary>
		private void UpdateNormalAttackState(bool cur, bool last)
		{
			if ( cur )
			{
				//直接常驻可攻击时，不判定体力以上状态，防止切换时按钮亮暗
				if ( !BattleViewManager.BattleShopOpen )
				{
					//开启碰撞体恢复亮
					if ( buttonCollider )
					{
						buttonCollider.enabled = true;
					}
					if ( mAttackWidget )
					{
						mAttackWidget.alpha = 1f;
					}
				}
			}
			else
			{
				//菜单关闭、游戏中、英雄存活
				if ( cybeZo.TSingleton<GameStateManager>.GetInstance().CurrentState == GameState.BattleStart && BvEventProcess.Instance.CurActiveHero.Alive.Value == true )
				{
					//等碰撞体结束后显示为灰
					if ( buttonCollider )
					{
						buttonCollider.enabled = false;
					}
					if ( mAttackWidget )
					{
						mAttackWidget.alpha = DISABLE_ALPHA;
					}
				}
			}
		}

        private void OnPressDown()
        {
            if (mUpOrDownDrag != null)
            {
                // Starts a new drag measurement on every press.
                mUpOrDownDrag.OnDragStart();
            }

            // Both locks reset on press, so each direction fires at most once per press.
            mDragUpLock = false;
            mDragDownLock = false;
        }

        /// <summary>
        /// NGUI drag message. A per-event delta above 10 pixels up or below -10 pixels down
        /// triggers that direction once, and only when GlobalDefine.DragSwitchTarget is on.
        /// </summary>
        private void OnDrag(Vector2 delta)
        {
            if (!GlobalDefine.DragSwitchTarget)
                return;

            if (mUpOrDownDrag != null)
            {
                mUpOrDownDrag.OnDrag(delta);
            }

            if (!mDragUpLock && delta.y > 10)
            {
                mDragUpLock = true;
                OnDragUp();
            }

            if (!mDragDownLock && delta.y < -10)
            {
                mDragDownLock = true;
                OnDragDown();

                // The down drag also raises SOLIDER_ATTACK with no sender or arguments.
                LevelEventManager.GetInstance().RaiseEvent(LevelEventDefine.SOLIDER_ATTACK, null, null);
            }
        }
        
        /// <summary>
        /// Leaving the button while dragging sets the down lock, so only an upward drag can still
        /// fire during this press.
        /// </summary>
        private void OnDragOut()
        {
            if (mUpOrDownDrag != null)
            {
                mUpOrDownDrag.OnDragOut();
            }

            mDragDownLock = true;
        }

	    private void OnPressUp()
	    {
		    if ( mUpOrDownDrag == null ) {
			    return;
		    }

		    if (mUpOrDownDrag.LastDrag == UpOrDownDrag.DragType.DragUp)
		    {
		    }
	    }

        /// <summary>
        /// 上滑
        /// </summary>
        private void OnDragUp()
        {
	       
			SelectTargetHelper.ClearSoliderTargetList();
			AudioController.GetInstance().PlayAudio(UpSound);
            SelectTargetHelper.AutoSelectAttackTarget(BvEventProcess.Instance.CurActiveHero, DragDirection.DD_UP, false);


            if (anim != null)
            {
                anim.Play("SkillAttackHeroAnimation");
            }
           
        }

        /// <summary>
        /// 下滑
        /// </summary>
        private void OnDragDown()
        {
			SelectTargetHelper.ClearHeroTargetList();
			AudioController.GetInstance().PlayAudio(DownSound);
            SelectTargetHelper.AutoSelectAttackTarget(BvEventProcess.Instance.CurActiveHero, DragDirection.DD_DOWN, true);

            if (anim != null)
            {
                anim.Play("SkillAttackDogfaceAnimation");
            }
        }

	    /// <summary>
		/// 切换攻击目标
		/// 优先级：BOSS>副BOSS>英雄>伙伴>小怪
		/// </summary>
		private void SwitchAttackTarget()
        {
	        if (cybeZo.TSingleton<CombatDataRemoteManager>.GetInstance().MapMode !=
	            CombatMapMode.TCMM_THIRTEEN_MIDDEN)
	        {
                if (SwitchAttackTargetOnTurn(EACTORROLETYPE.ACTORROLETYPE_BOSS))
                {
                    return;
                }

                if (SwitchAttackTargetOnTurn(EACTORROLETYPE.ACTORROLETYPE_BOSS_SERVANT))
                {
                    return;
                }

                if (SwitchAttackTargetOnTurn(EACTORROLETYPE.ACTORROLETYPE_MONSTER))
	            {
	                return;
	            }
	            if (SwitchAttackTargetOnTurn(EACTORROLETYPE.ACTORROLETYPE_BUILDING))
	            {
	                return;
                }

                if (SwitchAttackTargetOnTurn(EACTORROLETYPE.ACTORROLETYPE_PLAYER))
                {
                    return;
                }
                if (SwitchAttackTargetOnTurn(EACTORROLETYPE.ACTORROLETYPE_PLAYER_SERVANT))
                {
                    return;
                }
                //切换目标
	            if (SwitchAttackTargetOnTurn(EACTORROLETYPE.ACTORROLETYPE_SERVANT))
                {

                    return;
                }

            }
	        else
	        {
                if (SwitchAttackTargetOnTurn(EACTORROLETYPE.ACTORROLETYPE_BOSS))
                {
                    return;
                }

	            if (SwitchAttackTargetOnTurn(EACTORROLETYPE.ACTORROLETYPE_BOSS_SERVANT))
                {
                    return;
                }

                if (SwitchAttackTargetOnTurn(EACTORROLETYPE.ACTORROLETYPE_MONSTER))
				{
					return;
				}
				if (SwitchAttackTargetOnTurn(EACTORROLETYPE.ACTORROLETYPE_BUILDING))
				{
					return;
		        }

                if (SwitchAttackTargetOnTurn(EACTORROLETYPE.ACTORROLETYPE_PLAYER))
                {
                    return;
                }
                if (SwitchAttackTargetOnTurn(EACTORROLETYPE.ACTORROLETYPE_PLAYER_SERVANT))
                {
                    return;
                }

                if (SwitchAttackTargetOnTurn(EACTORROLETYPE.ACTORROLETYPE_SERVANT))
                {
                    return;
                }
            }
		    // No role type produced a target, so the current enemy is cleared.
		    BvEventProcess.Instance.CurActiveHero.ChangeCurrentEnemy(null, false, false);
        }

		/// <summary>
		/// 轮流切换目标类型
		/// 
		/// 经过之前切换目标列表切换小怪后直接切换目标列表
		/// </summary>
		/// <param name="roleType"></param>
        private bool SwitchAttackTargetOnTurn(EACTORROLETYPE roleType)
        {
            if (BvEventProcess.Instance.CurActiveHero == null)
            {
                return false;
            }
            if (roleType == EACTORROLETYPE.ACTORROLETYPE_MONSTER)
            {
                if (SwitchAttackTarget(roleType))
                {
                    return true;
                }
                else
                {
                    cachedSwitchTargetList.Clear();
                    return SwitchAttackTarget(roleType);
                }
            }
            else
            {
                return SwitchAttackTarget(roleType);
            }
        }

		/// <summary>
		/// Needs the ACTORSTATE_LOCKEDTARGET state. Candidates must be living, fully visible
		/// enemies of the given role type, other than the current target and any cached monster,
		/// and within SelectTargetRange.
		/// </summary>
		private bool SwitchAttackTarget(EACTORROLETYPE roleType)
		{
			if (BvEventProcess.Instance.CurActiveHero == null)
			{
				return false;
			}

			bool b = false;
			BvEventProcess.Instance.CurActiveHero.GetState(selneRo.Project.Assets.Scripts.GameLogic.EActorState.ACTORSTATE_LOCKEDTARGET, out b);
			//如果当前没有锁定目标的状态，不能进行切换目标
			if (!b)
			{
				return false;
			}


			// -1 matches no instance id, so with no current target nothing is excluded for that
			// reason.
			int lastTargetInstanceId = -1;
			DynamicCharactor curTarget = BvEventProcess.Instance.CurActiveHero.CurrentEnemy;
			if (curTarget != null)
			{
				lastTargetInstanceId = curTarget.InstanceID;
			}

		    m_listTmpObj.Clear();
		    float fDetectRange = BvEventProcess.Instance.CurActiveHero.staticData.SelectTargetRange;

		    SceneMgr.GetInstance().ProcessNearObj(new Vector2(curHero.transform.position.x, curHero.transform.position.z), 
		        m_listTmpObj, fDetectRange,
			    (ac) =>
			    {
			        DynamicCharactor hHero = ac.GetDynamicCharactor();
			        if (hHero == null || hHero.TeamID == BvEventProcess.Instance.CurActiveHero.TeamID)
			        {
			            return 0;
			        }

			        if (hHero.InstanceID == lastTargetInstanceId)
			        {
			            return 0;
			        }

					if (cachedSwitchTargetList.Contains(hHero.InstanceID))
					{
						return 0;
					}
			        if (hHero.staticData.RoleType != roleType)
			        {
			            return 0;
			        }

			        if (hHero.Alive.Value == false)
			        {
			            return 0;
			        }

			        if (hHero.VisibleMask != 0)
			        {
			            return 0;
			        }

			        // The range is re-checked as a 3D distance from the active hero.
			        if (Vector3.Distance(hHero.transform.position, BvEventProcess.Instance.CurActiveHero.transform.position) 
						> BvEventProcess.Instance.CurActiveHero.staticData.SelectTargetRange)
			        {
			            return 0;
			        }
			        return 1;
			    }
			);

			// Monsters are taken nearest first, and each pick is cached so the next switch moves
			// to the next nearest.
			if (roleType == EACTORROLETYPE.ACTORROLETYPE_MONSTER)
			{
				m_listTmpObj.Sort(
					(obj1, obj2) =>
					{
						DynamicCharactor heroa = obj1.GetDynamicCharactor();
						DynamicCharactor heroi = obj2.GetDynamicCharactor();

						float va = Vector3.Distance(heroa.transform.position, BvEventProcess.Instance.CurActiveHero.transform.position);
						float vi = Vector3.Distance(heroi.transform.position, BvEventProcess.Instance.CurActiveHero.transform.position);
						return va.CompareTo(vi);
					});
				if (m_listTmpObj.Count > 0)
				{
					if (BvEventProcess.Instance.CurActiveHero.ChangeCurrentEnemy(m_listTmpObj[0].GetDynamicCharactor(), false, false))
					{
						cachedSwitchTargetList.Add(m_listTmpObj[0].GetDynamicCharactor().InstanceID);
						m_listTmp.Clear();
						return true;
					}
				}
			}
			else if (m_listTmpObj.Count > 0)
			{
				// Other role types take the first entry in the order ProcessNearObj produced.
				bool enemyChanged = BvEventProcess.Instance.CurActiveHero.ChangeCurrentEnemy(m_listTmpObj[0].GetDynamicCharactor(), false, false);
				m_listTmp.Clear();
				return enemyChanged;
			}
			m_listTmp.Clear();
			return false;
		}

		private List<selneRo.Project.Assets.Scripts.GameLogic.ConcreteCharactor.DynamicCharactor>
			m_listTmp = new List<DynamicCharactor>();


		/// <summary>
		/// BATTLE_START handler. It acts only for the player team with a non-negative actor id.
		/// </summary>
		private void _OnActiveActorChanged(object raiser, EventArgs e)
		{
			ActiveActorChangeArgs arg = e as ActiveActorChangeArgs;
			if (arg == null)
				return;

			//非玩家的则不起作用
			if (arg.TeamID != LevelInfoManager.GetInstance().PlayerTeamID)
			{
				return;
			}

			if (arg.ActorInstID < 0)
			{
				return;
			}

			DynamicCharactor hero = DynamicCharactorMgr.GetInstance().FindCharactor(arg.ActorInstID);
			if (hero != null)
			{
                // Forces SetDisColor to re-read the materials and hides the plane for the new
                // battle.
                materials = null;
                m_attackEffectMotion.enabled = false;
                m_attackEffectTrans.SetActive(false);
                m_attackEffectMotion.enabled = true;
            }

		}


        #endregion


        #region Private Function

	    /// <summary>
	    /// While the battle shop is open, the phrase panel is hidden and the button stops taking
	    /// touches.
	    /// </summary>
	    private void _OnShowBattleShopPanel(object param)
	    {
			if ( objLanguagePanel )
			{
				objLanguagePanel.SetActive( false );
			}
			if ( buttonCollider )
			{
				buttonCollider.enabled = false;
			}
	    }

        /// <summary>
        /// Re-enables the collider without regard to the state it had before the shop opened.
        /// </summary>
        private void _OnHideBattleShopPanel(object param)
        {
			if ( buttonCollider )
			{
				buttonCollider.enabled = true;
			}
        }

        /// <summary>
        /// Collider state saved at pause so resuming restores it. A collider already off when
        /// paused stays off afterwards.
        /// </summary>
        private bool lastAttackBoxcollider = true;
        private void GamePlayingState(bool cur, bool last)
        {
            if (buttonCollider != null)
            {
                if (!cur)
                {
                    lastAttackBoxcollider = buttonCollider.enabled;
                    buttonCollider.enabled = false;
                }
                else
                {
                    buttonCollider.enabled = lastAttackBoxcollider;
                }
            }
        }

        /// <summary>
        /// 长按计时器
        /// </summary>
        private void PressButtonTimer()
        {
            if (bPressAttackButton)
            {
                addPressTime = addPressTime + Time.deltaTime;

                for (int i = 0; i < spPressTimeCD.Length; i++)
                {
					if ( i < 2 )
					{
                    	spPressTimeCD[i].fillAmount = addPressTime / showTerTime * SHOW_ALIVE_TER_TIME;
					}
					else
					{
						spPressTimeCD[i].fillAmount = 0.2f + addPressTime / showTerTime * (1f - 0.2f);
					}
                }

                if (addPressTime > showTerTime)
                {
                    // Clearing the press flag stops the timer from reopening the panel during the
                    // same press.
                    bPressAttackButton = false;
                    addPressTime = 0;
                    ShowTermWordPanel();
                    bShowTermButton = true;
                }
            }
            else
            {
                if (addPressTime != 0)
                {
                    addPressTime = 0;

                    for (int i = 0; i < spPressTimeCD.Length; i++)
                    {
                        spPressTimeCD[i].fillAmount = 0f;
                    }
                }
            }
        }

        /// <summary>
        /// 详请计时器
        /// </summary>
        private void ShowTermWordTimer()
        {
            if (bRequestTermWord)
            {
                addShowTime = addShowTime + Time.deltaTime;

                if (addShowTime > SHOW_TER_INTERVAL_TIME)
                {
                    addShowTime = 0;
                    bRequestTermWord = false;
                }
            }
            else
            {
                addShowTime = 0;
            }
        }

        /// <summary>
        /// 屏蔽间隔计时器
        /// </summary>
	    private void ShowTermInerValTimer()
	    {
			if (addShowTerTimes > 0 && addShowTerTimes < SHOW_TER_MAX_TIME)
			{
				addShowTerIntervalTime = addShowTerIntervalTime + Time.deltaTime;
	            if (addShowTerIntervalTime > SHOW_TER_INTERVAL_MAX_TIME)
                {
	                bForbidWord = false;
	                addShowTerIntervalTime = 0;
	                addShowTerTimes = 0;
	            }
			}
			else if (addShowTerTimes >= SHOW_TER_MAX_TIME)
			{
                bForbidWord = true;
                addShowTerIntervalTime = 0;
			}
			else
			{
				addShowTerIntervalTime = 0;
			}
	    }

        /// <summary>
        /// 冷却计时器
        /// </summary>
	    private void ForbidWordTimer()
	    {
            if (bForbidWord)
            {
                addForbidWordTime = addForbidWordTime + Time.deltaTime;

                if (addForbidWordTime > SHOW_TER_INTERVAL_MAX_TIME)
                {
                    bForbidWord = false;
                    addForbidWordTime = 0;
                    addShowTerTimes = 0;
                }
            }
            else
            {
                addForbidWordTime = 0;
            }
	    }

        /// <summary>
        /// In the long-press modes: allows target selection in the panel, shows it, plays the
        /// talking sound, and plays the panel animation forward with a vibration. Elsewhere it only
        /// hides the panel.
        /// </summary>
        private void ShowTermWordPanel()
        {
            if (cybeZo.TSingleton<CombatDataRemoteManager>.GetInstance().TeamMode != CombatTeamMode.TCTM_PVE && cybeZo.TSingleton<CombatDataRemoteManager>.GetInstance().MapMode > CombatMapMode.TCMM_BATTLE_FB)
            {
                BattleTermWordPanel.canSelectTarget = true;
                if (objLanguagePanel)
                {
                    objLanguagePanel.SetActive(true);
                }
                string animationStr = "Skill_to_LanguageAnimation";
                AudioController.GetInstance().PlayAudio(AudioContentDefine.TALKING);
                bool isForward = true;
                PlayAnimation(animationStr, isForward);
            }
            else if (objLanguagePanel)
            {
                objLanguagePanel.SetActive(false);
            }
        }

        /// <summary>
        /// Plays the panel animation backward. If a phrase was chosen, it sends it, starts the 4 s
        /// cooldown and counts the send. During the cooldown or ban it shows tip 4530 in red
        /// instead.
        /// </summary>
        private void HideTermWordPanel()
        {
            if (cybeZo.TSingleton<CombatDataRemoteManager>.GetInstance().TeamMode != CombatTeamMode.TCTM_PVE && cybeZo.TSingleton<CombatDataRemoteManager>.GetInstance().MapMode > CombatMapMode.TCMM_BATTLE_FB)
            {
                string animationStr = "Skill_to_LanguageAnimation";
                bool isForward = false;
                PlayAnimation(animationStr, isForward);

                if (BattleTermWordPanel.selectTermWordType != TermWordType.None)
                {
                    if (bRequestTermWord || bForbidWord)
                    {
                        BattleViewTips.Instance.OutputTips(BattleViewTips.TipsSource.Default, UIHelper.getString(4530), Color.red);
                    }
                    else
                    {
                        UILogicManager.GetInstance().RaiseUIEvent(UILogicEventDefine.EUILogicEvent.EVENT_SEND_TALK, (int)BattleTermWordPanel.selectTermWordType);
                        bRequestTermWord = true;
                        addShowTerTimes++;
                    }
                }

                // The selection is cleared either way, so the next panel opens with nothing
                // chosen.
                BattleTermWordPanel.selectTermWordType = TermWordType.None;
                if (objLanguagePanel)
                {
                    objLanguagePanel.SetActive(false);
                }

                // Clearing this lets Update stop treating the button as released and lets OnPress
                // skip the hide step next time.
                bShowTermButton = false;
            }
        }

        /// <summary>
        /// Stops any running clip first so forward and backward plays do not overlap.
        /// </summary>
        private void PlayAnimation(string animationStr, bool isForward)
        {
            if (mAnimation != null)
            {
                if (mAnimation.isPlaying)
                {
                    mAnimation.Stop();
                }

                if (isForward)
                {
                    UIHelper.PlayAnimationForward(mAnimation, animationStr);
                    UIHelper.SetHandheldVibrate();
                }
                else
                {
                    UIHelper.PlayAnimationBackward(mAnimation, animationStr);
                }
            }
        }

        #endregion

        /// <summary>
        /// Runs before Start, so the collider, panel and animations are in place when Start and the
        /// first press read them.
        /// </summary>
        private void Awake()
        {
            XDataNormalAttackButton data = this.GetComponent<XDataNormalAttackButton>();
            if( null != data)
            {
                // The script's enabled state follows the data component's.
                this.enabled = data.enabled;

                this.UpSound = data.UpSound;
                this.DownSound = data.DownSound;
                this.buttonCollider = data.buttonCollider;
                this.anim = data.anim;

                this.mAnimation = data.mAnimation;
                this.objLanguagePanel = data.objLanguagePanel;

                if(this.anim != null)
                {
                    // Both clips must exist on anim, because the state indexer is dereferenced
                    // directly.
                    this.anim["SkillAttackDogfaceAnimation"].speed = 3;
                    this.anim["SkillAttackHeroAnimation"].speed = 3;
                }

                this.spPressTimeCD = data.spPressTimeCD;

                // Builds a new array holding the same sprite references, so changes to the data
                // component's array do not affect this one.
                this.spPressTimeCD = new UISprite[data.spPressTimeCD.Length];
                for(int i = 0; i<data.spPressTimeCD.Length; ++i)
                {
                    this.spPressTimeCD[i] = data.spPressTimeCD[ i ];
                }
            }
        }
    }
}
