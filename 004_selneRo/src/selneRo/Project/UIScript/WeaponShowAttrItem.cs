/*
 * Draws one weapon attribute row for drag panel lists and for the panel's main attribute. When the
 * value is at or above the weapon default it shows the name, the value coloured by attribute level
 * and a "default+bonus" breakdown. When the value is lower it shows the debuff root instead. Awake
 * copies the label and root references from XDataWeaponShowAttrItem.
 */
using System;
using UnityEngine;
using selneRo.DataManager.WeaponData;
using selneRo.Project.Assets.Scripts.Prop.GameProp.ConcreteProp;
using cybeZo;


namespace selneRo.Project.UIScript {
    public class WeaponShowAttrItem : DragPanelItem {
        public GameObject objBuffRoot; //Buff root
        public GameObject objDebuffRoot; //debuff root
        public UILabel lbAttrName; //属性名字
        public UILabel lbAttrValue; //属性数值
        public UILabel lbAddValue; //属性加成数值
        public UILabel lbDebuffLabel; //属性数值
        public UILabel lbDebuffSubLabel; //属性加成数

        private void Awake() {
            XDataWeaponShowAttrItem XData = GetComponent<XDataWeaponShowAttrItem>();
            if(XData != null) {
                enabled = XData.enabled;
                objBuffRoot = XData.objBuffRoot;
                objDebuffRoot = XData.objDebuffRoot;
                lbAttrName = XData.lbAttrName;
                lbAttrValue = XData.lbAttrValue;
                lbAddValue = XData.lbAddValue;
                lbDebuffLabel = XData.lbDebuffLabel;
                lbDebuffSubLabel = XData.lbDebuffSubLabel;
            }
        }

        /// <summary>
        /// WeaponRebuildPanel passes this same string to DragPanelManager.UpdateItems when it fills
        /// the sub-attribute list.
        /// </summary>
        public override string GetItemType() {
            return "WeaponShowAttrItem";
        }

        public override void UpdateItemInfo(object data) {
            WeaponShowParam info;
            // Any data that fails the cast to WeaponShowParam is logged, and the item keeps its
            // previous content.
            try {
                info = (WeaponShowParam)data;
            }
            catch(Exception e) {
                Debug.LogError(e);
                return;
            }

            // Only a value strictly below the default counts as a debuff; an equal value shows the
            // buff layout with a bonus of 0.
            var hasDebuff = info.AttrValue < info.DefaultWeaponValue;

            if(objBuffRoot) {
                objBuffRoot.SetActive(!hasDebuff);
            }

            if(objDebuffRoot) {
                objDebuffRoot.SetActive(hasDebuff);
            }

            lbAttrName.text = info.AttrName;

            if(!hasDebuff) { //属性满级显示特别颜色和描边
                // The colour comes from the level of the row's own WeaponAttributeId; level 5 and
                // above draws an outline, lower levels a shadow.
                var lv = TSingleton<WeaponeDataManager>.GetInstance().GetWeaponAttributeLv(info.WeaponAttributeId);
                if(lv >= 5) {
                    lbAttrValue.effectStyle = UILabel.Effect.Outline;
                    lbAttrValue.effectColor = WeaponeDataManager.GetOutLineColorByAttributeLv(lv);
                }
                else {
                    lbAttrValue.effectStyle = UILabel.Effect.Shadow;
                    lbAttrValue.effectColor = WeaponeDataManager.GetOutLineColorByAttributeLv(lv);
                }
                lbAttrValue.color = WeaponeDataManager.GetAttributeColorByAttributeLv(lv);
                lbAttrValue.text = info.AttrValue.ToString();
                // For example, default 100 and value 120 give "(100+20)", with each part wrapped
                // in NGUI colour tags.
                lbAddValue.text = string.Format("[00FF12]（[-][FFFFCD]{0}[-][00FF12]+{1}）[-]", info.DefaultWeaponValue, (info.AttrValue - info.DefaultWeaponValue));
            }
            else if(lbDebuffSubLabel) {
                lbDebuffSubLabel.text = string.Empty;
            }
        }
    }
}
