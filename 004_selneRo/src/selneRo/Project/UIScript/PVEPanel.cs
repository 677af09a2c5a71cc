/*
 * Runs the mode selection screen's show and hide with enter and exit animations. Each show
 * registers the panel for back-key checks and sets the map mode to online 1v1 training. The first
 * show also finds the Animation and hooks up the return button. Hide plays the exit animation and
 * then calls base.Hide when it finishes. If an animation is already playing, it hides at once
 * instead. Escape or the return button switch to the main state and hide the panel.
 */
using UnityEngine;
using System.Collections;
using selneRo.Project.UIScript;
using selneRo.Project.Assets.Scripts.DataManager;
using selneRo.Project.Assets.Scripts.DataManager.Combat;
using UnityEngine.Events;
using selneRo.Project.Helper;
namespace selneRo.Project.UIScript
{

    public class PVEPanel : NGUIBasePanel
    {
        /// <summary>
        /// 界面是否初始化
        /// </summary>
        bool bInit = false;
        Transform Ally_1 = null;
        Transform Enemy_1 = null;

        Animation mAnimation;
        string mEnterAnim = "Moderuchang"; //入场
        string mExitAnim = "Modetuichang";  //退场

        protected override void Awake()
        {
            base.Awake();
            
        }

        /// <summary>
        /// _InitWhenShow only sets the map mode, so running it before _Init is fine. _Init must run
        /// before the animation code below, because that is where mAnimation is assigned.
        /// </summary>
        public override void Show()
        {
            ThirdPtfMgr.Instance.SetCheckKeyBack(this.GetInstanceID(), gameObject.name);
            _InitWhenShow();
            if (!bInit)
            {
                _Init();
            }
            base.Show();

            if (mAnimation != null)
            {
                // Stopping first lets the enter animation restart from the beginning when it is
                // shown again while an exit is playing.
                if (mAnimation.isPlaying)
                    mAnimation.Stop();
                selneRo.Project.Helper.UIAnimationHelper.Instance.PlayAnimation(mAnimation, mEnterAnim, true, 1.5f);
            }
        }

        void Update()
        {
            // Escape counts only while this panel is registered for back-key handling, which Show
            // sets and Hide resets.
            if(ThirdPtfMgr.Instance.IsSupportKeyBack(this.GetInstanceID()))
            {
                if(UnityEngine.Input.GetKeyUp(KeyCode.Escape))
                {
                    _OnClickReturn(null);
                }
            }
        }

        public override bool Hide()
        {
            ThirdPtfMgr.Instance.ResetKeyCheckOnly(this.GetInstanceID(), gameObject.name);
            // When nothing is playing, the exit animation runs first. When an animation is
            // playing, for example a second Hide during the exit animation, the panel hides now
            // and the pending exit coroutine is stopped.
            if (!mAnimation.isPlaying)
            {
                if(gameObject.activeSelf)
                    StartCoroutine("PlayHideAnimation");
            }
            else
            {
                base.Hide();
                StopAllCoroutines();
            }
            // Always returns true, including when the hide is still waiting for the exit
            // animation.
            return true;
        }

        /// <summary>
        /// 初始化函数
        /// </summary>
        void _Init()
        {
            _InitComponent();
            bInit = true;
        }

        /// <summary>
        /// 查找并又时间
        /// </summary>
        void _InitComponent()
        {
            Transform tResTrans = transform;
            mAnimation = tResTrans.GetComponent<Animation>();

            GameObject returnBtn = tResTrans.Find("TopRight/Button_Return").gameObject;
            if(returnBtn != null)
            {
                UIEventListener.Get(returnBtn).onClick = _OnClickReturn;
            }
        }

        void _InitWhenShow()
        {
            CombatDataRemoteManager.GetInstance().MapMode = selneRo.Project.Assets.Scripts.DataManager.Combat.CombatMapMode.COMBAT_MAP_ONLINE_TRAINING_1V1;

        }

        void _OnClickReturn(GameObject go)
        {
            GameStateManager.GetInstance().ChangeState(selneRo.Project.Assets.Scripts.GameStates.GameState.GS_MAIN);
            Hide();
        }


        IEnumerator PlayHideAnimation()
        {
            if (mAnimation != null)
            {
                if (mAnimation.isPlaying)
                    mAnimation.Stop();
                // The exit clip's length is read before it plays, so the wait lasts as long as the
                // clip.
                float time = mAnimation[mExitAnim].length;
                selneRo.Project.Helper.UIAnimationHelper.Instance.PlayAnimation(mAnimation, mExitAnim, true, 1.5f);
                yield return new WaitForSeconds(time);
            }
            StopAllCoroutines();
            base.Hide();
        }

    }


}
