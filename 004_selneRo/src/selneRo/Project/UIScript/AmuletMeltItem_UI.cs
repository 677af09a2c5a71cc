/*
 * Backs one selectable entry in the melt list: UpdateMeltItemInfo resolves an amulet instance from
 * the player depot into level data and shows its icon. OnCheck forwards the checkbox state and
 * that data to the amulet panel's melt preview. Only depot items are looked up, so amulets held
 * only in the equip package do not resolve here.
 */
using UnityEngine;
using selneRo.DataManager.Amulet;
using selneRo.GameLogic.Others.AmuletSystem;
using selneRo.Project.Assets.Scripts.DataManager;
using selneRo.Project.Assets.Scripts.Prop.GameProp;

namespace selneRo.Project.UIScript
{
/// <summary>
/// 端饰LIst中的Item
/// </summary>
public class AmuletMeltItem_UI : MonoBehaviour
{
    public UISprite amuletIcon;
    public UIToggle checkBox;
    /// <summary>
    /// 当前端饰的id
    /// </summary>
    private int _curAmuletInstanceID;


    /// <summary>
    /// 端饰的数据
    /// </summary>
    private AmuletLevelData _amuletLevelData;
    /// <summary>
    /// 端饰数据
    /// </summary>
    public int CurAmuletInstanceID
    {
        get
        {
            return _curAmuletInstanceID;
        }
    }

    /// <summary>
    /// 获取数据
    /// </summary>
    public AmuletLevelData CurAmuletLevelData
    {
        get { return _amuletLevelData; }
    }


    /// <summary>
    /// 更新单项
    /// </summary>
    /// <param name="amuletInstanceID"></param>
    public void UpdateMeltItemInfo(int amuletInstanceID)
    {
        AmuletLevelData amuletLevelData = null;
        AbstractProp prop = null;
        prop = PlayerDepot.GetInstance().GetPropItemByInstanceID(amuletInstanceID);
        if (prop != null)
        {
            amuletLevelData = AmuletDataManager.GetInstance().GetLevelDataByItemID(prop.ID);
        }
        // On a failed lookup the previous ID, data and icon stay as they were.
        if (amuletLevelData == null)
        {
            Debug.LogError(UIHelper.getString(263));
            return;
        }
        _curAmuletInstanceID = amuletInstanceID;
        _amuletLevelData = amuletLevelData;
        amuletIcon.spriteName = amuletLevelData.Icon;
        // Each refill starts unchecked.
        checkBox.value = false;
    }

    void Awake()
    {
        CheckComponent();
    }

    void CheckComponent()
    {
        if (amuletIcon == null)
            Debug.LogError("Component init error ");
        if(checkBox == null)
            Debug.LogError("Component init error ");
    }


    void OnCheck(bool isChecked)
    {
        // Entries that never resolved data do not touch the preview.
        if(_amuletLevelData==null)
            return;

        // The panel is fetched through the UI manager on each call and receives the checked state
        // together with this entry's level data.
        PlayerUIManager.UIManager.Instance.GetPanel<AmuletPanel>(
            UIPrefabManager.UIDefine["AmuletPanelPrefab"], true).UpdateMeltPreview(isChecked, _amuletLevelData)                                                                   ;
    }
}
}
