/*
 * Declares no fields and only binds its GameObject to CodeUpdateManager when Awake runs, keyed by
 * class name.
 */
using UnityEngine;
using selneRo;

namespace selneRo.Project.UIScript
{
    public class XDataHeroSkillManagePanel : XDataNGUIBasePanel
    {

        private void Awake()
        {
            SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(GetType().Name, gameObject);
        }
        void Start()
        {

        }
    }
}
