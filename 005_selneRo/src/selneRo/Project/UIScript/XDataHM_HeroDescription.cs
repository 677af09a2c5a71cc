/*
 * Extends XDataHeroDescription with objFirstIcon and binds its GameObject to CodeUpdateManager in
 * Awake under the subclass's own name.
 */
using selneRo;
using UnityEngine;

namespace selneRo.Project.UIScript
{
    public class XDataHM_HeroDescription : XDataHeroDescription
    {
        public GameObject objFirstIcon;

        private void Awake()
        {
            SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(GetType().Name, gameObject);
        }
        void Start()
        {

        }
    }
}
