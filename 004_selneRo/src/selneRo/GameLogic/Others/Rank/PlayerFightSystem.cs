using System;
using System.Collections.Generic;
using cybeZo;
using LitJson;
using selneRo.GameLogic.Others;

namespace selneRo.GameLogic.Others.Rank
{
    /// <summary>The fight-power ranking of players, and my own line in it.</summary>
    public class PlayerFightSystem : TSingleton<PlayerFightSystem>, IDisposable
    {
        public const int MSG_KING_FIGHT_LIST = 8302;

        public event Action onKingListChanged;
        public event Action onMyFightInfoChanged;

        public List<PlayerFightInfo> fightKingList = new List<PlayerFightInfo>();
        public PlayerFightInfo myFightInfo = null;

        private bool m_received = false;

        public PlayerFightSystem()
        {
            HallRequest.Listen(MSG_KING_FIGHT_LIST, OnKingFightList);
        }

        public void Dispose()
        {
            HallRequest.Unlisten(MSG_KING_FIGHT_LIST, OnKingFightList);
            fightKingList.Clear();
            myFightInfo = null;
            m_received = false;
        }

        /// <summary>Asks unless the list is held already (bReset asks anyway).</summary>
        public void RequestKingFightList(bool bReset)
        {
            if (!bReset && m_received)
            {
                if (onKingListChanged != null)
                    onKingListChanged();
                return;
            }
            HallRequest.Send(MSG_KING_FIGHT_LIST, HallRequest.NewBody());
        }

        public void OnKingFightList(JsonData data)
        {
            List<PlayerFightInfo> list = new List<PlayerFightInfo>();
            foreach (JsonData one in HallRequest.GetList(data, "list"))
                list.Add(_Read(one));
            list.Sort((a, b) => a.rank.CompareTo(b.rank));
            fightKingList = list;
            m_received = true;
            if (onKingListChanged != null)
                onKingListChanged();
            if (data.ContainsKey("mine"))
            {
                myFightInfo = _Read(data["mine"]);
                if (onMyFightInfoChanged != null)
                    onMyFightInfoChanged();
            }
        }

        private static PlayerFightInfo _Read(JsonData d)
        {
            PlayerFightInfo info = new PlayerFightInfo();
            info.rank = HallRequest.GetInt(d, "rank");
            info.serverID = HallRequest.GetInt(d, "serverID");
            info.charName = HallRequest.GetString(d, "name");
            info.charIconID = HallRequest.GetInt(d, "icon");
            info.charFrameID = HallRequest.GetInt(d, "frame");
            info.fight = HallRequest.GetInt(d, "fight");
            List<JsonData> heroes = HallRequest.GetList(d, "heroes");
            info.kingHeros = new int[heroes.Count];
            for (int i = 0; i < heroes.Count; i++)
                info.kingHeros[i] = (int)heroes[i];
            return info;
        }
    }
}
