/*
 * Shows a weapon award as a 3D model under a root transform read from an XDataAwardWeapon3D.
 * ShowItemInfo looks the item up in WeaponeDataManager and passes the weapon data to
 * UIWeaponLoader. SetLayer moves the object tree onto a single render layer.
 */
using System;
using selneRo.DataManager.WeaponData;
using selneRo.Project.Assets.Scripts.Prop;
using selneRo.Project.Assets.Scripts.Prop.GameProp;
using selneRo.Project.Assets.Scripts.Prop.GameProp.ConcreteProp;
using selneRo.Project.UIScript;
using evvaRa.Charactor.ConcreteCharactor.DynamicCharactor;
using cybeZo;

/// <summary>
/// 
/// 
/// 类描述:装备预览面板
/// 创建时间: 2015/3/8 20:41:13
/// </summary>
public class AwardWeapon3D : BaseAward
{
    private UnityEngine.Transform mRoot;

    protected override void Awake()
    {
        base.Awake();
        XDataAwardWeapon3D pXData = this.GetComponent<XDataAwardWeapon3D>();
        if (null != pXData)
        {
            this.enabled = pXData.enabled;
            mRoot = pXData.root;
        }
    }

    public override void ShowItemInfo(int itemId, int itemCount)
    {
        base.ShowItemInfo(itemId, itemCount);

        if (itemId > 0)
        {
            WeaponData weaponData = TSingleton<WeaponeDataManager>.GetInstance().GetDataByID(itemId);
            if (weaponData != null)
            {
                // A weapon whose Model1 is empty logs an error and returns before any model is
                // loaded.
                if (weaponData.Model1.Equals(string.Empty) == true || weaponData.Model1 == string.Empty)
                {
                    UnityEngine.Debug.LogError("weaponData is null");
                    return;
                }

                // With no root assigned, the lookup still runs but nothing is shown.
                if (mRoot != null)
                    UIWeaponLoader.ShowWeaponModel(mRoot, weaponData, UIWeaponLoader.UseParam.Param1);
            }
        }
    }

    public override void SetShow(bool bShowDesc)
    {
        base.SetShow(bShowDesc);
    }

    public override void SetLayer(int layer)
    {
        base.SetLayer(layer);
        this.gameObject.layer = layer;
        // GetComponentsInChildren includes this object's own transform but, called this way, skips
        // inactive children, which keep their old layer.
        UnityEngine.Transform[] trans = this.gameObject.GetComponentsInChildren<UnityEngine.Transform>();
        if (null != trans)
        {
            for (int i = 0; i < trans.Length; ++i)
            {
                trans[i].gameObject.layer = layer;
            }
        }
    }
}
