/*
 * Only binds its runtime type name and GameObject to CodeUpdateManager on Awake; it holds no
 * fields.
 */
using UnityEngine;

namespace selneRo.Project.UIScript
{
    public class XDataBattleHeroMoneyItem : MonoBehaviour
    {
        void Awake()
        {
            SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(this.GetType().Name, gameObject);   
        }
       
    }
}
