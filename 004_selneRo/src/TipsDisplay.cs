/*
 * Shows one loading tip in a label each time the object is enabled. The tip is picked at random. A
 * tips type ID comes from the current combat map mode and team mode, resolved by UILuaManager. A
 * positive type ID draws from that type's tip list, and any other value draws from the whole tip
 * table by index. The label reference is copied from XDataTipsDisplay in Awake.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using selneRo.DataManager.Tips;
using selneRo.Project.Assets.Scripts.DataManager.Combat;
using selneRo.GameLogic.UILogic;

public class TipsDisplay : MonoBehaviour 
{
    private const int FILTER_COUNT = 3;

    private UILabel lbContent;

    private List<TipsData> TipsList;
    private int CurrentTypeID;
    /// <summary>
    /// Ring of FILTER_COUNT slots read in turn by GetFilterIndex; FilterIndex starts at -1 so the
    /// first read is slot 0.
    /// </summary>
    private int[] FilterArray = new int[FILTER_COUNT];
    private int FilterIndex = -1;

    #region UnityEvent
    void Awake()
    {
        XDataTipsDisplay xData = this.GetComponent<XDataTipsDisplay>();
        if (xData != null)
        {
            this.enabled = xData.enabled;
            this.lbContent = xData.lbContent;
        }
        Init();
    }

    /// <summary>
    /// Runs on every enable, so the type and list are fetched again and a new tip is chosen each
    /// time the display reappears.
    /// </summary>
    void OnEnable()
    {
        CurrentTypeID = GetTipsTypeID();
        TipsList = TipsDataManager.GetInstance().GetTipsListByTypeID(CurrentTypeID);
        ShowTips();
    }
    #endregion

    #region Init
    void Init()
    {
        InitComponent();
    }

    void InitComponent()
    {
        Transform tf = this.transform;
    }
    #endregion

    void ShowTips()
    {

        if (CurrentTypeID > 0)
        {
            if (TipsList != null)
            {
                TipsData data = GetNextTipsData(TipsList);
                if (data != null && lbContent != null)
                {
                    lbContent.text = data.Content;
                }
            }
        }
        else
        {
            TipsData data = GetNextTipsData();
            if (data != null && lbContent != null)
            {
                lbContent.text = data.Content;
            }
        }
    }

    int GetTipsTypeID()
    {
        int map = (int)CombatDataRemoteManager.GetInstance().MapMode;
        int team = (int)CombatDataRemoteManager.GetInstance().TeamMode;

        return UILuaManager.GetInstance().GetTipsType(map, team);
    }

    TipsData GetNextTipsData()
    {
        int dataIndex = 0;
        int count = TipsDataManager.GetInstance().TipsLength - 1;

        if (count > 0)
        {
            // When TipsLength is 0 or 1, count is at most 0 and dataIndex stays 0.
            dataIndex = UnityEngine.Random.Range(0, count);
        }
        else if (count == 0)
        {
            dataIndex = 0;
        }

        return TipsDataManager.GetInstance().GetData(dataIndex);
    }

    TipsData GetNextTipsData(List<TipsData> list)
    {
        if (list == null || list.Count <= 0)
        {
            Debug.LogError("The List is Null!");
            return null;
        }

        int dataIndex = 0;
        int count = list.Count - 1;

        if (count > 0)
        {
            // The int overload of Random.Range excludes its maximum, so count + 1 covers every
            // element. With 4 tips, count is 3 and the index is one of 0 to 3.
            dataIndex = UnityEngine.Random.Range(0, count + 1);
        }
        else if(count == 0)
        {
            dataIndex = 0;
        }

        return list[dataIndex];
    }

    /// <summary>
    /// Advances and wraps the index. Starting at -1, successive calls read slots 0, 1, 2, 0 and so
    /// on.
    /// </summary>
    int GetFilterIndex()
    {
        FilterIndex++;
        FilterIndex = FilterIndex % FILTER_COUNT;
        return FilterArray[FilterIndex];
    }

    /// <summary>
    /// Waits the given seconds and then replaces the label with another random tip.
    /// </summary>
    IEnumerator CycleShow(float time)
    {
        yield return new WaitForSeconds(time);
        ShowTips();
    }
}
