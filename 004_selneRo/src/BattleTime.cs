#region using

using UnityEngine;
using cybeZo;
using selneRo.Project.Assets.Scripts.LevelScript.LevelConfig;
#endregion

/// <summary>
/// Shows the match clock: the time the battle has run, 7200 less the combat server's time notice.
/// </summary>
public class BattleTime : MonoBehaviour
{
    #region public field
    #endregion

    #region private field
    private UILabel battleTime;
    #endregion

    private void Awake()
    {
        XDataBattleTime data = GetComponent<XDataBattleTime>();
        if (data != null)
        {
            enabled = data.enabled;
            battleTime = data.battleTime;
        }

        Init();
    }

    void OnDestroy()
    {
        RemoveListener();
    }

    // Use this for initialization
    void Init()
    {
        InitListener();
    }

    void InitListener()
    {
        LevelInfoManager.GetInstance().m_BattleTime.AddListener(OnBattleTimeUpdate);
    }

    void RemoveListener()
    {
        LevelInfoManager.GetInstance().m_BattleTime.RemoveListener(OnBattleTimeUpdate);
    }

    void OnBattleTimeUpdate(int cur, int last)
    {
        int time = 0;
        // The time run in milliseconds: the notice counts down from 7200 seconds; at 7100 left this
        // is 100,000.
        time = (7200 - cur) * 1000;
        battleTime.text = selneRo.GameLogic.Helper.TimeHelper.TimeToString(time, "m-s");
    }

}
