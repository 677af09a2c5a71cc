/*
 * Holds a description label, a root for weapon attribute entries and one main attribute item, and
 * binds its GameObject to CodeUpdateManager on Awake.
 */
using UnityEngine;
using selneRo;

namespace selneRo.Project.UIScript
{
    public class XDataHM_WeaponDescription : MonoBehaviour
    {
        public UILabel Desc;
        public Transform weaponAttrRoot; // 武器的属性 根目录
        public XDataWeaponShowAttrItem weaponMainAttr;


        private void Awake()
        {
            SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(GetType().Name, gameObject);
        }
        void Start()
        {

        }
    }
}
