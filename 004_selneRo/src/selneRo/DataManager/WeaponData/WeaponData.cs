using System.Collections.Generic;
using selneRo.GameLogic.Store;
using UnityEngine;
using selneRo.Project.Assets.Scripts.DataManager.Stroe;

namespace selneRo.DataManager.WeaponData
{
    /// <summary>A weapon from the weapon table: its models, show placement, heroes and attribute.</summary>
    public class WeaponData
    {
        public int ID;
        public string Name = string.Empty;
        public int AttributeId;
        public int AttributeLv;
        public string AttributeName = string.Empty;
        public Color AttributeColor = Color.white;
        public Color OutLineColor = Color.black;
        public string Model1 = string.Empty;
        public string Model2 = string.Empty;
        public string Dummy1 = string.Empty;
        public string Dummy2 = string.Empty;
        public Vector3 UIPosition;
        public Vector3 UIPosition1;
        public Vector3 UIRotation;
        public Vector3 UIRotation1;
        public float UIScale = 1f;
        public float UIScale1 = 1f;
        /// <summary>Heroes that can use it; the first is its default hero.</summary>
        public List<int> HeroIDs = new List<int>();
        /// <summary>The hero's own (default) weapon.</summary>
        public bool IsDefault;

        /// <summary>The server lists it among mine.</summary>
        public bool IsOwn
        {
            get { return cybeZo.TSingleton<UserItemOwnStateMgr>.GetInstance().GetItemOwnState(StoreItem.BelongingType.Weapon, ID); }
        }
    }
}
