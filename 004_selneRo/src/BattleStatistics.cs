/*
 * Shows four kill counters: heroes and soldiers killed by the player's team and by the enemy team.
 * Awake copies the labels from an XDataBattleStatistics component. Start gets each team's
 * TeamStatics from LevelInfoManager and subscribes to its hero-kill and soldier-kill values, and
 * each change writes the new count into the matching label. OnDestroy removes those listeners for
 * each team whose statistics object is non-null.
 */
#region using

using UnityEngine;
using selneRo.Project.Assets.Scripts.LevelScript.LevelConfig;
using evvaRa.Charactor;
using cybeZo;
using static evvaRa.Charactor.CharactorDataDefine;

#endregion
public class BattleStatistics : MonoBehaviour
{

    #region public field

    public UILabel myKillHeroNum;
    public UILabel enmKillHeroNum;
    public UILabel myKillSoldierNum;
    public UILabel enmKillSoldierNum;
	#endregion
	
    #region private field
    /// <summary>
    /// Filled through GetTeamStatics in Start. OnDestroy checks it for null before removing
    /// listeners.
    /// </summary>
    private TeamStatics myTeamStatis;
    private TeamStatics enmTeamStatis;
    #endregion
	
    void Start()
    {  
        // Listeners are added only when GetTeamStatics reports success. The hero entry of
        // m_KillRoles is indexed directly here, while OnDestroy first checks that key.
        bool bUpdateDesc = TSingleton<LevelInfoManager>.GetInstance().GetTeamStatics(LevelInfoManager.GetInstance().PlayerTeamID, out myTeamStatis);
        if (bUpdateDesc)
        {
            myTeamStatis.m_KillRoles[EACTORROLETYPE.EACT_HERO].AddListener(OnUpdateMyKillHeros);
            myTeamStatis.m_TeamHeroKillSoidler.AddListener(OnUpdateMyKillSoldiers);
        }

        bUpdateDesc = TSingleton<LevelInfoManager>.GetInstance().GetTeamStatics(LevelInfoManager.GetInstance().EnmyTeamID, out enmTeamStatis);
        if (bUpdateDesc)
        {
            enmTeamStatis.m_KillRoles[EACTORROLETYPE.EACT_HERO].AddListener(OnUpdateEnmKillHeros);
            enmTeamStatis.m_TeamHeroKillSoidler.AddListener(OnUpdateEnmKillSoldiers);
        }
    }

    void OnUpdateMyKillHeros(int cur, int last)
    {
        if (myKillHeroNum != null)
        {
            // Each handler shows the new count and ignores the previous one.
            myKillHeroNum.text = cur.ToString();
        }
        
    }

    void OnUpdateMyKillSoldiers(int cur, int last)
    {
        if (myKillSoldierNum != null)
        {
            myKillSoldierNum.text = cur.ToString();
        }
        
    }

    void OnUpdateEnmKillHeros(int cur, int last)
    {
        if (enmKillHeroNum != null)
        {
            enmKillHeroNum.text = cur.ToString();
        }
        
    }

    void OnUpdateEnmKillSoldiers(int cur, int last)
    {
        if (enmKillSoldierNum != null)
        {
            enmKillSoldierNum.text = cur.ToString();
        }
        
    }

    void OnDestroy()
    {
        if (myTeamStatis != null)
        {
            // Checks the collection and the hero key before removing the listener.
            if (myTeamStatis.m_KillRoles != null && myTeamStatis.m_KillRoles.ContainsKey(EACTORROLETYPE.EACT_HERO))
            {
                myTeamStatis.m_KillRoles[EACTORROLETYPE.EACT_HERO].RemoveListener(OnUpdateMyKillHeros);
            }

            if (myTeamStatis.m_TeamHeroKillSoidler != null)
            {
                myTeamStatis.m_TeamHeroKillSoidler.RemoveListener(OnUpdateMyKillSoldiers);
            }
        }

        if (enmTeamStatis != null)
        {
            if (enmTeamStatis.m_KillRoles != null && enmTeamStatis.m_KillRoles.ContainsKey(EACTORROLETYPE.EACT_HERO))
            {
                enmTeamStatis.m_KillRoles[EACTORROLETYPE.EACT_HERO].RemoveListener(OnUpdateEnmKillHeros);
            }

            if (enmTeamStatis.m_TeamHeroKillSoidler != null)
            {
                enmTeamStatis.m_TeamHeroKillSoidler.RemoveListener(OnUpdateEnmKillSoldiers);
            }
        }
    }

	private void Awake()
	{
		XDataBattleStatistics data = GetComponent<XDataBattleStatistics>();
		if (data != null)
		{
			// Also copies the enabled state, so a disabled data component leaves this one disabled
			// and Unity delays Start until it is enabled.
			enabled = data.enabled;
			myKillHeroNum = data.myKillHeroNum;
			enmKillHeroNum = data.enmKillHeroNum;
			myKillSoldierNum = data.myKillSoldierNum;
			enmKillSoldierNum = data.enmKillSoldierNum;
		}
	}

}
