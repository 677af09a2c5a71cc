using System;
using System.Collections.Generic;
using cybeZo;
using UnityEngine;
using selneRo.GameLogic.UILogic;
using selneRo.Project.Assets.Scripts.UIDataManager;

namespace selneRo.RemoteScript
{
    /// <summary>
    /// Player (summoner) head icons. Ids below CUSTOM_ICON_START are the built-in heads; higher
    /// ids are photos the players uploaded, downloaded from their server and handed to the
    /// callers waiting on "serverId_name".
    /// </summary>
    public class SummonerIconMgr : TSingleton<SummonerIconMgr>, IDisposable
    {
        public const int CUSTOM_ICON_START = 10000;

        private Dictionary<string, Action<object>> m_listeners = new Dictionary<string, Action<object>>();

        public void Dispose()
        {
            m_listeners.Clear();
        }

        /// <summary>
        /// The head of a player: the built-in texture, or the downloaded photo when it is held;
        /// the callback is told once the photo is there (at once for a built-in head).
        /// </summary>
        public Texture2D GetCharIcon(int serverId, int iconId, Action<object> callback = null)
        {
            if (iconId < CUSTOM_ICON_START)
            {
                Texture2D tex = TextureResMgr.Instance.GetDefaultMasterIcon(iconId);
                if (callback != null)
                    callback(tex);
                return tex;
            }
            string name = iconId + ".jpg";
            Texture2D icon = getIconTexture(serverId, name);
            if (icon != null)
            {
                if (callback != null)
                    callback(icon);
                return icon;
            }
            requestGetSummonerIcon(serverId, name, callback == null ? null : new UnityEngine.Events.UnityAction<object>(callback));
            return null;
        }

        public Texture2D getIconTexture(int serverId, string name)
        {
            return TSingleton<HttpTextureManager>.GetInstance().GetTexture(HttpTextureManager.HttpDownLoadType.EHDT_HeadIcon, serverId, name);
        }

        /// <summary>Downloads the photo and tells the callback when it is there.</summary>
        public void requestGetSummonerIcon(int serverId, string name, UnityEngine.Events.UnityAction<object> callback)
        {
            string key = serverId + "_" + name;
            bool pending = m_listeners.ContainsKey(key);
            Action<object> old;
            m_listeners.TryGetValue(key, out old);
            m_listeners[key] = callback == null ? old : old + new Action<object>(callback);
            if (pending)
                return;
            TSingleton<HttpTextureManager>.GetInstance().GetHttpTexture(HttpTextureManager.HttpDownLoadType.EHDT_HeadIcon, serverId, name,
                (object obj) =>
                {
                    RaiseUIEvent(key);
                    RemoveEventListener(key);
                });
        }

        /// <summary>Tells the callers waiting on the "serverId_name" key.</summary>
        public void RaiseUIEvent(string key)
        {
            Action<object> listeners;
            if (m_listeners.TryGetValue(key, out listeners) && listeners != null)
                listeners(key);
        }

        public void RemoveEventListener(string key)
        {
            m_listeners.Remove(key);
        }
    }
}
