using System;
using System.Collections.Generic;
using LitJson;
using UnityEngine.Events;
using cybeZo;
using selneRo.Project.Assets.Scripts.RemoteScript;

namespace selneRo.GameLogic.Others.Rank
{
    /// <summary>
    /// The fight-power ranking: the list is asked for a page at a time (or anew with bReset) and
    /// the server's answer also gives the player's own place.
    /// </summary>
    public class PlayerFightSystem : TSingleton<PlayerFightSystem>, IDisposable
    {
        public List<PlayerFightInfo> fightKingList = new List<PlayerFightInfo>();
        public PlayerFightInfo myFightInfo = null;
        public UnityAction onKingListChanged = null;
        public UnityAction onMyFightInfoChanged = null;

        public PlayerFightSystem()
        {
            TSingleton<RemoteManager>.GetInstance().RegisterHandler((int)RemoteManager.MessageId.RSP_FIGHT_KING_LIST, _OnKingList);
        }

        /// <summary>
        /// Asks for the next part of the list, or for the list from the top with bReset.
        /// </summary>
        public void RequestKingFightList(bool bReset)
        {
            if (bReset)
            {
                fightKingList.Clear();
            }
            JsonData req = new JsonData();
            req["start"] = fightKingList.Count;
            TSingleton<RemoteManager>.GetInstance().SendMessage((int)RemoteManager.MessageId.REQ_FIGHT_KING_LIST, req);
        }

        /// <summary>
        /// {list:[info...], me:info}; info is {rank, fight, serverID, charName, charIconID,
        /// charFrameID, kingHeros:[...]}.
        /// </summary>
        private void _OnKingList(JsonData data)
        {
            JsonData list = data["list"];
            for (int i = 0; i < list.Count; ++i)
            {
                fightKingList.Add(JsonMapper.ToObject<PlayerFightInfo>(list[i].ToJson()));
            }
            if (onKingListChanged != null)
            {
                onKingListChanged();
            }
            if (data.ContainsKey("me"))
            {
                myFightInfo = JsonMapper.ToObject<PlayerFightInfo>(data["me"].ToJson());
                if (onMyFightInfoChanged != null)
                {
                    onMyFightInfoChanged();
                }
            }
        }

        public void Dispose()
        {
            TSingleton<RemoteManager>.GetInstance().UnregisterHandler((int)RemoteManager.MessageId.RSP_FIGHT_KING_LIST, _OnKingList);
            fightKingList.Clear();
            myFightInfo = null;
        }
    }
}
