/*
 * Turns battle tip notifications into red on-screen messages and expands numeric markers in tip
 * text into battle prop names. Both paths do nothing visible when the resolved text is empty.
 */
using System;
using UnityEngine;
using selneRo.Project.Helper;
using selneRo.Project.BattleView;
using selneRo.GameLogic.UILogic;
using cybeZo;
using selneRo.Project.Assets.Scripts.Prop.GameProp.ConcreteProp;
using selneRo.Project.UIScript;

public class BattleUIController 
{
	#region var
	public BackHomeState backHomeState = BackHomeState.Hide;
	#endregion
	
	public BattleUIController()
	{			
	
	}
		
	public void OnNotifyBattleTips( object param)
	{
        if (null == BattleViewTips.Instance)
            return;

		// The cast requires the caller to pass a BattleTipsParam; any other object type throws
		// here.
		BattleTipsParam tipsParam = (BattleTipsParam)param;

        if (tipsParam.type == BattleTipsType.BattleResult)
        {
            // Content values 1, 2 and 3 map to fixed UI string IDs. Any other value leaves the ID
            // at 0, and the empty-string check below then suppresses output when no text resolves.
            int strID = 0;
            byte content = (byte)tipsParam.content; 
            if (content == 1)
                strID = 3010;
            else if (content == 2)
                strID = 3011;
            else if (content == 3)
                strID = 3012;

            string tips = UIStringHelper.GetUIStringInfo(strID);
            if (!string.IsNullOrEmpty(tips))
                BattleViewTips.Instance.OutputTips(BattleViewTips.TipsSource.Default, tips, Color.red);
        }
        else if (tipsParam.type == BattleTipsType.BossBuff)
        {
            int content = tipsParam.content;
            string tips = EnumHelper.BossBuffTips(content);
            if (!string.IsNullOrEmpty(tips))
                BattleViewTips.Instance.OutputTips(BattleViewTips.TipsSource.Default, tips, Color.red);   
        }
	}

    /// <summary>
    /// 解析战斗中的tips信息
    /// </summary>
    public static string DecodeBattleTipsContent(string origin, char code = '#')
    {
        if (string.IsNullOrEmpty(origin))
        {
            return origin;
        }
        // Each chunk has the code character stripped and is parsed as a prop ID. For a chunk such
        // as "#12#", "12" is looked up, and every occurrence of "#12#" in the text is replaced
        // with that prop's Name. Chunks that do not parse, or have no matching prop, stay
        // unchanged.
        string[] strs = UITools.GetSymbolContent(origin, code);
        if (strs == null)
        {
            return origin;
        }
        string newStr = origin;
        for (int j = 0, n = strs.Length; j < n; j++)
        {
            string con = strs[j].Replace(code.ToString(), string.Empty);
            int tipId = 0;
            if (int.TryParse(con, out  tipId))
            {
                BattleProp battleProp = TSingleton<BattlePropManager>.GetInstance().GetData(tipId);
                if (battleProp != null)
                {
                    newStr = newStr.Replace(strs[j], battleProp.Name);
                }
            } 
        }
        return newStr;
    }
}
