using System;
using UnityEngine;


namespace evvaRa.Animation
{
    /// <summary>
    /// 动作关键帧信息
    /// </summary>
    [Serializable]
    public class AnimationKeyInfo
    {
        /// <summary>
        /// 动作类型
        /// </summary>
        [SerializeField]
        private AnimationKeyDefine.KeyType m_type = AnimationKeyDefine.KeyType.AnimKeyMax;
        /// <summary>
        /// 动作帧时间
        /// </summary>
        [SerializeField]
        private float m_fTime = 0.0f;
        /// <summary>
        /// 时间占据总动作的百分比
        /// </summary>
        [SerializeField]
        private float m_fPercent = 0.0f;
        /// <summary>
        /// 动作类型ID
        /// </summary>
        [SerializeField]
        private int m_iAction = 0;
        /// <summary>
        /// 动作文件名
        /// </summary>
        [SerializeField]
        private string m_strAnimName = String.Empty;

        /// <summary>
        /// 初始化动作关键帧数据
        /// </summary>
        /// <param name="AnimName">动作文件名</param>
        /// <param name="fKeyTime">动作帧时间</param>
        /// <param name="fPercent">时间占据动作的百分比</param>
        /// <param name="type">动作帧类型</param> 
        /// <param name="iAction">动作列表ID</param>
        public AnimationKeyInfo(String AnimName, float fKeyTime, float fPercent, AnimationKeyDefine.KeyType type, int iAction)
        {
            // Stores the percent as given; KeyTime is expected to equal fPercent times the clip
            // length, which AnimationKeyData computes before calling this.
            m_strAnimName = AnimName;
            m_fTime = fKeyTime;
            m_fPercent = fPercent;
            m_type = type;
            m_iAction = iAction;
        }

        /// <summary>
        /// 动作类型
        /// </summary>
        public AnimationKeyDefine.KeyType KeyType
        {
            get { return m_type; }
            // Setters are internal so only this assembly can edit a key; changing percent here
            // does not update KeyTime, so the two can drift until the key list is rebuilt.
            internal set { m_type = value; }
        }

        /// <summary>
        /// 动作帧时间
        /// </summary>
        public float KeyTime
        {
            get { return m_fTime; }
            // Seconds into the clip, derived from the percent: 0.5 on a 2-second clip gives 1.0.
            internal set { m_fTime = value; }
        }

        /// <summary>
        /// 时间占据总动作的百分比
        /// </summary>
        public float KeyPercent
        {
            get { return m_fPercent; }
            // Keys are matched by exact float equality on this value, so a percent must be reused
            // bit for bit to find the same key again.
            internal set { m_fPercent = value; }
        }
        /// <summary>
        /// 动作类型ID
        /// </summary>
        public int KeyAction
        {
            get { return m_iAction; }
            internal set { m_iAction = value; }
        }

        /// <summary>
        /// 动作文件名
        /// </summary>
        public String AnimationName
        {
            get { return m_strAnimName; }
            // Rewritten by AnimationKeyData._UpdateKeys so every key carries the owning clip's
            // name.
            internal set { m_strAnimName = value; }
        }
    }
}
