using System;
using UnityEngine;
using cybeZo.Unilua;

namespace selneRo.GameLogic.Others.GemSystem
{
    /// <summary>
    /// Gem numbers that come from the Lua script "Gem/GemParam": named parameters and the cost of
    /// a new gem page.
    /// </summary>
    public class GemLuaMgr
    {
        public const string CrystalToGemStone = "CrystalToGemStone";

        private const string m_PathluaFile = "Gem/GemParam";
        private const string m_luaGetParam = "GetParam";
        private const string m_luaCreatePageCost = "CreateGemPageCost";

        /// <summary>The parameter's value, 0 when the script or parameter is missing.</summary>
        public int GetParam(string key)
        {
            return _CallInt(m_luaGetParam, new object[] { key }, 0);
        }

        /// <summary>Cost of the page at pageIndex paid in costType (1004 coin, 1011 crystal).</summary>
        public int CreateGemPageCost(int pageIndex, int costType)
        {
            return _CallInt(m_luaCreatePageCost, new object[] { pageIndex, costType }, 0);
        }

        private int _CallInt(string fun, object[] parameters, int defaultValue)
        {
            selneRoLuaMgr luaG = cybeZo.UniluaManager.UniluaManager.GetInstance().GetStateFromPackage(m_PathluaFile);
            if (luaG == null)
            {
                Debug.LogError("not found luafile:" + m_PathluaFile);
                return defaultValue;
            }
            int result = defaultValue;
            try
            {
                luaG.GetGlobal(fun);
                luaG.PushParam(parameters);
                result = luaG.ToInteger(1);
                luaG.Pop(0);
            }
            catch (Exception e)
            {
                Debug.LogError(string.Format("Invoke lua {0} function {1} failed {2}", m_PathluaFile, fun, e));
            }
            return result;
        }
    }
}
