// Tests of the hall and store views that came into the build outside the interface manager's
// closure: a top-up row as the charge panel binds it, and the timer label the store and treasure
// panels count with, both set up from their scene placeholders as the program does.
using System;
using System.Collections.Generic;
using cybeZo;
using LitJson;
using selneRo.GameLogic.Others;
using selneRo.Project.UIScript;
using Charge = selneRo.GameLogic.Others.ChargeSystem;
using UnityEngine;
using Xunit;

public class OutHallTests : IDisposable
{
    readonly List<KeyValuePair<int, JsonData>> sent = new List<KeyValuePair<int, JsonData>>();

    public OutHallTests()
    {
        Engine.Reset();
        HallRequest.Sender = (id, body) => sent.Add(new KeyValuePair<int, JsonData>(id, body));
    }

    public void Dispose()
    {
        TSingleton<Charge.ChargeSystem>.Destory();
        HallRequest.Sender = null;
    }

    static GameObject Child(GameObject parent, string name)
    {
        GameObject go = new GameObject(name);
        go.transform.parent = parent.transform;
        return go;
    }

    // B7: a top-up row shows the diamonds the price buys, the bonus over them and the
    // recommended mark of the charge table; its buy button on the game's own channel only asks
    // the server to charge that product.
    [Fact]
    public void ChargeRow_ShowsBaseAndBonusAndOnlyAsksTheServer()
    {
        if (ThirdPtfMgr.Instance == null)
            new GameObject("ThirdPtfMgr").AddComponent<ThirdPtfMgr>();
        GameObject row = new GameObject("ChargeItem");
        row.SetActive(false);
        XDataChargeItem_UI x = row.AddComponent<XDataChargeItem_UI>();
        x.objContent1 = Child(row, "Content_1");
        x.objDiamondRoot1 = Child(row, "Diamond1");
        x.lbDiamond1 = x.objDiamondRoot1.AddComponent<UILabel>();
        x.objDiamondRoot2 = Child(row, "Diamond2");
        x.lbDiamond2_Num = Child(x.objDiamondRoot2, "Num").AddComponent<UILabel>();
        x.lbDiamond2_AddNum = Child(x.objDiamondRoot2, "Add").AddComponent<UILabel>();
        x.objRecommend = Child(row, "Recommend");
        x.objRecommend.SetActive(false);
        x.objRmbBuyButton = Child(row, "RmbBuy");
        x.lbRmbPrice = Child(row, "RmbPrice").AddComponent<UILabel>();
        ChargeItem_UI ui = row.AddComponent<ChargeItem_UI>();
        row.SetActive(true);

        ui.UpdateItemInfo(TSingleton<Charge.ChargeSystem>.GetInstance().GetProductData(2));
        Assert.False(x.objDiamondRoot1.activeSelf);
        Assert.Equal("300", x.lbDiamond2_Num.text);
        Assert.Equal("30", x.lbDiamond2_AddNum.text);
        Assert.True(x.objRecommend.activeSelf);
        Assert.Equal("30", x.lbRmbPrice.text);

        UIEventListener.Get(x.objRmbBuyButton).onClick(x.objRmbBuyButton);
        Assert.Equal(Charge.ChargeSystem.MSG_CHARGE, sent[sent.Count - 1].Key);
        Assert.Equal(2, (int)sent[sent.Count - 1].Value["id"]);
        Assert.Equal(0, TSingleton<Charge.ChargeSystem>.GetInstance().TotalChargeMoney.Value);
    }

    // The timer label takes its kind and format from its placeholder: counting up in minutes
    // folds the hours into the minutes and moves one a second.
    [Fact]
    public void Timer_TakesItsPlaceholdersKindAndFormat()
    {
        GameObject go = new GameObject("Timer");
        go.SetActive(false);
        XDataUITimer data = go.AddComponent<XDataUITimer>();
        data.CurrentTimeType = XDataUITimer.TimeType.CountUp;
        data.CurrentTimeFormat = XDataUITimer.TimeFormat.Minutes_Second;
        UITimer timer = go.AddComponent<UITimer>();
        go.SetActive(true);

        timer.Timer(3725);
        Assert.Equal("62:05", timer.timeString);
        Engine.RunUntil(() => timer.startTime != 3725, 120);
        Assert.Equal(3726, timer.startTime);
    }
}
