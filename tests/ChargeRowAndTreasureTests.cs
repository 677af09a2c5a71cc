// Tests of the hall and store views: a top-up row as the charge panel binds it, and the treasure page, whose timer label counts
// its free dig down, both set up from their placeholders as the program does.
using System;
using System.Collections.Generic;
using cybeZo;
using LitJson;
using selneRo.GameLogic.Others;
using selneRo.GameLogic.Others.TreasureSystem;
using selneRo.Project.Assets.Scripts.DataManager;
using selneRo.Project.UIScript;
using Charge = selneRo.GameLogic.Others.ChargeSystem;
using UnityEngine;
using Xunit;

public class ChargeRowAndTreasureTests : IDisposable
{
    readonly List<KeyValuePair<int, JsonData>> sent = new List<KeyValuePair<int, JsonData>>();

    public ChargeRowAndTreasureTests()
    {
        Engine.Reset();
        HallRequest.Sender = (id, body) => sent.Add(new KeyValuePair<int, JsonData>(id, body));
    }

    public void Dispose()
    {
        TSingleton<Charge.ChargeSystem>.Destory();
        TSingleton<TreasureSystem>.Destory();
        HallRequest.Sender = null;
    }

    // A top-up row shows the diamonds the price buys, the bonus over them and the
    // recommended mark of the charge table; its buy button on the game's own channel only asks
    // the server to charge that product.
    [Fact]
    public void ChargeRow_ShowsBaseAndBonusAndOnlyAsksTheServer()
    {
        if (ThirdPtfMgr.Instance == null)
            new GameObject("ThirdPtfMgr").AddComponent<ThirdPtfMgr>();
        TestScene.CodeUpdateManager();
        GameObject row = TestScene.View("UIPrefab/ChargeItem");
        XDataChargeItem_UI x = row.GetComponent<XDataChargeItem_UI>();
        x.objRecommend.SetActive(false);
        ChargeItem_UI ui = row.GetComponent<ChargeItem_UI>();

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

    // The treasure page asks the server for the free digs when shown, counts the coin dig's
    // wait down from the answer, and a coin dig only asks the server for it.
    [Fact]
    public void Treasure_CountsTheFreeDigDownAndDigsThroughTheServer()
    {
        if (ThirdPtfMgr.Instance == null)
            new GameObject("ThirdPtfMgr").AddComponent<ThirdPtfMgr>();
        TestScene.CodeUpdateManager();
        GameObject root = TestScene.View(UIPrefabManager.UIDefine["TreasurePrefab"]);
        TreasurePanel panel = root.GetComponent<TreasurePanel>();

        panel.Show();
        Assert.Equal(TreasureSystem.MSG_FREE_TIME, sent[sent.Count - 1].Key);
        HallRequest.Dispatch(TreasureSystem.MSG_FREE_TIME, JsonMapper.ToObject("{\"coinTime\":65,\"diamondTime\":0}"));
        UILabel coinTime = root.transform.Find("PageRoot/Coin/Btn_1/Time").GetComponent<UILabel>();
        Assert.StartsWith("00:01:05", coinTime.text);
        Engine.RunUntil(() => !coinTime.text.StartsWith("00:01:05"), 120);
        Assert.StartsWith("00:01:04", coinTime.text);

        GameObject dig = root.transform.Find("PageRoot/Coin/Btn_1").gameObject;
        UIEventListener.Get(dig).onClick(dig);
        Assert.Equal(TreasureSystem.MSG_RAFFLE, sent[sent.Count - 1].Key);
        Assert.Equal((int)CostType.Coin, (int)sent[sent.Count - 1].Value["costType"]);
        Assert.Equal((int)RaffleType.Excavate, (int)sent[sent.Count - 1].Value["raffleType"]);
        UnityEngine.Object.DestroyImmediate(root);
    }
}
