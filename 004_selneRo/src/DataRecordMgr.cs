/*
 * Records, once per character and tutorial step, that the step was reached. The first SaveRecord
 * for a step sends a custom event through ThirdPtf and stores a flag in PlayerPrefs. Later calls
 * find the step in the static dictionary or the stored flag, and then do nothing.
 */
using UnityEngine;
using System.Collections.Generic;
using selneRo.Project.Assets.Scripts.DataManager;
using cybeZo;

public class DataRecordMgr
{
    private static Dictionary<string, int> m_dictData = new Dictionary<string, int>();
    private static string m_strOnly = "datarecord_";

    public enum TutorialDataType
    {
        SceneIntro,
        Move,
        AttackSoldier,
        SwitchSoldier,
        LevelUpSkill,
        UseSkill,
        OpenShop,
        StartBattle,
        KillHero,
        Win,
        BattleReward,
        Hall,

    }
    private static string getSaveKey(TutorialDataType type)
    {
        // The key is the prefix, the character id, an underscore and the enum member name, e.g.
        // datarecord_ + charId + _Move.
        return m_strOnly + UserData.GetInstance().charId + "_" + type;
    }
    private static bool IsFirstSave(TutorialDataType type)
    {
        if (m_dictData.ContainsKey(type.ToString()))
        {
            return false;
        }
        // A nonzero stored value means the step was saved earlier. It is cached so that
        // PlayerPrefs is read only once per step.
        int data = PlayerPrefs.GetInt(getSaveKey(type), 0);
        if (data != 0)
        {
            m_dictData.Add(type.ToString(), 1);
            return false;
        }
        return true;
    }
    public static void SaveRecord(TutorialDataType type)
    {
        if (IsFirstSave(type))
        {
            ThirdPtf.EventNotifyCustom("Tutorial," + type.ToString(), 1);
            Debug.Log("SaveRecord type:" + type);
            m_dictData.Add(type.ToString(), 1);
            PlayerPrefs.SetInt(getSaveKey(type), 1);
        }
    }
}
