/*
 * Shows in a label how many gems of one level the player holds, counting the list that the
 * inscription system singleton returns for that level. Awake copies the level, label and
 * include-equipment flag from a sibling XDataGemLevelInfoDisplay and then subscribes to the
 * system's list-changed notification, which OnDestroy removes again. The label refreshes each time
 * the object is enabled and on each notification received while the object is active in the
 * hierarchy.
 */
using UnityEngine;
using System.Collections.Generic;
using PlayerUIManager;
using cybeZo;
using selneRo.DataManager;
using selneRo.GameLogic.UILogic;
using selneRo.Project.Assets.Scripts.DataManager;
using selneRo.Project.Assets.Scripts.DataManager.Item;
using selneRo.Project.UIScript;

public class GemLevelInfoDisplay : MonoBehaviour
{
    private UILabel mCountLb = null;
    /// <summary>
    /// Passed as the second argument of GetGemListByLevel; it is set only from the XData component
    /// and stays false without it.
    /// </summary>
    private bool mIncludeEquip;

    public GemLevelType level
    {
        get;
        private set;
    }

	void Awake () 
    {
        XDataGemLevelInfoDisplay mainData = GetComponent<XDataGemLevelInfoDisplay>();
        if(mainData != null)
        {
            this.enabled = mainData.enabled;
            level = mainData.level;
            mCountLb = mainData.count;
            mIncludeEquip = mainData.includeEquip;
        }

        // Runs even without an XData component, so the listener is registered while the level
        // keeps its default value and the label stays null.
        Init();
	}
    
    void OnDestroy()
    {
        RemoveListener();
    }

    // 当节点生成时(初始化的时候不调用)
	void OnEnable () 
    {
        UpdateLevelInfo();
	}

    // 初始化
    private void Init()
    {
        AddListener();
    }

    // 添加监听
    private void AddListener()
    {
        //添加符文属性列表变化的监听
        TSingleton<selneRo.GameLogic.Others.InscriptionSystem.InscriptionSystem>.GetInstance().AddPlayerOwnInscriptionListChangedListener(OnNotifyGemCountChanged);
    }

    // 移除监听
    private void RemoveListener()
    {
        //移除符文属性列表变化的监听
        TSingleton<selneRo.GameLogic.Others.InscriptionSystem.InscriptionSystem>.GetInstance().RemovePlayerOwnInscriptionListChangedListener(OnNotifyGemCountChanged);
    }

    // 通知属性列表发生变化
    private void OnNotifyGemCountChanged(bool bAdd)
    {
        // Inactive objects skip the refresh; OnEnable brings the label up to date when the object
        // is shown again.
        if (!gameObject.activeInHierarchy)
            return;

        UpdateLevelInfo();        
    }

    private void UpdateLevelInfo()
    {
        if (mCountLb != null)
        {
            mCountLb.text = GetGemCountByLevel(level).ToString();  
        }
    }

    // 得到符文等级的数量
    public int GetGemCountByLevel(GemLevelType level)
    {
        int count = 0;
        List<selneRo.GameLogic.Others.InscriptionSystem.InscriptionItem> gemList = TSingleton<selneRo.GameLogic.Others.InscriptionSystem.InscriptionSystem>.GetInstance().GetGemListByLevel((int)level, mIncludeEquip);
        // A null list from the system is shown as a count of 0.
        if (gemList != null)
        {
            count = gemList.Count;  
        }
        return count;
    }
}
