using System;
using UnityEngine;
using cybeZo;
using cybeZo.Unilua;

namespace selneRo.GameLogic.UILogic
{
    /// <summary>
    /// UI numbers and rules that come from the Lua script "UI/UIParam": named parameters, the
    /// battles needed to unlock a mode, loading tips, report reasons and the credit rules.
    /// </summary>
    public class UILuaManager : TSingleton<UILuaManager>, IDisposable
    {
        public const string Param_TexturesActivityShowCount = "TexturesActivityShowCount";
        public const string Param_NewPlayerWarnSettingBattleTime = "NewPlayerWarnSettingBattleTime";
        public const string Param_RecruitTextureUlr = "RecruitTextureUlr";
        public const string Param_RecruitTextureUlr1205 = "RecruitTextureUlr1205";

        private const string m_PathluaFile = "UI/UIParam";

        /// <summary>The parameter's number, defaultValue when the script or parameter is missing.</summary>
        public int GetParam(string key, int defaultValue)
        {
            selneRoLuaMgr luaG = _Begin("GetParam", key);
            if (luaG == null)
            {
                return defaultValue;
            }
            string value = luaG.ToString(1);
            luaG.Pop(0);
            int result;
            return int.TryParse(value, out result) ? result : defaultValue;
        }

        /// <summary>The parameter's text, defaultValue when the script or parameter is missing.</summary>
        public string GetParam(string key, string defaultValue)
        {
            selneRoLuaMgr luaG = _Begin("GetParam", key);
            if (luaG == null)
            {
                return defaultValue;
            }
            string value = luaG.ToString(1);
            luaG.Pop(0);
            return string.IsNullOrEmpty(value) ? defaultValue : value;
        }

        /// <summary>Battles still needed before the mode (map, team) opens; 0 or less when open.</summary>
        public int BattleTimesForUnLockMode(int mapMode, int teamMode, int battleTimes)
        {
            return _CallInt("BattleTimesForUnLockMode", 0, mapMode, teamMode, battleTimes);
        }

        /// <summary>The kind of loading tip shown for the mode (map, team).</summary>
        public int GetTipsType(int mapMode, int teamMode)
        {
            return _CallInt("GetTipsType", 0, mapMode, teamMode);
        }

        /// <summary>Report reason number index (1-based): its UI string id and the reason id sent.</summary>
        public void GetReportReason(int index, out int stringID, out int reasonID)
        {
            stringID = 0;
            reasonID = 0;
            selneRoLuaMgr luaG = _Begin("GetReportReason", index);
            if (luaG == null)
            {
                return;
            }
            stringID = luaG.ToInteger(1);
            reasonID = luaG.ToInteger(2);
            luaG.Pop(0);
        }

        /// <summary>The credit level (CharInfoDefine.CreditLevel) of a credit value.</summary>
        public int GetCreditLevel(int credit, int defaultLevel)
        {
            return _CallInt("GetCreditLevel", defaultLevel, credit);
        }

        /// <summary>Whether a player with this credit may buy it back.</summary>
        public bool CouldRenewCredit(int credit)
        {
            selneRoLuaMgr luaG = _Begin("CouldRenewCredit", credit);
            if (luaG == null)
            {
                return false;
            }
            bool result = luaG.ToBoolean(1);
            luaG.Pop(0);
            return result;
        }

        /// <summary>Diamonds that buying the credit back costs; 0 or less when it can't be bought.</summary>
        public int GetRenewCreditCost(int credit, int defaultCost)
        {
            return _CallInt("GetRenewCreditCost", defaultCost, credit);
        }

        private int _CallInt(string fun, int defaultValue, params object[] parameters)
        {
            selneRoLuaMgr luaG = _Begin(fun, parameters);
            if (luaG == null)
            {
                return defaultValue;
            }
            int result = luaG.ToInteger(1);
            luaG.Pop(0);
            return result;
        }

        /// <summary>The script's state with fun and its arguments set up, or null when it is missing.</summary>
        private selneRoLuaMgr _Begin(string fun, params object[] parameters)
        {
            selneRoLuaMgr luaG = cybeZo.UniluaManager.UniluaManager.GetInstance().GetStateFromPackage(m_PathluaFile);
            if (luaG == null)
            {
                Debug.LogError("not found luafile:" + m_PathluaFile);
                return null;
            }
            luaG.GetGlobal(fun);
            luaG.PushParam(parameters);
            return luaG;
        }

        public void Dispose()
        {
        }
    }
}
