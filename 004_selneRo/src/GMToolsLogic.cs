using System;
using System.IO;
using LitJson;
using UnityEngine;
using selneRo.GameLogic.UILogic;
using selneRo.Project.Assets.Scripts.DataManager;

/// <summary>
/// Tools of the GM window: a battle-count change sent as a GM command, and the player's
/// account and character written to a file.
/// </summary>
public class GMToolsLogic : IDisposable
{
    public string UserInfoPath = Path.Combine(Application.persistentDataPath, "UserInfo.json");

    public void ModifyBattleCount(int battleCount)
    {
        UILogicManager.GetInstance().RaiseUIEvent(UILogicEventDefine.EUILogicEvent.UI_GM_ACTIVE, string.Format("$battlecount {0}", battleCount));
    }

    /// <summary>
    /// Writes the logged-in account and character to UserInfoPath as JSON.
    /// </summary>
    public void SaveUserInfo()
    {
        UserData user = UserData.GetInstance();
        JsonData info = new JsonData();
        info["accountId"] = user.accountId;
        info["serverId"] = user.serverId;
        info["charId"] = user.charId;
        info["charName"] = user.charName;
        info["charHead"] = user.charHead;
        info["charCountry"] = user.charCountry;
        info["charBattleTimes"] = user.charBattleTimes;
        string dir = Path.GetDirectoryName(UserInfoPath);
        if (!string.IsNullOrEmpty(dir))
        {
            Directory.CreateDirectory(dir);
        }
        File.WriteAllText(UserInfoPath, info.ToJson());
    }

    public void Dispose()
    {
    }
}
