/*
 * Shows the root that matches the current combat player-number mode and hides the others each time
 * the object is enabled. Awake may first take the four roots and the enabled state from an
 * XDataPlayerNumDisplay component on the same object.
 */
using UnityEngine;

using cybeZo;
using selneRo.Project.Assets.Scripts.DataManager.Combat;
using selneRo.Project.Assets.Scripts.DataManager;

namespace selneRo.Project.UIScript
{
    public class PlayerNumDisplay : MonoBehaviour
    {
        public GameObject obj1v1Root;
        public GameObject obj2v2Root;
        public GameObject obj3v3Root;
        public GameObject obj5v5Root;


        #region

        void Awake()
        {
            XDataPlayerNumDisplay xd = this.GetComponent<XDataPlayerNumDisplay>();
            if(xd != null)
            {
                this.enabled = xd.enabled;
                obj1v1Root = xd.obj1v1Root;
                obj2v2Root = xd.obj2v2Root;
                obj3v3Root = xd.obj3v3Root;
                obj5v5Root = xd.obj5v5Root;
            }
        }
        void OnEnable()
        {
            // Read on every enable, so re-enabling picks up a mode changed meanwhile; a mode other
            // than these four hides all roots.
            bool active1v1 = TSingleton<CombatDataRemoteManager>.GetInstance().PlayerNumberMode == CombatPlayerNumberMode.Mode1v1;
            bool active2v2 = TSingleton<CombatDataRemoteManager>.GetInstance().PlayerNumberMode == CombatPlayerNumberMode.Mode2v2;
            bool active3v3 = TSingleton<CombatDataRemoteManager>.GetInstance().PlayerNumberMode == CombatPlayerNumberMode.Mode3v3;
            bool active5v5 = TSingleton<CombatDataRemoteManager>.GetInstance().PlayerNumberMode == CombatPlayerNumberMode.Mode5v5;

            // No null checks here, so all four roots must be assigned.
            obj1v1Root.SetActive(active1v1);
            obj2v2Root.SetActive(active2v2);
            obj3v3Root.SetActive(active3v3);
            obj5v5Root.SetActive(active5v5);
        }

        #endregion
    }
}
