using System;
using System.Collections;
using System.Collections.Generic;
using cybeZo;
using selneRo.Project.Assets.Scripts.Prop.GameProp;
using selneRo.Project.UIScript;

namespace selneRo.Project.Assets.Scripts.DataManager
{
    /// <summary>
    /// The player's items (kept apart from UserData.cs because it needs the prop types): what the
    /// depot panel lists, read from PlayerDepot.
    /// </summary>
    public partial class UserData
    {
        /// <summary>Classes of props used in battle (the depot's competitive props page).</summary>
        private static readonly HashSet<PropClassType> s_competitiveProps = new HashSet<PropClassType>
        {
            PropClassType.SkillProp,
            PropClassType.PhysicalMedicine,
            PropClassType.MagicMedicine,
            PropClassType.Card,
            PropClassType.HeartOfIceCard,
            PropClassType.TowerCard,
            PropClassType.TowerCardChip,
        };

        /// <summary>Walks the depot items that match.</summary>
        public IEnumerator FinderItemByFun(Predicate<AbstractProp> match)
        {
            return TSingleton<PlayerDepot>.GetInstance().GetPropList(match).GetEnumerator();
        }

        /// <summary>
        /// The depot items of a page (Default: every item). A maxQuality above 0 keeps only items
        /// of that quality or lower, as the sell list asks.
        /// </summary>
        public List<AbstractProp> GetItemTypeList(DepotItemType type, int maxQuality = 0)
        {
            return TSingleton<PlayerDepot>.GetInstance().GetPropList(prop =>
                (maxQuality <= 0 || prop.Quality <= maxQuality)
                && (type == DepotItemType.Default
                    || (type == DepotItemType.CompetitiveProps) == s_competitiveProps.Contains(prop.ClassType)));
        }
    }
}
