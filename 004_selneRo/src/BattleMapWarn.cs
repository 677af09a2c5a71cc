/*
 * Shows alert markers on the minimap in response to two UI logic events and keeps a growing pool
 * of marker instances. Start runs _Init once, which finds the "Map/Role" and "Map/Area" children,
 * loads the MiniMapPrompt prefab and registers both event handlers; OnDestroy unregisters them. A
 * confirm-position event from the local player places a marker at a position found by polar
 * rotation and scaling, plays it, and raises a send event with that final local position and the
 * player's team ID. An ally event places a marker directly at the received coordinates. Both
 * handlers reuse the first inactive marker or instantiate a new one.
 */
using System.Collections.Generic;
using UnityEngine;

public class BattleMapWarn : MonoBehaviour
{
    private bool bInit = false;
    private GameObject objBtnTag;
    private GameObject objWarnPrefab;
    private GameObject objAlarmPrefab;
    private GameObject objWarnArea;
    private GameObject objMiniMapRoot;
    /// <summary>
    /// Every marker ever created; none are removed, and a marker counts as free whenever its
    /// GameObject is inactive.
    /// </summary>
    private List<Transform> mListWarnTrans = new List<Transform>();
    private string strPrefabPath = "UIPrefab/MiniMapRole/";

    private Animation mAnimation;
    private Transform transPrompt;
    private static Gesture _lastGesture;

    private const string strAnimPrompt = "MiniMapPromptAnimation";

    /// <summary>
    /// Multiplier from incoming coordinates to minimap local units in _OnNotifyConfirmPos; the
    /// distance from the origin is scaled by it.
    /// </summary>
    public float zoomRate = 110f;
    
    void Start()
    {  
        // bInit keeps _Init, and so the event registration, from running more than once per
        // instance.
        if (!bInit)
        {
            _Init();
        }
    }

    void OnDestroy()
    {
        _RemoveListener();
    }

    private void _Init()
    {
        bInit = true;

        Transform transRoot = transform;

        // Both paths must exist under this object; a missing child makes .gameObject throw and
        // stops initialisation before the listeners are added.
        objMiniMapRoot = transRoot.Find("Map/Role").gameObject;
        objWarnArea = transRoot.Find("Map/Area").gameObject;

        objWarnPrefab = (GameObject)cybeZo.FS.Load(strPrefabPath + "MiniMapPrompt", typeof(GameObject));

        // 添加通知事件
        cybeZo.TSingleton<selneRo.GameLogic.UILogic.UILogicManager>.GetInstance().AddEventListener(selneRo.GameLogic.UILogic.UILogicEventDefine.EUILogicEvent.On_Notify_Confirm_Pos, _OnNotifyConfirmPos);
        cybeZo.TSingleton<selneRo.GameLogic.UILogic.UILogicManager>.GetInstance().AddEventListener(selneRo.GameLogic.UILogic.UILogicEventDefine.EUILogicEvent.On_Notify_MiniMap_AllyWarnPos, _OnNotifyMiniMapAllyWarnPos);

        
    }

    private void _RemoveListener()
    {
        // 移除通知事件
        cybeZo.TSingleton<selneRo.GameLogic.UILogic.UILogicManager>.GetInstance().RemoveEventListener(selneRo.GameLogic.UILogic.UILogicEventDefine.EUILogicEvent.On_Notify_Confirm_Pos, _OnNotifyConfirmPos);
        cybeZo.TSingleton<selneRo.GameLogic.UILogic.UILogicManager>.GetInstance().RemoveEventListener(selneRo.GameLogic.UILogic.UILogicEventDefine.EUILogicEvent.On_Notify_MiniMap_AllyWarnPos, _OnNotifyMiniMapAllyWarnPos);
        
    }

    /// <summary>
    /// Handles the local player's own alert: Enemy alarms map to Attack, Self alarms to Defend, and
    /// any other alarm type falls back to Attack.
    /// </summary>
    private void _OnNotifyConfirmPos(object param)
    {   
        selneRo.Generic.Assets.Scripts.RemoteScript.Struct.CombatRev.MiniMapWarnData data = (selneRo.Generic.Assets.Scripts.RemoteScript.Struct.CombatRev.MiniMapWarnData)param;
        float x = data.x;
        float y = data.y;
        selneRo.Project.Assets.Scripts.LevelScript.LevelConfig.AlarmType type = data.type;
        // 告警类型
        BattleMapPrompt_UI.PromptType eType = BattleMapPrompt_UI.PromptType.Attack;

        if (type == selneRo.Project.Assets.Scripts.LevelScript.LevelConfig.AlarmType.AlarmType_Enemy)
        {
            eType = BattleMapPrompt_UI.PromptType.Attack;
            
        }
        else if (type == selneRo.Project.Assets.Scripts.LevelScript.LevelConfig.AlarmType.AlarmType_Self)
        {
            eType = BattleMapPrompt_UI.PromptType.Defend;
        }
        
        // The local player's camp is passed to SetPromptType, where it only matters in observer
        // mode.
        selneRo.Project.Assets.Scripts.LevelScript.LevelConfig.CampType camp = cybeZo.TSingleton<selneRo.Project.Assets.Scripts.LevelScript.LevelConfig.LevelInfoManager>.GetInstance().PlayerTeamCamp;
        float k = _GetRad(x, y);

        // transPrompt is reset to null at the end of every call that uses it, so this branch
        // always runs and each event takes a pooled or new marker.
        if (transPrompt == null)
        {
            Transform trans_prompt = _GetWarnTrans();

            if (trans_prompt == null)
            {
                GameObject objPrompt = NGUITools.AddChild(objMiniMapRoot, objWarnPrefab);

                if (objPrompt != null)
                {
                    objPrompt.transform.localRotation = Quaternion.Euler(0, 0, -40);
                    // This first position is overwritten below once the marker is known to exist.
                    objPrompt.transform.localPosition = new Vector3(x, y, 0);

                    transPrompt = objPrompt.transform;

                    BattleMapPrompt_UI comp = transPrompt.GetComponent<BattleMapPrompt_UI>();

                    if (comp != null)
                    {
                        comp.SetPromptType(eType, camp);
                    }
                    mListWarnTrans.Add(objPrompt.transform);
                }
            }
            else
            {
                // A reused marker is reactivated before SetPromptType so that its sound plays.
                trans_prompt.gameObject.SetActive(true);
                BattleMapPrompt_UI comp = trans_prompt.GetComponent<BattleMapPrompt_UI>();

                if (comp != null)
                {
                    comp.SetPromptType(eType, camp);
                }
                transPrompt = trans_prompt;
            }
        }

        if (transPrompt != null)
        {

            BattleMapPrompt_UI comp = transPrompt.GetComponent<BattleMapPrompt_UI>();

            if (comp != null)
            {
                comp.SetPromptType(eType, camp);
                comp.PlayAnimation();
            }

            // Converts the input to minimap space: the angle comes from _GetRad (input angle minus
            // 30 degrees) and the radius is zoomRate times the input distance. For x = 1, y = 1
            // and zoomRate 110 the angle is 15 degrees and the radius about 155.6, giving roughly
            // (150.3, 40.3).
            transPrompt.localPosition = new Vector3(Mathf.Cos(k) , Mathf.Sin(k) ,0) * zoomRate * Mathf.Sqrt(x*x + y*y);

            // The outgoing event carries the converted local position rather than the raw input,
            // together with the original alarm type and the player's team ID.
            selneRo.Generic.Assets.Scripts.RemoteScript.Struct.CombatRev.MiniMapWarnData wd = new selneRo.Generic.Assets.Scripts.RemoteScript.Struct.CombatRev.MiniMapWarnData();
            wd.x = transPrompt.localPosition.x;
            wd.y = transPrompt.localPosition.y;
            wd.type = type;
            wd.teamID = cybeZo.TSingleton<selneRo.Project.Assets.Scripts.LevelScript.LevelConfig.LevelInfoManager>.GetInstance().PlayerTeamID;
            cybeZo.TSingleton<selneRo.GameLogic.UILogic.UILogicManager>.GetInstance().RaiseUIEvent(selneRo.GameLogic.UILogic.UILogicEventDefine.EUILogicEvent.On_Game_Log_SendConfirmPos, wd);

            transPrompt = null;
        }
    }

    /// <summary>
    /// Handles a teammate's alert with the same alarm-to-prompt mapping, but the camp comes from
    /// the sender's teamID and the coordinates are used as minimap local positions without the
    /// polar conversion.
    /// </summary>
    private void _OnNotifyMiniMapAllyWarnPos(object param)
    {
        selneRo.Generic.Assets.Scripts.RemoteScript.Struct.CombatRev.MiniMapWarnData data = (selneRo.Generic.Assets.Scripts.RemoteScript.Struct.CombatRev.MiniMapWarnData)param;
        float x = data.x;
        float y = data.y;
        selneRo.Project.Assets.Scripts.LevelScript.LevelConfig.AlarmType type = data.type;
        int teamID = data.teamID;
        // 告警类型
        BattleMapPrompt_UI.PromptType eType = BattleMapPrompt_UI.PromptType.Attack;
      
        if (type == selneRo.Project.Assets.Scripts.LevelScript.LevelConfig.AlarmType.AlarmType_Enemy)
        {
            eType = BattleMapPrompt_UI.PromptType.Attack;
        }
        else if (type == selneRo.Project.Assets.Scripts.LevelScript.LevelConfig.AlarmType.AlarmType_Self)
        {
            eType = BattleMapPrompt_UI.PromptType.Defend;
        }
        

        Transform trans_prompt = _GetWarnTrans();
        selneRo.Project.Assets.Scripts.LevelScript.LevelConfig.CampType camp = cybeZo.TSingleton<selneRo.Project.Assets.Scripts.LevelScript.LevelConfig.LevelInfoManager>.GetInstance().GetTeamCamp(teamID);

        if (trans_prompt == null)
        {

            GameObject objPrompt = NGUITools.AddChild(objMiniMapRoot, objWarnPrefab);

            if (objPrompt != null)
            {
                objPrompt.transform.localRotation = Quaternion.Euler(0, 0, -40);

                // In observer mode a Scourge alert is mirrored through the map centre by negating
                // both axes, e.g. (40, -25) becomes (-40, 25).
                if (camp == selneRo.Project.Assets.Scripts.LevelScript.LevelConfig.CampType.Scourge && cybeZo.TSingleton<selneRo.Project.Assets.Scripts.LevelScript.LevelConfig.LevelInfoManager>.GetInstance().m_bObserverMode )
                {
                    x = x * -1f;
                    y = y * -1f;
                }
                objPrompt.transform.localPosition = new Vector3(x, y, 0);

                // Added to the pool at once; it becomes reusable after the prompt's animation
                // coroutine deactivates it.
                mListWarnTrans.Add(objPrompt.transform);
            
                BattleMapPrompt_UI comp = objPrompt.GetComponent<BattleMapPrompt_UI>();

                if (comp != null)
                {
                    comp.SetPromptType(eType, camp);
                    comp.PlayAnimation();
                }
            }
        }
        else
        {
            trans_prompt.gameObject.SetActive(true);

            // Same mirroring as for a new marker, so reused and new markers agree.
            if (camp == selneRo.Project.Assets.Scripts.LevelScript.LevelConfig.CampType.Scourge && cybeZo.TSingleton<selneRo.Project.Assets.Scripts.LevelScript.LevelConfig.LevelInfoManager>.GetInstance().m_bObserverMode)
            {
                x = x * -1f;
                y = y * -1f;
            }

            trans_prompt.localPosition = new Vector3(x,y, 0);

            BattleMapPrompt_UI comp = trans_prompt.GetComponent<BattleMapPrompt_UI>();

            if (comp != null)
            {
                comp.SetPromptType(eType,camp);
                comp.PlayAnimation();
            }
        }
    }

    /// <summary>
    /// Linear scan returning the first inactive marker, or null when the pool is empty or every
    /// marker is still showing.
    /// </summary>
    private Transform _GetWarnTrans()
    {
        Transform trans_prompt = null;

        if (mListWarnTrans == null || mListWarnTrans.Count <= 0)
        {
            return null;
        }

        for (int i = 0; i < mListWarnTrans.Count; ++i)
        {
            if (!mListWarnTrans[i].gameObject.activeSelf)
            {
                trans_prompt = mListWarnTrans[i];
                break;
            }
        }

        return trans_prompt;
    }

    /// <summary>
    /// Returns, in radians, the direction of (x, y) rotated by -30 degrees. Acos gives 0 to 180
    /// degrees and Mathf.Sign(y) flips it below the axis; Unity returns 1 for zero, so y = 0 counts
    /// as positive. For x = 1, y = 1: acos(0.707) = 45, minus 30 = 15 degrees, about 0.262 rad. The
    /// origin skips the division and yields 0.
    /// </summary>
    private float _GetRad(float x, float y)
    {
        float degree = 0;
        if(!(x == 0 && y == 0))
        degree = Mathf.Acos(x / Mathf.Sqrt(x * x + y * y)) * 180 / Mathf.PI * Mathf.Sign(y) - 30;
        
        return degree * Mathf.PI / 180.0f;
    }

}
