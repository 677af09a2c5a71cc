/*
 * Picks and instantiates the minimap for the current match. Awake copies the map root and the 1v1
 * map from XDataMiniMapManager, removes that component and calls LoadMiniMap. LoadMiniMap hides
 * the built-in 1v1 map and chooses a prefab path from the combat player-number mode and map mode.
 * It then adds the loaded prefab as a child of the map root.
 */
using UnityEngine;

public class MiniMapManager : MonoBehaviour
{
    private GameObject mMapRoot;
    private GameObject mMap1v1;

    public static string map3v3Prefab = "UIPrefab/MiniMapRole/MiniMap_3v3";
    public static string map5v5Prefab = "UIPrefab/MiniMapRole/MiniMap_5v5";
    public static string map5v5PcPrefab = "UIPrefab/BattleView/PcObserver/PcMap";
    public static string mapdldPrefab = "UIPrefab/MiniMapRole/MiniMap_DLD";

    void Awake()
    {
        XDataMiniMapManager xData = gameObject.GetComponent<XDataMiniMapManager>();
        if (xData != null)
        {
            enabled = xData.enabled;
            mMapRoot = xData.mapRoot;
            mMap1v1 = xData.map1v1;
            Destroy(xData);
        }

        LoadMiniMap();
    }

    private void LoadMiniMap()
    {
        string strPath = string.Empty;


     // Hidden first so that only the fallback branch below turns it back on.
     NGUITools.SetActive(mMap1v1, false);
        //多人联赛使用的联赛迷你小地图
        if (cybeZo.TSingleton<selneRo.Project.Assets.Scripts.DataManager.Combat.CombatDataRemoteManager>.GetInstance().PlayerNumberMode == selneRo.Project.Assets.Scripts.DataManager.Combat.CombatPlayerNumberMode.Mode_3v3)
        {
            // In 3v3 the DLD map mode gets its own prefab; every other 3v3 map uses the standard
            // one.
            if (cybeZo.TSingleton<selneRo.Project.Assets.Scripts.DataManager.Combat.CombatDataRemoteManager>.GetInstance().MapMode == selneRo.Project.Assets.Scripts.DataManager.Combat.CombatMapMode.Mode_DLD)
            {
                strPath = mapdldPrefab;
            }
            else
            {
                strPath = map3v3Prefab;
            }
            
        }
        else if (cybeZo.TSingleton<selneRo.Project.Assets.Scripts.DataManager.Combat.CombatDataRemoteManager>.GetInstance().PlayerNumberMode == selneRo.Project.Assets.Scripts.DataManager.Combat.CombatPlayerNumberMode.Mode_5v5)
        {
            strPath = map5v5Prefab;
        }
    
        else
        {
            // Any mode other than 3v3 or 5v5 keeps the 1v1 map and leaves strPath empty, so
            // nothing is loaded.
            NGUITools.SetActive(mMap1v1, true);
        }

        // Loading is skipped when there is no root to attach to or no path was chosen.
        if (mMapRoot != null && strPath != string.Empty)
        {
            GameObject objData = (GameObject)cybeZo.FS.LoadUI(strPath, typeof(GameObject));

            NGUITools.AddChild(mMapRoot, objData);
        }

    }

}
