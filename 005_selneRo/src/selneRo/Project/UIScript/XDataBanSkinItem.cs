/*
 * Skin item derived from XDataHeroSkinItem that binds under the name XDataBanSkinItem on Awake.
 */
namespace selneRo.Project.UIScript
{
    using UnityEngine;

    public class XDataBanSkinItem : XDataHeroSkinItem
    {
        private void Awake()
        {
            SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(this.GetType().Name, base.gameObject);
        }
    }
}
