/*
 * Shows one activity picture downloaded over HTTP and sends a button click to a screen chosen by a
 * number. Awake reads the texture widget and button from an XDataTexturesActivityItem and wires
 * the click. The owning TexturesActivityPanel calls ShowInfo with each entry, then Reset while it
 * switches pages. ShowInfo also finds that parent panel once, so a click can hide it after
 * jumping.
 */
using UnityEngine;

using selneRo.GameLogic.UILogic;
using selneRo.Project.UIScript;
using selneRo.Project.Assets.Scripts.GameStates;
using selneRo.Project.Assets.Scripts.DataManager;
using selneRo.Project.Assets.Scripts.Prop.GameProp;
using selneRo.DataManager.UI;

public class TexturesActivityItem : MonoBehaviour
{
    UITexture mTexture = null;
    GameObject mGoBtn = null;

    TexturesActivityPanel mPanel = null;
    TexturesActivityPanel.ActivityInfo mInfo;


    #region Mono_Functions

    void Awake()
    {
        InitXData();
        AddBtnEvent();
    }

    #endregion

    #region UI_Functions

    /// <summary>
    /// UI数据初始化
    /// </summary>
    void InitXData()
    {
        XDataTexturesActivityItem data = GetComponent<XDataTexturesActivityItem>();
        if (data != null)
        {
            // Without the data component, mTexture and mGoBtn stay null: no click is wired and
            // ShowTexture does nothing.
            this.enabled = data.enabled;
            mTexture = data.texture;
            mGoBtn = data.goBtn;
        }
    }

    void AddBtnEvent()
    {
        if (mGoBtn != null)
        {
            UIEventListener.Get(mGoBtn).onClick = OnClickGo;
        }
    }

    public void ShowInfo(TexturesActivityPanel.ActivityInfo info)
    {
        if (mPanel == null)
        {
            // The parent panel is searched only once and then reused on later calls.
            mPanel = NGUITools.FindInParents<TexturesActivityPanel>(transform);
        }

        // mInfo is a struct, so before the first ShowInfo its buttonJump is 0 and a click only
        // hides the panel.
        mInfo = info;
        ShowTexture(info.textureURL,info.textureName);
    }

    /// <summary>
    /// Clears the texture so the previous picture is not seen while the next one downloads.
    /// </summary>
    public void Reset()
    {
        if (mTexture != null)
        {
            mTexture.mainTexture = null;
        }
    }

    public void ShowTexture(string url, string name)
    {
        // An empty URL or a missing texture widget leaves the current picture unchanged.
        if (mTexture != null && !string.IsNullOrEmpty(url))
        {
            cybeZo.TSingleton<HttpTextureManager>.GetInstance().GetHttpTexture(HttpTextureManager.HttpDownLoadType.ACTIVITY_HTTP_DOWNLOAD, -1,
                name, (obj) =>
                {
                    // The callback reads the cached download by name at 730 by 406 and assigns it
                    // to the widget.
                    Texture2D texture = cybeZo.TSingleton<HttpTextureManager>.GetInstance().GetTexture(
                      HttpTextureManager.HttpDownLoadType.ACTIVITY_HTTP_DOWNLOAD,-1, name, 730, 406);
                    mTexture.mainTexture = texture;
                }, url);
        }
    }
    #endregion

    #region Button_Events
    void OnClickGo(GameObject go)
    {
        // The jump runs before the parent panel is hidden.
        OnJump(mInfo.buttonJump);
        if (mPanel != null)
        {
            mPanel.Hide();
        }
    }

    void OnJump(int jump)
    {
        // Zero or negative values mean no jump.
        if (jump <= 0)
        {
            return;
        }

        // Values 1 to 99 pick a fixed screen, and values 8 to 99 do nothing. For example, 3 sets
        // the store's first page to Normal_Hero and then changes to the OpenStore state.
        if (jump < 100)
        {
            switch (jump)
            {
                case 1: //充值界面
                    PlayerUIManager.UIManager.Instance.GetPanel<ChargePanel>(UIPrefabManager.UIDefine["ChargePanel"], true).Show();
                    break;
                case 2:
                    cybeZo.TSingleton<GameStateManager>.GetInstance().ChangeState(GameState.BattleSetHero);
                    break;
                case 3: //商城:英雄
                    cybeZo.TSingleton<UIJumpStateManager>.GetInstance().storeInitPanel = UIMenuData.StoreItemType.Normal_Hero;
                    cybeZo.TSingleton<GameStateManager>.GetInstance().ChangeState(GameState.OpenStore);
                    break;
                case 4: //商城:武将
                    cybeZo.TSingleton<UIJumpStateManager>.GetInstance().storeInitPanel = UIMenuData.StoreItemType.Weapon;
                    cybeZo.TSingleton<GameStateManager>.GetInstance().ChangeState(GameState.OpenStore);
                    break;
                case 5: //商城:时装
                    cybeZo.TSingleton<UIJumpStateManager>.GetInstance().storeInitPanel = UIMenuData.StoreItemType.HeadFrame;
                    cybeZo.TSingleton<GameStateManager>.GetInstance().ChangeState(GameState.OpenStore);
                    break;
                case 6: //宝石界面:升级
                    cybeZo.TSingleton<UIJumpStateManager>.GetInstance().gemInitPanel = GemPage.Upgrade;
                    cybeZo.TSingleton<GameStateManager>.GetInstance().ChangeState(GameState.OpenGemInterface);
                    break;
                case 7: //宝石界面:分解
                    cybeZo.TSingleton<UIJumpStateManager>.GetInstance().gemInitPanel = GemPage.Decompose;
                    cybeZo.TSingleton<GameStateManager>.GetInstance().ChangeState(GameState.OpenGemInterface);
                    break;
                default:
                    break;
            }
        }
        else
        {
            // Values of 100 and above are treated as item IDs: the item's class decides which
            // store page opens on it. Unknown IDs or other classes do nothing.
            selneRo.Project.Assets.Scripts.Prop.GameProp.ConcreteProp.BattleProp prop = cybeZo.TSingleton<selneRo.Project.Assets.Scripts.Prop.GameProp.ConcreteProp.BattlePropManager>.GetInstance().GetData(jump);
            if (prop != null)
            {
                switch (prop.ClassType)
                {
                    case PropClassType.HERO:
                        cybeZo.TSingleton<UIJumpStateManager>.GetInstance().OnJumpStoreHero(jump);
                        break;
                    case PropClassType.SKIN:
                        cybeZo.TSingleton<UIJumpStateManager>.GetInstance().OnJumpStoreSkin(jump);
                        break;
                    case PropClassType.WEAPON:
                        cybeZo.TSingleton<UIJumpStateManager>.GetInstance().OnJumpStoreWeapon(jump);
                        break;
                    case PropClassType.GEM:
                        cybeZo.TSingleton<UIJumpStateManager>.GetInstance().OnJumpStoreGem(jump);
                        break;
                    case PropClassType.FRAME:
                        cybeZo.TSingleton<UIJumpStateManager>.GetInstance().OnJumpStoreHeadFrame(jump);
                        break;
                    default:
                        break;
                }
            }
        }
    }
    #endregion
}
