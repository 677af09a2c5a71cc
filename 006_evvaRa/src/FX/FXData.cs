/*
 * Describes one visual effect entry: an ID, a resource path and bind node, play time, scale,
 * sound, quality level, display and target masks, type, and flags for cancelling, death removal
 * and display side. Unity serializes the fields marked SerializeField, so lists of this class can
 * be stored in an asset such as FXDataObject. The public properties give plain read and write
 * access, and only Scale adds a rule of its own.
 */
using System;
using UnityEngine;
using cybeZo;
using cybeZo.Helper;

namespace evvaRa.FX
{
    [Serializable]
    public class FXData
    {
        /// <summary>
        /// LOW_FX to High take the values 1 to 3 and FXBadd_FreeAll takes 0, so a zero value is
        /// FreeAll, not LOW_FX.
        /// </summary>
        public enum FXBadd
        {
            LOW_FX = 1,
            Middle = 2,
            High = 3,
            FXBadd_FreeAll = 0
        }

        /// <summary>
        /// Members start at 1, so casting 0 gives a value outside the named members.
        /// </summary>
        public enum DisplayMaslk
        {
            Mask_ALL = 1,
            Player = 2,
            NPC = 3
        }

        public enum EffectType
        {
            GameObjectEffect = 0,
            DISPLAY_TEXT = 1
        }

        public enum DeadDelEffectType
        {
            None_Type = 0,
            SkillEffect_Type = 1,
            EquipEffect_Type = 2,
        }

        [SerializeField]
        private int m_iID = 0;

        [SerializeField]
        private string m_strName = string.Empty;

        [SerializeField]
        private float m_fPlayTime = 0.0f;

        /// <summary>
        /// The default is 100; FxDataManager overwrites it with the integer read from the Scale
        /// attribute.
        /// </summary>
        [SerializeField]
        private float m_fScale = 100.0f;

        [SerializeField]
        private string m_strResPath = string.Empty;

        [SerializeField]
        private string m_strBindNodeName = string.Empty;

        [SerializeField]
        private int m_iSound = 0;

        [SerializeField]
        private FXBadd m_fXBaddish = FXBadd.LOW_FX;

        [SerializeField]
        private DisplayMaslk m_fXMask = DisplayMaslk.Mask_ALL;

        [SerializeField]
        private int m_fXTargetTypeMask = 0;

        [SerializeField]
        private EffectType m_eType = EffectType.GameObjectEffect;

        [SerializeField]
        private bool m_iSbind = true;
        /// 特效可以用普通攻击取消掉
        [SerializeField]
        private bool m_iSCanacel = false;
        /// 角色死亡移除特效
        [SerializeField]
        private DeadDelEffectType  m_DeadDelFxType = DeadDelEffectType.None_Type;
        /// 特效表现控制 0 客户端上侧，1 服务器上侧，2，客户端测，3特效表现都在
        private int m_FxShow = 3;
        /// <summary>
        /// m_FxShow and this flag have no SerializeField, so Unity does not store them with the
        /// asset. IsCommon is recomputed from the ResPath prefix by FXDataObject.Init and
        /// FxDataManager._ParseNode.
        /// </summary>
        private bool m_Common = false;

        public FXData()
        {
            
        }

        /// <summary>
        /// Sets only ID and ResPath; every other field keeps its initializer, for example Scale 100
        /// and FxIsBind true.
        /// </summary>
        public FXData(int ID,string strResPath)
        {
            m_iID = ID;
            m_strResPath = strResPath;
        }

        public int ID
        {
            get { return m_iID; }
            set { m_iID = value; }
        }

        public string Name
        {
            get { return m_strName; }
            set { m_strName = value; }
        }

        public float PlayTime
        {
            get { return m_fPlayTime; }
            set { m_fPlayTime = value; }
        }

        public float Scale
        {
            get{ return m_fScale; }
            // Values below float.Epsilon, including 0 and negative numbers, are raised to
            // float.Epsilon so Scale stays positive. For example, setting -5 stores about 1.4e-45.
            set { m_fScale = Mathf.Max(float.Epsilon,value); }
        }

        public string ResPath
        {
            get { return m_strResPath; }
            set { m_strResPath = value; }
        }

        public string BindNodeName
        {
            get { return m_strBindNodeName; }
            set { m_strBindNodeName = value; }
        }

        public int Sound
        {
            get { return m_iSound; }
            set { m_iSound = value; }
        }

        public FXBadd Baddish
        {
            get{ return m_fXBaddish; }
            set { m_fXBaddish = value; }
        }

        public DisplayMaslk Mask
        {
            get{ return m_fXMask; }
            set { m_fXMask = value; }
        }

        public int TargetTypeMask
        {
            get { return m_fXTargetTypeMask;}
            set { m_fXTargetTypeMask = value; }
        }

        public EffectType FxType
        {
            get { return m_eType; }
            set { m_eType = value; }
        }

        public bool FxIsBind
        {
            get { return m_iSbind; }
            set { m_iSbind = value; }
        }
        /// 特效可以用普通攻击取消掉
        public bool iSCanacel
        {
            get { return m_iSCanacel; }
            set { m_iSCanacel = value; }
        }
        /// 角色死亡移除特效(0默认不移除，1：技能特效死亡移除类型，2：装备特效死亡移除类型)
        public DeadDelEffectType DeadDelFxType
        {
            get { return m_DeadDelFxType; }
            set { m_DeadDelFxType = value; }
        }
        /// 特效表现控制 0 客户端上侧，1 服务器上侧，2，客户端测，3双端都在
        public int FxShow
        {
            get { return m_FxShow; }
            set { m_FxShow = value; }
        }

        public bool IsCommon
        {
            get { return m_Common; }
            set { m_Common = value; }
        }
    }
}
