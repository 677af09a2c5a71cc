/*
 * Shows a player's battle statistics for one game mode, either the all-time set or the last-20
 * set, as text labels plus a five-axis radar mesh. Awake copies widget references from an
 * XDataNewCharBattleInfoPanel, wires the switch buttons and resets m_lastType. ShowBattleInfo
 * pulls both data sets from CharInfoSystem for the chosen mode and shows the all-time set. A
 * switch button click maps the button to an enum value by its list position, flips the on/off
 * flags and swaps the shown set. m_lastType is the shared state used to skip redundant redraws.
 */
using UnityEngine;
using System;
using selneRo.GameLogic.Others.CharactorInfoSystem;
using selneRo.GameLogic;
using selneRo.Project.Assets.Scripts.DataManager;
using System.Collections.Generic;
using Object = System.Object;

namespace selneRo.Project.UIScript
{
    public class NewCharBattleInfoPanel : MonoBehaviour
    {
        private UILabel m_kDA;
        private UILabel m_eyeCount;              //平均眼数
        private UILabel m_monsterCount;          //平均野怪数
        private UILabel m_towercount;            //平均推塔数
        private UILabel m_pentaKillCount;        //五杀数
        private UILabel m_trobleKillCount;       //三杀数
        private UILabel m_firstBloodCount;       //一血次数
        private UILabel m_dragonCount;           //大龙次数
  
        /// <summary>
        /// The three switch lists are indexed by the cast enum value, so position i of each must
        /// belong to the same button and match BattleInfoCountSwitchType value i.
        /// </summary>
        private List<GameObject> m_battleCountSwtichButton = new List<GameObject>();
        private List<GameObject> m_battleCountSwtichButtonOnFlag = new List<GameObject>();
        private List<GameObject> m_battleCountSwtichButtonOffFlag = new List<GameObject>();
        /// <summary>
        /// Both sets start empty and are only replaced by updateDate.
        /// </summary>
        private NewCharBattleInfo m_current20CharBattleInfo = new NewCharBattleInfo();
        private NewCharBattleInfo m_allCharBattleInfo = new NewCharBattleInfo();
        private MeshFilter m_meshFilter;
        private MeshFilter m_meshFilterLine;
        private BattleInfoCountSwitchType m_lastType;

        void Awake()
        {
            XDataNewCharBattleInfoPanel _data = GetComponent<XDataNewCharBattleInfoPanel>();
            if (_data != null)
            {
                m_battleCountSwtichButton = _data.m_BattleCountSwtichButton;
                m_battleCountSwtichButtonOffFlag = _data.m_BattleCountSwtichButtonOffFlag;
                m_battleCountSwtichButtonOnFlag = _data.m_BattleCountSwtichButtonOnFlag;

                m_kDA = _data.m_KDA;
                m_eyeCount = _data.m_EyeCount;
                m_monsterCount = _data.m_MonsterCount;
                m_towercount = _data.m_Towercount;
                m_pentaKillCount = _data.m_PentaKillCount;
                m_trobleKillCount = _data.m_TrobleKillCount;
                m_firstBloodCount = _data.m_FirstBloodCount;
                m_dragonCount = _data.m_DragonCount;
                m_meshFilter = _data.m_MeshFilter;
                m_meshFilterLine = _data.m_MeshFilterLine;
            }

            initEventListener();
            initData();
        }

        /// <summary>
        /// 监听事件
        /// </summary>
        private void initEventListener()
        {
            foreach (GameObject go in m_battleCountSwtichButton)
            {
                // Assigning onClick replaces any earlier click handler on each button.
                UIEventListener.Get(go).onClick = onClickSwtichButton;
            }
        }

        private void initData()
        {
            // none means nothing is shown yet, so the first switch to any real type goes through.
            m_lastType = BattleInfoCountSwitchType.none;
        }

        /// <summary>
        ///  打开战绩面板，默认显示总数
        /// </summary>
        public void ShowBattleInfo(bool isNeedRefresh, InfoModeMenuType infoModeType)
        {
            if (isNeedRefresh)
            {
                updateDate(infoModeType);
                // Resetting after loading new data forces switchBattleInfo to redraw even if All
                // was already shown.
                m_lastType = BattleInfoCountSwitchType.none;
            }

            // Only the statistics are switched here, not the button flags. Calling again while All
            // is already shown does nothing unless a refresh was requested.
            switchBattleInfo(BattleInfoCountSwitchType.All);
        }

        private void updateDate(InfoModeMenuType infoModeType)
        {
            // A mode not listed here keeps the previously loaded sets.
            switch (infoModeType)
            {
                case InfoModeMenuType.Common:
                    m_allCharBattleInfo = CharInfoSystem.GetInstance().GetCommonBattleInfo;
                    m_current20CharBattleInfo = CharInfoSystem.GetInstance().GetCommonCur20BattleInfo;
                    break;
                case InfoModeMenuType.Rank3V3:
                    m_allCharBattleInfo = CharInfoSystem.GetInstance().GetRank3v3BattleInfo;
                    m_current20CharBattleInfo = CharInfoSystem.GetInstance().GetRank3v3Cur20BattleInfo;
                    break;
                case InfoModeMenuType.Rank5V5:
                    m_allCharBattleInfo = CharInfoSystem.GetInstance().GetRank5v5BattleInfo;
                    m_current20CharBattleInfo = CharInfoSystem.GetInstance().GetRank5v5Cur20BattleInfo;
                    break;
            }
        }

        private void onClickSwtichButton(GameObject go)
        {
            // Buttons are matched by GameObject name, not by reference; an unmatched click yields
            // index 0.
            int index = getSwitchButtonIndexInList(go);
            switchButton((BattleInfoCountSwitchType)index);
        }

        /// <summary>
        ///  index对应道具list中的index
        /// </summary>
        /// <param name="go"></param>
        /// <returns></returns>
        private int getSwitchButtonIndexInList(GameObject go)
        {
            if (m_battleCountSwtichButton != null)
            {
                for (int i = 0; i < m_battleCountSwtichButton.Count; i++)
                {
                    if (go.name == m_battleCountSwtichButton[i].name)
                    {
                        return i;
                    }
                }
            }
            return 0;
        }

        private void switchBattleInfo(BattleInfoCountSwitchType type)
        {
            // Skips relabeling and rebuilding the mesh when the requested set is already shown.
            if (type == m_lastType)
            {
                return;
            }
            // Any other value, including none, leaves both the labels and m_lastType unchanged.
            switch (type)
            {
                case BattleInfoCountSwitchType.All:
                    m_lastType = type;
                    setBattleInfo(m_allCharBattleInfo);
                    break;
                case BattleInfoCountSwitchType.Current20:
                    m_lastType = type;
                    setBattleInfo(m_current20CharBattleInfo);
                    break;
            }
        }

        private void switchButton(BattleInfoCountSwitchType nextType)
        {
            if (nextType == m_lastType)
            {
                return;
            }
            // The previously active button's flags are turned off before the new one is lit; none
            // has no button, so it is never used as an index.
            if (m_lastType != BattleInfoCountSwitchType.none)
            {
                m_battleCountSwtichButtonOnFlag[(int)m_lastType].SetActive(false);
                m_battleCountSwtichButtonOffFlag[(int)m_lastType].SetActive(true);
            }

            if (nextType != BattleInfoCountSwitchType.none)
            {
                m_battleCountSwtichButtonOnFlag[(int)nextType].SetActive(true);
                m_battleCountSwtichButtonOffFlag[(int)nextType].SetActive(false);
                // m_lastType differs from nextType at this point, so the data set is always
                // redrawn here.
                switchBattleInfo(nextType);
            }
        }

        private void setBattleInfo(NewCharBattleInfo newCharBattleInfos)
        {
            m_dragonCount.text = newCharBattleInfos.BigDragonCount.ToString();
            // Averages are shown with one decimal place ("f1"), while kill, first blood and dragon
            // counts are written without a format.
            m_eyeCount.text = newCharBattleInfos.EyeCount.ToString("f1");
            m_firstBloodCount.text = newCharBattleInfos.FirstBlood.ToString();
            m_kDA.text = newCharBattleInfos.KDA.ToString("f1");
            m_monsterCount.text = newCharBattleInfos.MonsterCount.ToString("f1");
            m_pentaKillCount.text = newCharBattleInfos.PenTaKill.ToString();
            m_towercount.text = newCharBattleInfos.TowerCount.ToString("f1");
            m_trobleKillCount.text = newCharBattleInfos.TrebleKill.ToString();

            // The five values feed the radar axes in this order, starting at the top and going
            // counterclockwise.
            draw(new float[] { newCharBattleInfos.Generalist, newCharBattleInfos.OutPut, newCharBattleInfos.Live, newCharBattleInfos.Tower, newCharBattleInfos.Money });

        }

        private void draw(float[] vertice)
        {
            Vector3[] verticeList = new Vector3[6];
            Vector3[] verticeLineList = new Vector3[10];

            // Vertex 0 is the centre; vertices 1 to 5 are the axis tips.
            for (int i = 0; i < verticeList.Length; i++)
            {
                if (i == 0)
                {
                    verticeList[0] = Vector3.zero;
                }
                else
                {
                    // Each value v becomes a radius of 114·v + 16 at 90°, 162°, 234°, 306° and
                    // 378°. For example, v = 0.5 on the first axis gives radius 73 at 90°, the
                    // point (0, 73, 0), and v = 0 still leaves a radius of 16.
                    verticeList[i] = getVertice(114 * vertice[i - 1] + 16, 90 + (i - 1) * 72);
                }
            }
            // Five triangles fan out from the centre, and the last closes the shape by joining
            // vertex 5 back to vertex 1.
            int[] triangles =
            {
                0,1,2,
                0,2,3,
                0,3,4,
                0,4,5,
                0,5,1,
            };
            // A new Mesh is built and assigned on every draw.
            Mesh mesh = new Mesh();
            mesh.vertices = verticeList;
            mesh.triangles = triangles;
            m_meshFilter.mesh = mesh;
        }
        //角度值 1,2,3,4,5类型
        private Vector3 getVertice(float radiu, float angle)
        {
            Vector3 vertice;
            // Converts degrees to radians, then polar to Cartesian in the XY plane; an angle of 90
            // gives x ≈ 0 and y = radiu.
            float x = (float)(radiu * Mathf.Cos(angle * Mathf.PI / 180.0f));
            float y = (float)(radiu * Mathf.Sin(angle * Mathf.PI / 180.0f));
            vertice = new Vector3(x, y, 0);
            return vertice;
        }

    }

}
