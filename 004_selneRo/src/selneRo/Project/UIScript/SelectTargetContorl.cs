/*
 * Lets the player choose an enemy hero as the current target: hold the attack button, then drag
 * onto one of up to three hero heads. Pressing shows the touch-area overlay. Drag-in handlers for
 * each area feed OnTouchAreaChanged, which highlights the head under the finger. The highlight is
 * white and the active hero is retargeted when targeting is allowed, or red when it is not.
 * Releasing shows a lock icon on the selected head and hides the heads. The enemy list is built
 * once, on the first battle-started event, and EnemyHeroHeadMgr plays the heads' show and hide
 * animations while tracking which heads are out.
 */
using UnityEngine;

using selneRo.Project.Assets.Scripts.GameLogic.ConcreteCharactor;
using selneRo.Project.Assets.Scripts.LevelScript.LevelConfig;

namespace selneRo.Project.UIScript
{
    public class SelectTargetContorl : MonoBehaviour
    {
        /// <summary>
        /// Areas the finger can be over while the attack button is held; None means the button has
        /// been released.
        /// </summary>
        public enum TouchArea
        {
            None = 0,
            AttackButton,
            Hero_1,
            Hero_2,
            Hero_3,
            Other
        }

        #region XEditor参数
        /// <summary>
        /// Number of head slots; the highlight, lock-icon and per-slot arrays all assume this many.
        /// </summary>
        private const int MaxHeroNum = 3;
        public GameObject objAttackButton;
        public GameObject objHerosHeadRoot;
        public GameObject objTouchAreaRoot;
        public UISprite  sprHeroHighLight_1;
        public UISprite  sprHeroHighLight_2;
        public UISprite  sprHeroHighLight_3;

        public UISprite sprHeroGreyMask_1;
        public UISprite sprHeroGreyMask_2;
        public UISprite sprHeroGreyMask_3;

        public GameObject objLockIcon_1;
        public GameObject objLockIcon_2;
        public GameObject objLockIcon_3;

        /// <summary>
        /// InitHerosInfo indexes this array up to MaxHeroNum, so it needs at least that many
        /// entries, also when Awake replaces it.
        /// </summary>
        public GameObject[] objHeroHead = new GameObject[MaxHeroNum];

        /// <summary>
        /// Indexed like objHeroHead for every slot that has an enemy hero.
        /// </summary>
        public HeroBloodBar[] herosBloodBar = new HeroBloodBar[MaxHeroNum];

        /// <summary>
        /// Handed to EnemyHeroHeadMgr, which copies it only when it has exactly MaxHeroNum entries.
        /// </summary>
        public Animation[] herosHeadAnim = new Animation[MaxHeroNum];

        public string showHeadAnimName;
        public string hideHeadAnimName;
        #endregion

        /// <summary>
        /// True while the attack button is held; every drag-in handler does nothing otherwise.
        /// </summary>
        private bool mPressedAttackButton = false;
        /// <summary>
        /// Last area reported, used to drop repeated events for the same area.
        /// </summary>
        private TouchArea mCurTouchArea = TouchArea.None;
        /// <summary>
        /// Slot whose hero became the target during the current press, or -1; read on release to
        /// place the lock icon.
        /// </summary>
        private int mCurSelectHeroIndex = -1;

        private EnemyHeroHeadMgr mEnemyHeroHeadMgr = new EnemyHeroHeadMgr();

        #region 生命周期
        // Use this for initialization
        void Start()
        {
            // onPress is assigned rather than added, so it replaces any other press handler on
            // that listener.
            UIEventListener.Get(objAttackButton).onPress = OnAttackButtonPressed;

            cybeZo.TSingleton<LevelInfoManager>.GetInstance().m_BattleStarted.AddListener(OnBattleStateChange);
        }

        void OnBattleStateChange(bool cur, bool last)
        {
            if (cur)
            {
                // Unsubscribing on the first start means the enemy list and heads are set up only
                // once.
                cybeZo.TSingleton<LevelInfoManager>.GetInstance().m_BattleStarted.RemoveListener(OnBattleStateChange);
                this.InitHerosInfo();
            }
        }

        void OnAttackButtonPressed(GameObject go, bool pressed)
        {
            mPressedAttackButton = pressed;
            // The overlay that produces the drag-in events is active only while the button is
            // held.
            objTouchAreaRoot.SetActive(pressed);
            if (pressed)
            {
                this.OnTouchAreaChanged(TouchArea.AttackButton);
            }
            else
            {
                this.OnTouchAreaChanged(TouchArea.None);
            }
        }

        void OnHero_1_DragIn()
        {
            if (!mPressedAttackButton) return;
            this.OnTouchAreaChanged(TouchArea.Hero_1);
        }

        void OnHero_2_DragIn()
        {
            if (!mPressedAttackButton) return;
            this.OnTouchAreaChanged(TouchArea.Hero_2);
        }

        void OnHero_3_DragIn()
        {
            if (!mPressedAttackButton) return;
            this.OnTouchAreaChanged(TouchArea.Hero_3);
        }

        void OnAttackButtonAreaDragIn()
        {
            if (!mPressedAttackButton) return;
            this.OnTouchAreaChanged(TouchArea.AttackButton);
        }

        void OnOtherAreaDragIn()
        {
            if (!mPressedAttackButton) return;
            this.OnTouchAreaChanged(TouchArea.Other);
        }

        void OnTouchAreaChanged(TouchArea touchArea)
        {
            //重复事件不处理
            if (mCurTouchArea == touchArea) return;
            mCurTouchArea = touchArea;

            // Returning to the button hides every highlight and drops the selection. For example,
            // a press, a drag to slot 0, a drag back to the button and then a release locks
            // nothing.
            if (touchArea == TouchArea.AttackButton)
            {
                sprHeroHighLight_1.gameObject.SetActive(false);
                sprHeroHighLight_2.gameObject.SetActive(false);
                sprHeroHighLight_3.gameObject.SetActive(false);
                mCurSelectHeroIndex = -1;
            }
            else if (touchArea == TouchArea.Hero_1)
            {
                // Heads are shown when any hero area is entered; the manager skips heads that are
                // already out.
                ShowHerosHead(true);

                sprHeroHighLight_1.gameObject.SetActive(true);
                sprHeroHighLight_2.gameObject.SetActive(false);
                sprHeroHighLight_3.gameObject.SetActive(false);
                // Only a hero that passes CheckCanSetTarget becomes the target. A red highlight
                // marks a head that can't be chosen and leaves mCurSelectHeroIndex as it was.
                if (CheckCanSetTarget(0))
                {
                    sprHeroHighLight_1.color = Color.white;
                    SetTargetTo(0);
                    mCurSelectHeroIndex = 0;
                }
                else
                {
                    sprHeroHighLight_1.color = Color.red;
                }
            }
            else if (touchArea == TouchArea.Hero_2)
            {
                ShowHerosHead(true);

                sprHeroHighLight_1.gameObject.SetActive(false);
                sprHeroHighLight_2.gameObject.SetActive(true);
                sprHeroHighLight_3.gameObject.SetActive(false);
                if (CheckCanSetTarget(1))
                {
                    sprHeroHighLight_2.color = Color.white;
                    SetTargetTo(1);
                    mCurSelectHeroIndex = 1;
                }
                else
                {
                    sprHeroHighLight_2.color = Color.red;
                }
            }
            else if (touchArea == TouchArea.Hero_3)
            {
                ShowHerosHead(true);

                sprHeroHighLight_1.gameObject.SetActive(false);
                sprHeroHighLight_2.gameObject.SetActive(false);
                sprHeroHighLight_3.gameObject.SetActive(true);
                if (CheckCanSetTarget(2))
                {
                    sprHeroHighLight_3.color = Color.white;
                    SetTargetTo(2);
                    mCurSelectHeroIndex = 2;
                }
                else
                {
                    sprHeroHighLight_3.color = Color.red;
                }
            }
            else if (touchArea == TouchArea.Other)
            {
                // Dragging off the heads clears the selection as the button does, but the heads
                // stay shown.
                sprHeroHighLight_1.gameObject.SetActive(false);
                sprHeroHighLight_2.gameObject.SetActive(false);
                sprHeroHighLight_3.gameObject.SetActive(false);
                mCurSelectHeroIndex = -1;
            }
            else if (touchArea == TouchArea.None)
            {
                // On release the lock icon appears only on the selected slot. For example, after
                // slot 1 was chosen, objLockIcon_2 shows and the other two hide; with -1 all three
                // hide.
                objLockIcon_1.SetActive(0 == mCurSelectHeroIndex);
                objLockIcon_2.SetActive(1 == mCurSelectHeroIndex);
                objLockIcon_3.SetActive(2 == mCurSelectHeroIndex);

                ShowHerosHead(false);
                mCurSelectHeroIndex = -1;
            }
        }

        /// <summary>
        /// 显示敌方英雄头像动画
        /// </summary>
        void ShowHerosHead(bool isShow)
        {
            mEnemyHeroHeadMgr.ShowHerosHead(isShow);
        }

        bool CheckCanSetTarget(int heroIndex)
        {
            // False when there is no active hero, the slot is past the end of the list or holds
            // null, or SelectTargetHelper rejects that pair.
            if (heroIndex < 0 || BvEventProcess.Instance.CurActiveHero == null) return false;
            return mEnemyHeroList.Count > heroIndex && mEnemyHeroList[heroIndex] != null && SelectTargetHelper.CheckCanSetTargetToHero(BvEventProcess.Instance.CurActiveHero, mEnemyHeroList[heroIndex]);
        }

        void SetTargetTo(int heroIndex)
        {
            if (heroIndex < 0 || BvEventProcess.Instance.CurActiveHero == null) return;
            // Repeats the checks of CheckCanSetTarget, so this never indexes past the list.
            if (mEnemyHeroList.Count > heroIndex && mEnemyHeroList[heroIndex] != null)
            {
                BvEventProcess.Instance.CurActiveHero.ChangeCurrentEnemy(mEnemyHeroList[heroIndex], false, false);
            }
        }

        void InitHerosInfo()
        {
            // Collects the actors that are heroes on the level's enemy team into mEnemyHeroList;
            // the list order decides which slot each hero gets.
            DynamicCharactorMgr.GetInstance().GetActorByFilterFun(actor => {
                return actor.staticData.RoleType == evvaRa.Charactor.CharactorDataDefine.EACTORROLETYPE.HERO
                    && actor.TeamID == cybeZo.TSingleton<LevelInfoManager>.GetInstance().EnmyTeamID;
            }, mEnemyHeroList);

            if (mEnemyHeroList == null) return;
            // Slots past the number of enemies found are hidden. For example, with two enemy
            // heroes slot 2 is hidden and its blood bar is never bound.
            for (int i = 0; i < MaxHeroNum; ++i)
            {
                if (mEnemyHeroList.Count > i)
                {
                    objHeroHead[i].SetActive(true);
                    herosBloodBar[i].BeginBindingHero(mEnemyHeroList[i]);
                }
                else
                {
                    objHeroHead[i].SetActive(false);
                }
            }

            // Runs after the list is filled, so the manager gets the same hero in each slot as the
            // UI.
            this.InitHeroHeadMgr();
        }

        void InitHeroHeadMgr()
        {
            EnemyHeroHeadMgr.SelectHeroParam param = new EnemyHeroHeadMgr.SelectHeroParam();
            // Always MaxHeroNum long, with empty slots left null, so Init's length check accepts
            // it.
            param.enemyHeros = new DynamicCharactor[MaxHeroNum];
            for (int i = 0; i < MaxHeroNum; ++i)
            {
                if (mEnemyHeroList.Count > i)
                {
                    param.enemyHeros[i] = mEnemyHeroList[i];
                }
            }
            param.herosHeadAnim = this.herosHeadAnim;
            // The active hero at battle start is stored as the host.
            param.hostHero = BvEventProcess.Instance.CurActiveHero;
            param.showHeadAnimName = this.showHeadAnimName;
            param.hideHeadAnimName = this.hideHeadAnimName;
            mEnemyHeroHeadMgr.Init(param);
        }

        #endregion

        #region 敌方英雄血条&头像信息
        /// <summary>
        /// Filled by InitHerosInfo; slot i of the UI shows element i.
        /// </summary>
        System.Collections.Generic.List<DynamicCharactor> mEnemyHeroList = new System.Collections.Generic.List<DynamicCharactor>();
        #endregion

        void Awake()
        {
            // When the extra-data component is present, its settings replace the inspector fields
            // before Start wires up events.
            XDataSelectTargetContorl extraData = this.GetComponent<XDataSelectTargetContorl>();
            if (extraData != null)
            {
                //扩展信息
                this.enabled = extraData.enabled;

                this.objAttackButton = extraData.objAttackButton;
                this.objHerosHeadRoot = extraData.objHerosHeadRoot;
                this.objTouchAreaRoot = extraData.objTouchAreaRoot;
                this.sprHeroHighLight_1 = extraData.sprHeroHighLight_1;
                this.sprHeroHighLight_2 = extraData.sprHeroHighLight_2;
                this.sprHeroHighLight_3 = extraData.sprHeroHighLight_3;
                this.sprHeroGreyMask_1 = extraData.sprHeroGreyMask_1;
                this.sprHeroGreyMask_2 = extraData.sprHeroGreyMask_2;
                this.sprHeroGreyMask_3 = extraData.sprHeroGreyMask_3;
                this.objLockIcon_1 = extraData.objLockIcon_1;
                this.objLockIcon_2 = extraData.objLockIcon_2;
                this.objLockIcon_3 = extraData.objLockIcon_3;
                this.objHeroHead = extraData.objHeroHead;

                //扩展挂了组件的对象
                this.herosBloodBar = new HeroBloodBar[extraData.herosBloodBar.Length];
                // Each blood bar comes from the object the extra data references, reusing a
                // HeroBloodBar already there or adding one; null entries stay null.
                for(int i=0;i<extraData.herosBloodBar.Length;++i)
                {
                    if(extraData.herosBloodBar[i] != null)
                    {
                        this.herosBloodBar[i] = extraData.herosBloodBar[i].gameObject.GetComponent<HeroBloodBar>();
                        if (this.herosBloodBar[i] == null)
                        {
                            this.herosBloodBar[i] = extraData.herosBloodBar[i].gameObject.AddComponent<HeroBloodBar>();
                        }
                    }
                }

                this.herosHeadAnim = extraData.herosHeadAnim;

                this.showHeadAnimName = extraData.showHeadAnimName;
                this.hideHeadAnimName = extraData.hideHeadAnimName;
            }
        }
    }

	/// <summary>
	/// 管理敌方英雄头像动画播放的类
	/// </summary>
    public class EnemyHeroHeadMgr
    {
        /// <summary>
        /// Inputs for Init; each array is used only if it holds exactly MaxHeroNum entries.
        /// </summary>
        public class SelectHeroParam
        {
            public DynamicCharactor[] enemyHeros;
            public Animation[] herosHeadAnim;
            public DynamicCharactor hostHero;
            public string showHeadAnimName;
            public string hideHeadAnimName;
        }

        /// <summary>
        /// Separate from SelectTargetContorl's constant; the arrays that class builds are accepted
        /// only while the two values match.
        /// </summary>
        private const int MaxHeroNum = 3;

        /// <summary>
        /// 英雄头像动画是否已播放的状态
        /// 用于头像动画播放优化，避免在点击攻击键后连续播放头像出现动画
        /// </summary>
        private bool[] mHeroHeadShowState = new bool[MaxHeroNum];

        /// <summary>
        /// 可以锁定的敌方英雄列表
        /// </summary>
        private DynamicCharactor[] mEnemyHeros = new DynamicCharactor[MaxHeroNum]; 
        /// <summary>
        /// 敌方英雄头像动画
        /// </summary>
        private Animation[] mHerosHeadAnim = new Animation[MaxHeroNum]; 

        /// <summary>
        /// 执行操作的英雄
        /// </summary>
        private DynamicCharactor mHostHero;

        /// <summary>
        /// 头像动画显示名字
        /// </summary>
        private string mShowHeadAnimName;
        /// <summary>
        /// 头像动画消失名字
        /// </summary>
        private string mHideHeadAnimName;

        /// <summary>
        /// ShowHerosHead does nothing until Init has run.
        /// </summary>
        private bool mInit = false;

        public void Init(SelectHeroParam param)
        {
            // Every head starts out marked hidden, so the next ShowHerosHead(true) plays the show
            // clip on all three.
            for (int i = 0; i < MaxHeroNum; ++i)
            {
                mHeroHeadShowState[i] = false;
            }

            // An array of any other length is ignored, and the slots keep their previous contents.
            if (param.enemyHeros != null && param.enemyHeros.Length == MaxHeroNum)
            {
                for (int i = 0; i < MaxHeroNum; ++i)
                {
                    this.mEnemyHeros[i] = param.enemyHeros[i];
                }
            }

            if (param.herosHeadAnim != null && param.herosHeadAnim.Length == MaxHeroNum)
            {
                for (int i = 0; i < MaxHeroNum; ++i)
                {
                    this.mHerosHeadAnim[i] = param.herosHeadAnim[i];
                }
            }

            this.mHostHero = param.hostHero;
            this.mShowHeadAnimName = param.showHeadAnimName;
            this.mHideHeadAnimName = param.hideHeadAnimName;
            mInit = true;
        }

        public void ShowHerosHead(bool isShow)
        {
            if (!mInit) return;
            //显示英雄头像信息
            if (isShow)
            {
                for (int i = 0; i < MaxHeroNum; ++i)
                {
                    if (!mHeroHeadShowState[i])
                    {
                        // Stopping the opposite clip first lets the show clip start even while a
                        // hide is still playing.
                        mHerosHeadAnim[i].Stop(mHideHeadAnimName);
                        mHerosHeadAnim[i].Play(mShowHeadAnimName);
                        mHeroHeadShowState[i] = true;
                    }
                }
            }
            //收缩起来
            else
            {
                for (int i = 0; i < MaxHeroNum; ++i)
                {
                    if (mHeroHeadShowState[i])
                    {
                        // Mirrors the show branch: only heads marked as out play the hide clip,
                        // and then they are marked hidden.
                        mHerosHeadAnim[i].Stop(mShowHeadAnimName);
                        mHerosHeadAnim[i].Play(mHideHeadAnimName);
                        mHeroHeadShowState[i] = false;
                    }
                }
            }
        }

        bool CanSelectHero(DynamicCharactor targetHero)
        {
            return SelectTargetHelper.CheckCanSetTargetToHero(mHostHero, targetHero);
        }
    }
}
