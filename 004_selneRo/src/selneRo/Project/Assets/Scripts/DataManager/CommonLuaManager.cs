using System;
using UnityEngine;
using cybeZo;
using cybeZo.Unilua;

namespace selneRo.Project.Assets.Scripts.DataManager
{
    /// <summary>
    /// Rules that come from the Lua script "Common/CommonParam": the friend list's size after a
    /// number of purchased expansions and the price of the next expansion.
    /// </summary>
    public class CommonLuaManager : TSingleton<CommonLuaManager>, IDisposable
    {
        private const string m_PathluaFile = "Common/CommonParam";

        /// <summary>Price of an expansion when expendTimes were bought before, in that cost type; 0 when the script is missing.</summary>
        public int GetCostForExpendFriend(int expendTimes, int costType)
        {
            return _CallInt("GetCostForExpendFriend", 0, expendTimes, costType);
        }

        /// <summary>Friends allowed after expendTimes expansions; 0 when the script is missing.</summary>
        public int GetMaxFriendNum(int expendTimes)
        {
            return _CallInt("GetMaxFriendNum", 0, expendTimes);
        }

        private int _CallInt(string fun, int defaultValue, params object[] parameters)
        {
            selneRoLuaMgr luaG = cybeZo.UniluaManager.UniluaManager.GetInstance().GetStateFromPackage(m_PathluaFile);
            if (luaG == null)
            {
                Debug.LogError("not found luafile:" + m_PathluaFile);
                return defaultValue;
            }
            luaG.GetGlobal(fun);
            luaG.PushParam(parameters);
            int result = luaG.ToInteger(1);
            luaG.Pop(0);
            return result;
        }

        public void Dispose()
        {
        }
    }
}
