/*
 * Adds the big-map prefab that matches the player-number mode under a maps root taken from an
 * XDataBattleBigMapMgr. Awake copies that component's settings, destroys it, then loads the map
 * once.
 */
namespace selneRo.Project.UIScript
{
    using UnityEngine;
    using evvaRa.Charactor;

    using global::selneRo.Project.Assets.Scripts.GameLogic;
    using global::selneRo.Project.Assets.Scripts.DataManager;
    using global::selneRo.Project.Assets.Scripts.DataManager.Combat;

    using global::selneRo.Project.Assets.Scripts.LevelScript.LevelUtility;
    using global::selneRo.Project.Assets.Scripts.GameLogic.ConcreteCharactor;

    public class BattleBigMapMgr : MonoBehaviour
    {
        public static string bigMap3v3Prefab = "UIPrefab/MiniMapRole/BigMap_3v3";
        public static string bigMap5v5Prefab = "UIPrefab/MiniMapRole/BigMap_5v5";

        private GameObject mMapsRoot;

        void Awake()
        {
            XDataBattleBigMapMgr root = GetComponent<XDataBattleBigMapMgr>();         
            if (root != null)
            {
                this.enabled = root.enabled;
                mMapsRoot = root.mapsRoot;
                // The data component is destroyed once its values are copied, so its settings are
                // read only this one time.
                Destroy(root);
            }
            LoadBigMap();
        }        

        private void LoadBigMap()
        {
            string path = string.Empty;
            // Modes other than 3v3 and 5v5 leave the path empty, and then nothing is loaded.
            // Nothing is loaded either when no maps root was supplied.
            if (CombatDataRemoteManager.GetInstance().PlayerNumberMode == CombatPlayerNumberMode.Mode3V3)
            {
                path = bigMap3v3Prefab;
            }
            else if (CombatDataRemoteManager.GetInstance().PlayerNumberMode == CombatPlayerNumberMode.Mode5V5)
            {
                path = bigMap5v5Prefab;
            }

            if (mMapsRoot != null &&
                path != string.Empty)
            {
                GameObject go = (GameObject)cybeZo.FS.LoadUI(path, typeof(GameObject));
                // NGUITools.AddChild instantiates a copy of the loaded prefab as a child of the
                // maps root.
                NGUITools.AddChild(mMapsRoot, go);
            }
        }
    }
}
