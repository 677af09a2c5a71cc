/*
 * Builds a fixed table, once per instance, that pairs 15 character data types with name strings,
 * and hands each pair to a callback the caller supplies. The constructor fills the table through
 * _InitClientDicType, and ImplClientTypeFun walks it. Dispose empties it, after which the callback
 * is no longer invoked for any pair.
 */
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using cybeZo;

namespace evvaRa.Charactor.ConcreteCharactor.DynamicCharactor
{
    public class DynamicCharactorDataPraser : TSingleton<DynamicCharactorDataPraser>, IDisposable
    {
        //记录客户端的数据类型.
        private Dictionary<CharactorDataDefine.EACTORDATA, string> m_dicClientTypes;

        public DynamicCharactorDataPraser()
        {
            // The dictionary must exist before _InitClientDicType runs, since that method adds to
            // it directly.
            m_dicClientTypes = new Dictionary<CharactorDataDefine.EACTORDATA, string>();
            _InitClientDicType();
        }

        public void Dispose()
        {
            m_dicClientTypes.Clear();
        }

        /// <summary>
        /// Invokes the callback once per table entry with the data type and its string. A null
        /// callback makes this a no-op, and after Dispose nothing is called.
        /// </summary>
        public void ImplClientTypeFun(UnityAction<CharactorDataDefine.EACTORDATA,string> fun)
        {
            if (fun != null)
            {
                foreach (var pair in m_dicClientTypes)
                {
                    fun(pair.Key,pair.Value);
                }
                
            }
        }

        //初始化客户端类型的数据.
        private void _InitClientDicType()
        {
            // Dictionary.Add throws on a repeated key, so each data type may appear only once in
            // this method; the string values need not be distinct.
            m_dicClientTypes.Add(CharactorDataDefine.EACTORDATA.HERO_CURR_HP_LIMIT,"InitHPLimit");
            m_dicClientTypes.Add(CharactorDataDefine.EACTORDATA.HERO_CURR_HP ,"InitHPLimit");
            
            m_dicClientTypes.Add(CharactorDataDefine.EACTORDATA.HERO_CURR_MP_LIMIT,"InitMPLimit");
            m_dicClientTypes.Add(CharactorDataDefine.EACTORDATA.HERO_CURR_MP,"InitMP");

            m_dicClientTypes.Add(CharactorDataDefine.EACTORDATA.HERO_CURR_XP_LIMIT,"InitXPLimit");
            m_dicClientTypes.Add(CharactorDataDefine.EACTORDATA.HERO_CURR_XP,"InitXP");
            
            m_dicClientTypes.Add(CharactorDataDefine.EACTORDATA.HERO_CURR_LEVEL,"InitLevel");
            m_dicClientTypes.Add(CharactorDataDefine.EACTORDATA.HERO_CURR_EXP,"InitExp");
            
            m_dicClientTypes.Add(CharactorDataDefine.EACTORDATA.HERO_CURR_AD,"InitAD");
            m_dicClientTypes.Add(CharactorDataDefine.EACTORDATA.HERO_CURR_AP,"InitAP");
            
            m_dicClientTypes.Add(CharactorDataDefine.EACTORDATA.HERO_CURR_ARMOR,"InitArmor");
            m_dicClientTypes.Add(CharactorDataDefine.EACTORDATA.HERO_CURR_SPELL_BLOCK,"InitSpellBlock");
            
            m_dicClientTypes.Add(CharactorDataDefine.EACTORDATA.HERO_CURR_ATK_SPEED,"InitAtkSpeed");
            m_dicClientTypes.Add(CharactorDataDefine.EACTORDATA.HERO_CURR_MOVE_SPEED,"InitMoveSpeed");
            
            m_dicClientTypes.Add(CharactorDataDefine.EACTORDATA.HERO_CURR_DEATH_TIME,"InitDeathTime");
        }
    }
}
