/*
 * Drives the tournament video screen through two request-and-callback rounds with the OBTourment
 * singleton. Show requests the HeroLeague step list. updateTourmentStep then rebuilds the step
 * grid and selects the first ended step, whose click handler requests that step's tournament list.
 * updateTourmentInfo then rebuilds the table of VideoLeagueItem cards. Each card receives
 * onPlayVideo, which toggles the loading overlay, locks scrolling, and plays or dims videos across
 * all cards. The two singleton callbacks are attached in Awake and detached in OnDestroy.
 */
using UnityEngine;
using selneRo.Project.UIScript.Observer;
using selneRo.GameLogic.OB;
using selneRo.Project.Assets.Scripts.DataManager;
using System.Collections.Generic;
using selneRo.Project.Assets.Scripts;
using cybeZo;

namespace selneRo.Project.UIScript
{
    ///<summary>
    /// 城主赛
    ///</summary>
    public class VideoLeaguePanel : NGUIBasePanel
    {
        public GameObject obj_tourmentStepItem;
        public UIGrid obj_tourmentStepItemRoot;
        public GameObject obj_videoLeagueItem;
        public GameObject obj_LoadingAnimation;
        public UIScrollView m_UIScrollView;

        private UIPanel m_videoLeaguePanel;

        private UITable obj_videoLeagueItemRoot;
        private UIPanel m_TourmentStepPanel;

        private List<OBTourmentInfo> m_tourmentInfo;
        private List<OBTourmentStep> m_tourmentsteps;
        private List<TourmentStepItem> m_tourmentStepItem;
        private List<VideoLeagueItem> m_videoLeagueItem;

        /// <summary>
        /// Holds the step currently shown. It is null until the first selection after Show, which
        /// lets that first selection pass the same-step check.
        /// </summary>
        private TourmentStepItem m_currentSelectStepItem;

        /// <summary>
        /// X scale of the step grid's ScaleTarget, read in Start. gotoFirstEndStep uses it to turn
        /// item positions into panel offsets. It stays 1 until Start runs.
        /// </summary>
        private float m_scale = 1;


        void Awake()
        {
            XDataVideoLeaguePanel dataCmpt = this.GetComponent<XDataVideoLeaguePanel>();
            if(dataCmpt != null)
            {
                // The prefabs are loaded only when the XData component exists; without it, the
                // prefab fields assigned in the Inspector are kept.
                obj_tourmentStepItem = FS.LoadUI(UIPrefabManager.UIDefine["VideoTeamIteam"]);
                this.obj_videoLeagueItem = FS.LoadUI(UIPrefabManager.UIDefine["VideoLeagueItem"]);

                obj_tourmentStepItemRoot = dataCmpt.obj_TourmentStepItemRoot;

                obj_videoLeagueItemRoot = dataCmpt.obj_VideoLeagueItemRoot;

                obj_LoadingAnimation = dataCmpt.obj_LoadingAnimation;

                m_UIScrollView = dataCmpt.m_UIScrollView;

                m_TourmentStepPanel = dataCmpt.m_TourmentStepPanel;
            }
             // This line runs even without XData, so m_UIScrollView must be set either way.
             m_videoLeaguePanel = m_UIScrollView.GetComponent<UIPanel>();
            m_tourmentInfo = new List<OBTourmentInfo>();
            m_tourmentsteps = new List<OBTourmentStep>();
            m_tourmentStepItem = new List<TourmentStepItem>();
            m_videoLeagueItem = new List<VideoLeagueItem>();
            // Subscribing in Awake means replies can arrive while the panel is hidden; OnDestroy
            // detaches them.
            initListener();
        }

        void Start()
        {
            // The path to the step grid is fixed, and the object found there must carry a
            // ScaleTarget.
            m_scale = this.transform.Find("Right/VideoTeamScrollView/Grid").GetComponent<ScaleTarget>().target.localScale.x;
        }


        public override void Show()
        {
            gameObject.SetActive(true);
           
            // Clearing the selection means the automatic step selection after the reply always
            // sends a list request, even for the step that was selected before the panel was
            // hidden.
            m_currentSelectStepItem = null;
            obj_LoadingAnimation.SetActive(false);
            requestTourmentStepInfo();

        }

        public override bool Hide()
        {
            gameObject.SetActive(false);
            return true;
        }

        private void initListener()
        {
            // When a handler is already attached, plain assignment replaces every existing
            // subscriber with this panel's method; otherwise the method is added. Either way, this
            // panel ends up subscribed.
            if (TSingleton<OBTourment>.GetInstance().m_onTourmentStepUpdate != null)
            {
                TSingleton<OBTourment>.GetInstance().m_onTourmentStepUpdate = updateTourmentStep;
            }
            else
            {
                TSingleton<OBTourment>.GetInstance().m_onTourmentStepUpdate += updateTourmentStep;
            }

            if (TSingleton<OBTourment>.GetInstance().m_onTourmentInfoUpdate != null)
            {
                TSingleton<OBTourment>.GetInstance().m_onTourmentInfoUpdate = updateTourmentInfo;
            }
            else
            {
                TSingleton<OBTourment>.GetInstance().m_onTourmentInfoUpdate += updateTourmentInfo;
            }

        }

        private void removeListener()
        {
            // Each handler is removed only when the delegate is non-null. Using -= with a method
            // that is not in the delegate leaves the delegate unchanged.
            if (TSingleton<OBTourment>.GetInstance().m_onTourmentStepUpdate != null)
            {
                TSingleton<OBTourment>.GetInstance().m_onTourmentStepUpdate -= updateTourmentStep;
            }
            if (TSingleton<OBTourment>.GetInstance().m_onTourmentInfoUpdate != null)
            {
                TSingleton<OBTourment>.GetInstance().m_onTourmentInfoUpdate -= updateTourmentInfo;
            }
        }

        //进阶item点击切换城主赛列表
        private void onClickTourStepItem(TourmentStepItem step)
        {
            // The first selection after Show always goes through. After that, clicking the step
            // that is already selected (same Index) returns without sending a new request.
            if (m_currentSelectStepItem == null)
            {
                m_currentSelectStepItem = step;
            }
            else
            {
                if (m_currentSelectStepItem.Index == step.Index)
                {
                    return;
                }
            }


            // Items whose Index equals the clicked one are highlighted and all others are cleared.
            foreach (TourmentStepItem item in m_tourmentStepItem)
            {
                if (item.Index == step.Index)
                {
                    item.SetSelectStatues(true);
                }
                else
                {
                    item.SetSelectStatues(false);
                }
            }
            m_currentSelectStepItem = step;

            requestTourmentList();
        }

        private void onPlayVideo(VideoItem video,bool isPlay)
        {
            // isPlay true shows the loading overlay and stops scrolling while a video loads; false
            // restores both.
            obj_LoadingAnimation.SetActive(isPlay);
            m_UIScrollView.enabled = !isPlay;

            foreach (VideoLeagueItem videoLeague in m_videoLeagueItem)
            {
                foreach (VideoItem item in videoLeague.m_videoList)
                {
                    // Videos are matched by m_iID across every card. For a match, the load or play
                    // call goes to the video passed in. Every other item receives ChanageAph with
                    // the same flag.
                    if(item.m_videoInfo.m_iID == video.m_videoInfo.m_iID)
                    { 
                        if(isPlay)
                        {
                            video.LoadingVideo();
                        }
                        else
                        {
                            video.ConsolePlayVideo();
                        }
                    }
                    else
                    {
                        item.ChanageAph(isPlay);
                    }
                }
            }
        }






        protected override void OnDestroy()
        {
            // The listeners are removed before the base cleanup, so the singleton stops calling
            // this panel's methods once it is destroyed.
            removeListener();

            base.OnDestroy();
        }


        #region 城主赛
        //请求城主赛列表
        private void requestTourmentList()
        {
            // Does nothing until a step has been selected. The request carries that step's Index.
            if (m_currentSelectStepItem != null)
            {
                TSingleton<OBTourment>.GetInstance().RequestTourmentList(m_currentSelectStepItem.Index);
            }
        }

        private void updateTourmentInfo(List<OBTourmentInfo> mtourmentInfo)
        {
            // Stores the list it receives and rebuilds all cards from it. A null list leaves the
            // table empty.
            m_tourmentInfo = mtourmentInfo;
            initVideoLeagueItem();
        }

        //初始化城主赛
        private void initVideoLeagueItem()
        {
            // The old cards are cleared and the scroll view is reset before the new cards are
            // added.
            removeTableAllItem();
            resetPanel();

            if (m_tourmentInfo != null)
            {
                foreach (OBTourmentInfo tourInfo in m_tourmentInfo)
                {
                    GameObject go = NGUITools.AddChild(obj_videoLeagueItemRoot.gameObject, obj_videoLeagueItem);
                    VideoLeagueItem turRankItem = go.GetComponent<VideoLeagueItem>();
                    turRankItem.Init(tourInfo, onPlayVideo);
                    m_videoLeagueItem.Add(turRankItem);
                }
                obj_videoLeagueItemRoot.repositionNow = true;
            }
        }
        //清除城主赛内容
        private void removeTableAllItem()
        {
            List<Transform> childrenList = obj_videoLeagueItemRoot.GetChildList();
            m_videoLeagueItem.Clear();
            foreach (Transform child in childrenList)
            {
                Destroy(child.gameObject);
            }
            childrenList.Clear();
        }

        private void resetPanel()
        {
            m_UIScrollView.ResetPosition();
        }
        #endregion


        #region 城主赛进阶

        private void requestTourmentStepInfo()
        {
            // Only HeroLeague steps are requested, and the reply arrives through
            // updateTourmentStep.
            TSingleton<OBTourment>.GetInstance().RequestTourmentStepInfo(OBTourment.eOBTourmentType.HeroLeague);
        }



        private void updateTourmentStep(List<OBTourmentStep> mtourmentsteps)
        {
            m_tourmentsteps = mtourmentsteps;
            initTourmentStep();
        }
        //初始化城主赛步骤
        private void initTourmentStep()
        {
            removeGridAllItem();


            if (m_tourmentsteps != null)
            {
                for (int i = 0; i < m_tourmentsteps.Count; i++)
                {
                    GameObject go = NGUITools.AddChild(obj_tourmentStepItemRoot.gameObject, obj_tourmentStepItem);
                    TourmentStepItem tourInfo = go.GetComponent<TourmentStepItem>();
                    // Steps are added in reverse order. With 3 steps, the items are created for
                    // positions 2, 1 and 0, and each receives its position in m_tourmentsteps as
                    // the third Init argument. getFirstEndStep walks m_tourmentStepItem in
                    // creation order, so it returns the ended step with the highest position.
                    tourInfo.Init(m_tourmentsteps[m_tourmentsteps.Count - i - 1], onClickTourStepItem, m_tourmentsteps.Count - i - 1);
                    m_tourmentStepItem.Add(tourInfo);
                }
                // Reposition runs the layout at once, unlike repositionNow, so gotoFirstEndStep
                // reads item positions from this layout.
                obj_tourmentStepItemRoot.Reposition();
            }

            // If no step has ended, nothing is selected and no tournament list is requested.
            if (getFirstEndStep() != null)
            {
                onClickTourStepItem(getFirstEndStep());

                gotoFirstEndStep();
            }
        }

        private TourmentStepItem getFirstEndStep()
        {
            foreach (TourmentStepItem step in m_tourmentStepItem)
            {
                if(step.IsEnd)
                { 
                    return step;
                }
            }

            return null;
        }

        private void gotoFirstEndStep()
        {
            // Example: an item at local y = -240 with m_scale 0.8 puts the panel at y = 192 and
            // the clip offset at y = -192. Moving the position and the clip offset by opposite
            // amounts scrolls the clipped view to the item.
            Transform trans = getFirstEndStep().transform;

            m_TourmentStepPanel.transform.localPosition = new Vector3(0, -trans.localPosition.y * m_scale, 0);
            m_TourmentStepPanel.clipOffset = new Vector2(0, trans.localPosition.y * m_scale);
        }

        private void removeGridAllItem()
        {
            // The step items are cleared the same way as the cards. The destroyed children stay in
            // the hierarchy until the end of the frame.
            List<Transform> childrenList = obj_tourmentStepItemRoot.GetChildList();
            m_tourmentStepItem.Clear();
            foreach (Transform child in childrenList)
            {
                Destroy(child.gameObject);
            }
            childrenList.Clear();
        }



        #endregion


    }
}
