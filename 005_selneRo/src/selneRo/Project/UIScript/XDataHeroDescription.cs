/*
 * Hero description references: the page it serves, roots for the hero info, skill info and
 * description, the hero picture, head and passive-skill textures, and name and description labels.
 * Two effect layouts follow. Mode 1 has two values and two additions; mode 2 has four values and
 * two additions. Each addition has its own name label.
 */
namespace selneRo.Project.UIScript
{
    using System.Collections.Generic;
    using UnityEngine;

    public class XDataHeroDescription : MonoBehaviour
    {
        public UsePageDes usePage;
        public GameObject objHeroInfoRoot;
        public GameObject objSkillInfoRoot;
        public GameObject objHeroDescRoot;
        public UITexture texHeroPicture;
        public UITexture texHeroHead;
        public UITexture texPassiveSkillIcon;
        public UILabel lbHeroName;
        public UILabel lbHeroDesc;
        public UILabel lbSkillName;
        public UILabel lbSkillDesc;
        public GameObject objMode1_Root;
        public UILabel lbMode1_EffectName;
        public UILabel lbMode1_Value1;
        public UILabel lbMode1_Value2;
        public UILabel lbMode1_Add1;
        public UILabel lbMode1_Add2;
        public UILabel lbMode1_Add1Name;
        public UILabel lbMode1_Add2Name;
        public GameObject objMode2_Root;
        public UILabel lbMode2_EffectName;
        public UILabel lbMode2_Value1;
        public UILabel lbMode2_Value2;
        public UILabel lbMode2_Value3;
        public UILabel lbMode2_Value4;
        public UILabel lbMode2_Add1;
        public UILabel lbMode2_Add2;
        public UILabel lbMode2_Add1Name;
        public UILabel lbMode2_Add2Name;
        public GameObject objLevelDescRoot;
        /// <summary>
        /// The list starts empty, and serialized contents from the scene replace it on load; the
        /// list below works the same way.
        /// </summary>
        public List<UITexture> texSkillIconList = new List<UITexture>();
        public List<GameObject> objSkillIconButtonList = new List<GameObject>();

        private void Awake()
        {
            SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(this.GetType().Name, base.gameObject);
        }
    }
}
