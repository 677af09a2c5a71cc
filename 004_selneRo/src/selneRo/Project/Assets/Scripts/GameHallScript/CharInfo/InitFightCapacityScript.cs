/*
 * Fills one row of a character's fight record. initValue names the mode from typeID and writes the
 * win rate, wins and losses from a FightingCapacityData; Awake takes the labels from
 * XDataInitFightCapacityScript.
 */
using UnityEngine;
using System;
using selneRo.Project.Assets.Scripts.DataManager.Char;

namespace selneRo.Project.Assets.Scripts.GameHallScript.CharInfo
{
public class InitFightCapacityScript : MonoBehaviour
{
    public UILabel TypeName;
    public UILabel WinRate;
    public UILabel WinTimes;
    public UILabel LoseTimes;

	// Use this for initialization
	void Start ()
    {
	}

    public void initValue(FightingCapacityData _data)
    {
        int type = _data.typeID;
        // Types 1 and 2 use fixed text, and 3 and 4 use localized strings; any other ID leaves the
        // label unchanged.
        switch(type)
        {
            case 1:TypeName.text = "PVP";break;
            case 2:TypeName.text = "PVE";break;
            case 3 :TypeName.text = UIHelper.getString(174);break;
            case 4:TypeName.text = UIHelper.getString(110);break;
        }

        float winRate;
        if(_data.battleTimes == 0)
        {
            winRate = 0f;
        }
        else
        {
            // The rate is a fraction, not a percentage: 7 wins in 9 battles is 0.777…, shown as
            // 0.8 after rounding.
            winRate = _data.winTimes / (float)_data.battleTimes;
        }
        WinRate.text = Math.Round(winRate, 1).ToString();

        WinTimes.text = _data.winTimes.ToString();
        // Losses are battles minus wins, so 9 battles with 7 wins gives 2.
        LoseTimes.text = (_data.battleTimes - _data.winTimes).ToString();
    }

    void Awake ()
    {
        XDataInitFightCapacityScript xData = GetComponent<XDataInitFightCapacityScript>();

        if (xData != null)
        {
            this.enabled = xData.enabled;
            this.TypeName = xData.TypeName;
            this.WinRate = xData.WinRate;
            this.WinTimes = xData.WinTimes;
            this.LoseTimes = xData.LoseTimes;
        }
    }
}
}
