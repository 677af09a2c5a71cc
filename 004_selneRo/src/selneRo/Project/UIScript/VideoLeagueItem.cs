/*
 * Fills one tournament match card. Init stores the tournament info and the play callback, then
 * builds one VideoItem per record in the grid, loads both team icons over HTTP, and writes the
 * scores, mode text, team names and background height. For both icon and name, team 1 of the first
 * record goes on the blue side and team 2 on the red side. Awake must run before Init, because it
 * copies the widget references from XDataVideoLeagueItem and loads the VideoItem prefab that
 * initVideoItem clones.
 */
using UnityEngine;
using selneRo.Project.UIScript.Observer;
using selneRo.Project.Assets.Scripts.DataManager;
using System.Collections.Generic;
using selneRo.GameLogic.OB;
using selneRo.Project.Assets.Scripts.OB;
using selneRo.GameLogic.UILogic;
using cybeZo;

namespace selneRo.Project.UIScript
{
    ///<summary>
    /// 城主赛item
    ///</summary>
    public class VideoLeagueItem : MonoBehaviour
    {
        /// <summary>
        /// Fixed server id passed to every corps-icon download and texture lookup in this class.
        /// </summary>
        private const int CORPSICON_SERVERID = 9999;

        private UITexture RedTeamIcon;
        private UITexture BlueTeamIcon;

        private UILabel RedWinCount;
        private UILabel BlueWinCount;

        private UILabel Best;
        private UIGrid VideoItemRoot;

        private GameObject VideoItem;

        public UILabel RedName;
        public UILabel BlueName;

        private UISprite LeftBackGround;
        private UISprite RightBackGround;

        private OBTourmentInfo m_tourmentInfo;
        /// <summary>
        /// Public so that VideoLeaguePanel.onPlayVideo can walk the videos of every card.
        /// initVideoItem rebuilds it on each Init.
        /// </summary>
        public List<VideoItem> m_videoList;

        private System.Action<VideoItem, bool> m_playVideo;

        /// <summary>
        /// Height added to both backgrounds for each record after the first; see setBackground.
        /// </summary>
        private int hight = 133;


        void Awake()
        {
            // When the XData component is absent, the private widget references stay null. RedName
            // and BlueName keep whatever was assigned in the Inspector.
            XDataVideoLeagueItem dataCmpt = this.GetComponent<XDataVideoLeagueItem>();
            if(dataCmpt != null)
            {
                RedTeamIcon = dataCmpt.RedTeamIcon;
                BlueTeamIcon = dataCmpt.BlueTeamIcon;
                RedWinCount = dataCmpt.RedWinCount;
                BlueWinCount = dataCmpt.BlueWinCount;
                Best = dataCmpt.Best;
                VideoItemRoot = dataCmpt.VideoItemRoot;
                LeftBackGround = dataCmpt.LeftBackGround;
                RightBackGround = dataCmpt.RightBackGround;
                RedName = dataCmpt.RedName;
                BlueName = dataCmpt.BlueName;
            }
            // The prefab is loaded once per card and cloned for every record by initVideoItem.
            VideoItem = FS.LoadUI(UIPrefabManager.UIDefine["VideoItem"]);
            m_videoList = new List<VideoItem>();
        }
        //初始化城主赛item
        public void Init(OBTourmentInfo info, System.Action<VideoItem,bool> playVideo)
        {
            // Both fields must be set before the helpers below run, because they read
            // m_tourmentInfo and m_playVideo. info.m_Records needs at least one entry, since the
            // icons and names are read from m_Records[0].
            m_tourmentInfo = info;
            m_playVideo = playVideo;
            
            //初始化对战视频
            initVideoItem();
            //初始化战队Icon
            initTeamIcon(info.m_Records[0].m_ObTeamInfo[(int)CRecordInfo.Index.Index_Team1].HeadIcon.ToString(), info.m_Records[0].m_ObTeamInfo[(int)CRecordInfo.Index.Index_Team2].HeadIcon.ToString());
            //初始化比分
            initScore();
            //初始化场次
            initMode();
            //初始化战队名称
            initTeamName();
            //初始化背景
            setBackground(info.m_Records.Count);
        }

        //初始化对战视频
        private void initVideoItem()
        {
            // Clears the old children and m_videoList, so calling Init again replaces the videos
            // instead of adding to them.
            removeGridAllItem();
            foreach (CRecordInfo record in m_tourmentInfo.m_Records)
            {
                GameObject go = NGUITools.AddChild(VideoItemRoot.gameObject, VideoItem);
                VideoItem turRankItem = go.GetComponent<VideoItem>();
                // Each video receives the panel's play callback as given, so its play and stop
                // events reach VideoLeaguePanel.onPlayVideo.
                turRankItem.Init(record, m_playVideo, true);
                m_videoList.Add(turRankItem);
            }
            // Flags the grid to reposition on its next update instead of laying it out now.
            VideoItemRoot.repositionNow = true;

        }

        private void removeGridAllItem()
        {
            List<Transform> childrenList = VideoItemRoot.GetChildList();
            m_videoList.Clear();
            foreach (Transform child in childrenList)
            {
                // Unity's Destroy takes effect at the end of the frame, so the old children are
                // still in the hierarchy while new ones are added in the same call.
                Destroy(child.gameObject);
            }
            childrenList.Clear();
        }

        //设置背景长度
        private void setBackground(int videoCount)
        {
            // Example: 3 records give 200 + 2 × 133 = 466 on both sides. 1 record gives 200, the
            // same value the general formula would produce.
            if (videoCount == 1)
            {
                RightBackGround.height = 200;
                LeftBackGround.height = 200;
            }
            else
            { 
               RightBackGround.height = 200 +(videoCount - 1)* hight;
               LeftBackGround.height = 200 + (videoCount - 1) * hight;
            }
        }

        //更新战队图标
        private void initTeamIcon(string team1, string team2)
        {
            // Both icons are skipped together if either texture widget is missing.
            if (BlueTeamIcon != null && RedTeamIcon != null)
            {
                // Team 1's icon goes to the blue side. The download is asynchronous, and its
                // callback looks up the texture by the same type, server id and "<HeadIcon>.jpg"
                // name and assigns it. The icon therefore changes only after the download
                // finishes.
                int serverId = TSingleton<UserData>.GetInstance().serverId;

                //初始化战队
                TSingleton<HttpTextureManager>.GetInstance().GetHttpTexture(HttpTextureManager.HttpDownLoadType.CorpsIcon, CORPSICON_SERVERID, team1 + ".jpg", (o) =>{
                        //进行更换头像
                        BlueTeamIcon.mainTexture = TSingleton<HttpTextureManager>.GetInstance().GetTexture(HttpTextureManager.HttpDownLoadType.CorpsIcon, CORPSICON_SERVERID, team1 + ".jpg", 100, 100);

                    }, string.Empty);


                // Team 2's icon goes to the red side through the same download-then-lookup
                // sequence.
                TSingleton<HttpTextureManager>.GetInstance().GetHttpTexture(HttpTextureManager.HttpDownLoadType.CorpsIcon, CORPSICON_SERVERID, team2 + ".jpg", (o) =>
                {
                    //进行更换头像
                    RedTeamIcon.mainTexture = TSingleton<HttpTextureManager>.GetInstance().GetTexture(HttpTextureManager.HttpDownLoadType.CorpsIcon, CORPSICON_SERVERID, team2 + ".jpg", 100, 100);

                }, string.Empty);

                
            }
        }
        //初始化比分
        private void initScore()
        {
            // m_Score is indexed by the red and blue team constants, not by the record team order
            // that the names and icons use.
            RedWinCount.text = m_tourmentInfo.m_Score[(int)OBTourmentInfo.Team.TEAM_RED_INDEX].ToString();
            BlueWinCount.text = m_tourmentInfo.m_Score[(int)OBTourmentInfo.Team.TEAM_BLUE_INDEX].ToString();
        }
        //战队名称
        private void initTeamName()
        {
            // Red shows team 2 and blue shows team 1 of the first record, which matches the icon
            // assignment in initTeamIcon.
            RedName.text = m_tourmentInfo.m_Records[0].m_ObTeamInfo[(int)CRecordInfo.Index.Index_Team2].TeamName;
            BlueName.text = m_tourmentInfo.m_Records[0].m_ObTeamInfo[(int)CRecordInfo.Index.Index_Team1].TeamName;
        }
        //初始化模式
        private void initMode()
        {
            // The mode string is shown unchanged as the match format text.
            Best.text = m_tourmentInfo.m_mode;
        }
    }
}
