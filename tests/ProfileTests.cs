// B18: the profile screen, opened by the hall menu's user info button after the login, shows its data page again when its data tab is
// clicked (after the hero tab); the page asks the servers' stand-in for the statistics by mode, shows them on each mode's
// panel and then opens its battle tab, whose page holds the mode panels.
using System.Reflection;
using cybeZo;
using PlayerUIManager;
using selneRo.GameLogic.Others.CharactorInfoSystem;
using selneRo.Project.Assets.Scripts.GameStates;
using selneRo.Project.UIScript;
using UnityEngine;
using Xunit;

public class ProfileTests : IClassFixture<HallLogin>
{
    public ProfileTests(HallLogin login)
    {
        Assert.NotNull(login.Stand);
        // One left by an earlier class lost its answer's handler when the login cleared them.
        TSingleton<CharInfoSystem>.Destory();
    }

    [Fact]
    public void ProfileDataTabShowsTheStatisticsAndItsBattleTabTheModePanels()
    {
        // The login goes on to the hall; the profile opens from there by the menu's user info button.
        CharInfoMainPanel profile = TestScene.HallOpen<CharInfoMainPanel>("Panel/Left/Button_UserInfo");
        Engine.Run(30);
        profile.transform.Find("Left/Button_Hero").gameObject.SendMessage("OnClick");
        Engine.Run(5);
        profile.transform.Find("Left/Button_Data").gameObject.SendMessage("OnClick");
        Engine.Run(5);

        CharInfoDataPanel data = UIManager.Instance.GetPanelWithType<CharInfoDataPanel>();
        Assert.True(data.gameObject.activeInHierarchy);
        XDataNewCharInfoPanel page = data.GetComponent<XDataNewCharInfoPanel>();
        // The page opens on its account tab; the statistics by mode come from the stand-in.
        Assert.True(page.m_TablePanel[0].activeInHierarchy);
        XDataNewCharBattleInfoPanel common = page.m_ModePanel[(int)InfoModeMenuType.Common].GetComponent<XDataNewCharBattleInfoPanel>();
        Assert.True(HallLogin.RunUntil(() => !string.IsNullOrEmpty(common.m_KDA.text)));

        page.m_TableMenuButton[(int)TabMenuType.BattleInfo].SendMessage("OnClick");
        Engine.Run(5);
        Assert.Empty(Engine.Exceptions);
        Assert.True(common.gameObject.activeInHierarchy);
        Assert.False(page.m_TablePanel[(int)TabMenuType.AccountInfo].activeSelf);
    }
}
