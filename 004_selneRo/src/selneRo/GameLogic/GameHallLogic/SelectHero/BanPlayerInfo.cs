using System.Collections.Generic;
using cybeZo;
using UnityEngine.Events;

namespace selneRo.GameLogic.GameHallLogic.SelectHero
{
    /// <summary>A seat in ban-pick (a player, or a ban slot): the hero chosen and whether it is locked.</summary>
    public class BanPlayerInfo
    {
        public int PlayerCharID;
        public int SeatPosition;
        public TeamType teamType;
        /// <summary>Heroes the player may play, as the server lists them for hero swaps.</summary>
        public List<int> OwnHeroList = new List<int>();

        private TSimpleNotifier<int> m_selectHeroID = new TSimpleNotifier<int>();
        private TSimpleNotifier<bool> m_confirm = new TSimpleNotifier<bool>();

        public int SelectHeroID
        {
            get { return m_selectHeroID.Value; }
        }

        public bool IsConfirmed
        {
            get { return m_confirm.Value; }
        }

        public void AddSelectHeroIDListener(UnityAction<int, int> l) { m_selectHeroID.AddListener(l); }
        public void RemoveSelectHeroIDListener(UnityAction<int, int> l) { m_selectHeroID.RemoveListener(l); }
        public void AddConfirmStateListener(UnityAction<bool, bool> l) { m_confirm.AddListener(l); }
        public void RemoveConfirmStateListener(UnityAction<bool, bool> l) { m_confirm.RemoveListener(l); }

        public void SetSelectHero(int heroID)
        {
            m_selectHeroID.Value = heroID;
        }

        public void SetConfirm(bool confirm)
        {
            m_confirm.Value = confirm;
        }

        /// <summary>The hero this seat got in an agreed swap (it stays locked).</summary>
        public void SetSwapHero(int heroID)
        {
            m_selectHeroID.Value = heroID;
        }
    }
}
