/*
 * Sets boolean notifiers to true when the owned-item manager reports a new item or the server
 * sends a new-talent message, and each one is set back to false only by its own Cancel method. The
 * constructor subscribes both handlers on the singletons of those two sources, and Dispose removes
 * them again, so an instance should be disposed before another is built or both handlers run
 * twice. Hero IDs from talent messages collect in a list that outlives the warning flag.
 */
using System;
using System.Collections.Generic;
using LitJson;
using cybeZo;
using selneRo.GameLogic.Store;
using selneRo.Project.Assets.Scripts.DataManager.Stroe;
using selneRo.Project.Assets.Scripts.RemoteScript;

namespace selneRo.GameLogic.Others
{
    /// <summary>
    /// The "something new" marks of the hall buttons: a gained hero, gem or other store item, or
    /// a hero's new talent, turns its mark on until the player opens that screen (Cancel*).
    /// </summary>
    public class GainWarnManager : TSingleton<GainWarnManager>, IDisposable
    {
        public TSimpleNotifier<bool> StoreWarn = new TSimpleNotifier<bool>(false);
        public TSimpleNotifier<bool> StoreHeroWarn = new TSimpleNotifier<bool>(false);
        public TSimpleNotifier<bool> GemWarn = new TSimpleNotifier<bool>(false);
        public TSimpleNotifier<bool> GemEquipWarn = new TSimpleNotifier<bool>(false);
        public TSimpleNotifier<bool> TalentWarn = new TSimpleNotifier<bool>(false);

        /// <summary>
        /// Each hero ID appears once, and the list is emptied only by ClearHeroTalentList or
        /// Dispose, never by CancelTalentWarn.
        /// </summary>
        private List<int> m_heroTalentList = new List<int>();

        /// <summary>
        /// Heroes with a talent the player has not looked at yet.
        /// </summary>
        public IList<int> HeroTalentList
        {
            get { return m_heroTalentList; }
        }

        public GainWarnManager()
        {
            TSingleton<UserItemOwnStateMgr>.GetInstance().OnAddNewItem += _OnAddNewItem;
            TSingleton<RemoteManager>.GetInstance().RegisterHandler((int)RemoteManager.MessageId.RSP_NEW_TALENT, _OnNewTalent);
        }

        private void _OnAddNewItem(StoreItem.BelongingType type, int id)
        {
            // A hero sets only the hero mark, a gem sets both gem marks, and every other belonging
            // type falls to the general store mark.
            switch (type)
            {
                case StoreItem.BelongingType.Hero:
                    StoreHeroWarn.Value = true;
                    break;
                case StoreItem.BelongingType.Gem:
                    GemWarn.Value = true;
                    GemEquipWarn.Value = true;
                    break;
                default:
                    StoreWarn.Value = true;
                    break;
            }
        }

        /// <summary>
        /// {heroId}: that hero has a new talent.
        /// </summary>
        private void _OnNewTalent(JsonData data)
        {
            int heroId = (int)data["heroId"];
            // The Contains check keeps repeated messages for one hero from adding it twice, while
            // the mark below is set again on every message.
            if (!m_heroTalentList.Contains(heroId))
            {
                m_heroTalentList.Add(heroId);
            }
            TalentWarn.Value = true;
        }

        public void CancelStoreWarn() { StoreWarn.Value = false; }
        public void CancelStoreHeroWarn() { StoreHeroWarn.Value = false; }
        public void CancelGemWarn() { GemWarn.Value = false; }
        public void CancelGemEquipWarn() { GemEquipWarn.Value = false; }
        public void CancelTalentWarn() { TalentWarn.Value = false; }

        /// <summary>
        /// Leaves TalentWarn as it is, so a screen that clears the list must also call
        /// CancelTalentWarn to drop the mark.
        /// </summary>
        public void ClearHeroTalentList()
        {
            m_heroTalentList.Clear();
        }

        public void Dispose()
        {
            TSingleton<UserItemOwnStateMgr>.GetInstance().OnAddNewItem -= _OnAddNewItem;
            TSingleton<RemoteManager>.GetInstance().UnregisterHandler((int)RemoteManager.MessageId.RSP_NEW_TALENT, _OnNewTalent);
            m_heroTalentList.Clear();
        }
    }
}
