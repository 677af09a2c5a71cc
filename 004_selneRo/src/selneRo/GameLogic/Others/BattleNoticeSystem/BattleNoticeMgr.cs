using System.Collections.Generic;
using cybeZo;
using evvaRa.Charactor;
using selneRo.GameLogic.UILogic;
using selneRo.Project.Assets.Scripts.GameLogic.ConcreteCharactor;

namespace selneRo.GameLogic.Others.BattleNoticeSystem
{
    /// <summary>
    /// The queue of battle notices: added notices wait in order and the notice panel takes them one
    /// by one; the panel is told when one arrives.
    /// </summary>
    public class BattleNoticeMgr : TSingleton<BattleNoticeMgr>, System.IDisposable
    {
        private Queue<BattleNoticeContent> m_Notices = new Queue<BattleNoticeContent>();

        public void AddNotice(BattleNoticeContent content)
        {
            if (content == null)
                return;
            m_Notices.Enqueue(content);
            TSingleton<UILogicManager>.GetInstance().RaiseUIEvent(UILogicEventDefine.EUILogicEvent.NOFITY_BATTLENOTICE, content);
        }

        public BattleNoticeContent GetNotice()
        {
            return m_Notices.Count > 0 ? m_Notices.Dequeue() : null;
        }

        public string GetHeroIconByInstanceID(int instanceID)
        {
            DynamicCharactor actor = DynamicCharactorMgr.GetInstance().FindCharactor(instanceID);
            if (actor == null || actor.staticData == null)
                return string.Empty;
            return actor.staticData.Icon;
        }

        /// <summary>
        /// In the tutorial a unit may stand for a summoned hero: the icon is its master's.
        /// </summary>
        public string GetTeachHeroIconByInstanceID(int instanceID)
        {
            DynamicCharactor actor = DynamicCharactorMgr.GetInstance().FindCharactor(instanceID);
            if (actor != null && actor.OwnerID > 0)
                return GetHeroIconByInstanceID(actor.OwnerID);
            return GetHeroIconByInstanceID(instanceID);
        }

        /// <summary>
        /// Towers, camps, bases, homes and crystals are buildings.
        /// </summary>
        public bool IsBuild(int instanceID)
        {
            DynamicCharactor actor = DynamicCharactorMgr.GetInstance().FindCharactor(instanceID);
            if (actor == null || actor.staticData == null)
                return false;
            switch (actor.staticData.RoleType)
            {
                case CharactorDataDefine.EACTORROLETYPE.EROLE_TOWER:
                case CharactorDataDefine.EACTORROLETYPE.EROLE_CAMP:
                case CharactorDataDefine.EACTORROLETYPE.EROLE_BASE:
                case CharactorDataDefine.EACTORROLETYPE.EROLE_HOME:
                case CharactorDataDefine.EACTORROLETYPE.EROLE_GOD:
                    return true;
                default:
                    return false;
            }
        }

        public void Dispose()
        {
            m_Notices.Clear();
        }
    }
}
