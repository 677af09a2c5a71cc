using System;
using System.Collections.Generic;
using UnityEngine;
using cybeZo;

namespace selneRo.Project.Assets.Scripts.DataManager
{
    /// <summary>
    /// Pictures of mail rewards (gold, diamonds, titles, frames…) by reward id, loaded once from
    /// res/Image/Reward and kept until the hall is left.
    /// </summary>
    public class RewardPictureManager : TSingleton<RewardPictureManager>, IDisposable
    {
        private const string PicturePath = "res/Image/Reward/";

        private Dictionary<int, Texture> m_pictures = new Dictionary<int, Texture>();

        public static RewardPictureManager Instance
        {
            get { return TSingleton<RewardPictureManager>.GetInstance(); }
        }

        public Texture GetRewardPicture(int id)
        {
            Texture tex;
            if (!m_pictures.TryGetValue(id, out tex) || tex == null)
            {
                tex = FS.Load(PicturePath + id, typeof(Texture2D)) as Texture;
                m_pictures[id] = tex;
            }
            return tex;
        }

        public void Dispose()
        {
            m_pictures.Clear();
        }
    }
}
