/*
 * One display slot for a single reward category, such as hero, gem or skin. Awake copies its
 * widgets, its award type and its panel layout from an XData component. It then finds the Content
 * node and, for talent slots, the count label. SetTreasureAwardItem makes Content visible and
 * branches on the slot's own CurrentType to a setter that looks the item up in BattlePropManager
 * and fills the icon, frame and label. The caller is expected to pick the slot whose type matches
 * the item's class.
 */
using UnityEngine;
using selneRo.GameLogic.Others.TreasureSystem;
using selneRo.Project.Assets.Scripts.Prop.GameProp.ConcreteProp;

public class TreasureAwardItemType : MonoBehaviour 
{
    private UIWidget   Icon;
    private UILabel    Intro;
    private UITexture  Frame;

    private bool       bInit;

    public TreasureAwardType CurrentType { get; private set; }
    public TreasureResultType CurrentResultType { get; private set; }

    private GameObject objContent;
    private UIWidget wgtContent;

    private UILabel lbTalentNum;

    private GameObject _Star_1;
    private GameObject _Star_2;
    private GameObject _Star_3;
    private GameObject _Star_4;
    private GameObject _Star_5;

    private void Awake()
    {
        _Init();
    }

    private void    _Init()
    {
        // CurrentType must be copied before _InitComponent runs, because _InitComponent reads it
        // to decide whether to look for the AddNum label.
        XDataTreasureAwardItemType data = GetComponent<XDataTreasureAwardItemType>();
        if (data != null){
            this.enabled = data.enabled;

            Icon  = data.Icon;
            Intro = data.Intro;
            Frame = data.Frame;
            this.CurrentType = data.CurrentType;
            this.CurrentResultType = data.CurrentResultType;
        }

        _InitComponent();
        bInit = true;
    }

    private void    _AwardIsHeroType(TreasureAwardType Type)
    {
        Transform root = this.transform;
        // The star objects are looked up only for hero slots in the three-panel layout; in every
        // other case they stay null.
        if (Type == TreasureAwardType.EN_TREASURE_HERO && CurrentResultType == TreasureResultType.THREE_PANEL)
        {
            _Star_1 = root.Find("Content/Star_1").gameObject;
            _Star_2 = root.Find("Content/Star_2").gameObject;
            _Star_3 = root.Find("Content/Star_3").gameObject;
            _Star_4 = root.Find("Content/Star_4").gameObject;
            _Star_5 = root.Find("Content/Star_5").gameObject;
        }
    }

    private void    _InitComponent()
    {
        Transform root = this.transform;

        // Content is the node that _SetAwardItem shows and makes opaque each time a reward is set.
        objContent = root.Find("Content").gameObject;
        if(objContent != null)
        {
            wgtContent = objContent.GetComponent<UIWidget>();
        }
        if (CurrentType == TreasureAwardType.EN_TREASURE_TALENT)
        {
            // Only talent slots look up this label, and _SetTalentStone skips it when it is
            // absent.
            lbTalentNum = root.Find("Content/AddNum").GetComponent<UILabel>();
        }
    }

    #region 设置显示信息
    /// <summary>
    /// Called by TreasureAwardItem_UI, which is left to activate this slot's GameObject itself.
    /// </summary>
    public void     SetTreasureAwardItem(TreasureResultItemData Item)
    {
        if (gameObject.activeSelf)
        {
        }

        _SetAwardItem(Item);
    }

    private void    _SetAwardItem(TreasureResultItemData Item)
    {

        // Resets Content to shown and fully opaque, so a slot reused for a new reward starts
        // visible whatever state it was left in.
        if(objContent != null)
        {
            objContent.SetActive(true);
        }
        if(wgtContent != null)
        {
            wgtContent.alpha = 1f;
        }

        _SetRewardItemInfo(Item);
    }

    private void _SetRewardItemInfo(TreasureResultItemData data)
    {

        // Branches on the slot's configured type, not on the item's class. An item of another
        // class is still drawn by this slot's setter, and an unlisted type draws nothing.
        switch (this.CurrentType)
        {
            case TreasureAwardType.EN_TREASURE_HERO:
                    this._SetHero(data);
                break;
            case TreasureAwardType.EN_TREASURE_GEM:
                    this._SetGem(data);
                break;
            case TreasureAwardType.EN_TREASURE_PRECIOUSBOX:
                    this._SetPreciousBox(data);
                break;
            case TreasureAwardType.EN_TREASURE_SKIN:
                    this._SetSkin(data);
                break;
            case TreasureAwardType.EN_TREASURE_WEAPON:
                    this._SetWeapon(data);
                break;
            case TreasureAwardType.EN_TREASURE_TALENT:
                    this._SetTalentStone(data);
                break;
            case TreasureAwardType.EN_TREASURE_HEAD_FRAME:
                    this._SetHeadFrame(data);
                break;
            default:
                break;
        }
    }

    private void         _SetHero(TreasureResultItemData data)
    {
        // A negative ID, or one unknown to BattlePropManager, leaves the slot's previous icon and
        // text in place. Every setter below opens with the same guard.
        if (data.ItemID < 0){
            return;
        }

        var Item = cybeZo.TSingleton<selneRo.Project.Assets.Scripts.Prop.GameProp.ConcreteProp.BattlePropManager>.GetInstance().GetData(data.ItemID);
        if (Item == null){
            return;
        }

        // The three-panel layout shows the hero's head, and the single-panel layout shows the
        // half-body art of the hero's default skin. Any other layout sets nothing.
        if (this.CurrentResultType == TreasureResultType.THREE_PANEL) {
            selneRo.Project.Assets.Scripts.UIDataManager.HeroPictureManager.Instance.GetHeroHeadTexture2(data.ItemID, (tex) =>
            {
                // The texture arrives through a callback, so Icon is tested again there. Unity's
                // bool test also treats a destroyed widget as absent.
                if (Icon){
                    Icon.mainTexture = tex;
                }
            });

            if (Intro){
                Intro.text = string.Format("{0}",Item.Name);
            }

        } else if (this.CurrentResultType == TreasureResultType.SINGLE_PANEL) {
            if (Icon){
                int Skin =  cybeZo.TSingleton<selneRo.DataManager.HeroSkins.HeroSkinsDataManager >.GetInstance().GetHeroDefaultSkinID(data.ItemID);
                selneRo.Project.Assets.Scripts.UIDataManager.HeroPictureManager.Instance.GetHeroSkinHalfBody(Skin, (tex) => {
                    if (Icon){
                        Icon.mainTexture = tex;
                    }
                });
            }
            if (Intro){
                Intro.text = string.Format("{0}",Item.Name);
            }
        }
    }

    private void         _SetHeroStar(int count)
    {
        // All five stars are hidden first, then only the one whose number equals count is shown.
        // So count 3 shows Star_3 alone rather than three stars, and counts outside 1 to 5 leave
        // all five hidden.
        NGUITools.SetActive(_Star_1, false);
        NGUITools.SetActive(_Star_2, false);
        NGUITools.SetActive(_Star_3, false);
        NGUITools.SetActive(_Star_4, false);
        NGUITools.SetActive(_Star_5, false);

        int Star = count;
        switch (Star)
        {
            case 1:
                NGUITools.SetActive(_Star_1, true);
                break;
            case 2:
                NGUITools.SetActive(_Star_2, true);
                break;
            case 3:
                NGUITools.SetActive(_Star_3, true);
                break;
            case 4:
                NGUITools.SetActive(_Star_4, true);
                break;
            case 5:
                NGUITools.SetActive(_Star_5, true);
                break;
        }
    }

    private void         _SetGem(TreasureResultItemData data)
    {
        if (data.ItemID < 0){
            return;
        }

        var Item = cybeZo.TSingleton<selneRo.Project.Assets.Scripts.Prop.GameProp.ConcreteProp.BattlePropManager>.GetInstance().GetData(data.ItemID);
        if (Item == null){
            return;
        }

        if (Icon){
            // Both icon and frame are keyed by the item's Icon field, and the frame also depends
            // on SpellLevel.
            Icon.mainTexture = InscriptionImageManager.Instance.GetInscriptionTexture (Item.Icon);
        }

        if (Frame){
            Frame.mainTexture = InscriptionImageManager.Instance.GetInscriptionFrameTexture (Item.Icon, Item.SpellLevel);
        }

        if (Intro){
            Intro.text = string.Format("{0}",Item.Name);
        }
    }

    private void         _SetPreciousBox(TreasureResultItemData data)
    {
        if (data.ItemID < 0){
            return;
        }

        // The item is looked up only to confirm it exists. The label shows the count, so 5 boxes
        // read "5".
        var Item = cybeZo.TSingleton<selneRo.Project.Assets.Scripts.Prop.GameProp.ConcreteProp.BattlePropManager>.GetInstance().GetData(data.ItemID);
        if (Item == null){
            return;
        }

        if (Intro){
            Intro.text = string.Format("{0}",data.ItemCount);
        }
    }

    private void         _SetSkin(TreasureResultItemData data)
    {
        if (data.ItemID < 0){
            return;
        }

        var Item = cybeZo.TSingleton<selneRo.Project.Assets.Scripts.Prop.GameProp.ConcreteProp.BattlePropManager>.GetInstance().GetData(data.ItemID);
        if (Item == null){
            return;
        }

        // The three-panel layout shows the name only and leaves Icon unchanged, while the
        // single-panel layout also loads half-body art.
        if (this.CurrentResultType == TreasureResultType.THREE_PANEL) {
            if(Intro){
                Intro.text = string.Format("{0}",Item.Name);
            }
        } else if (this.CurrentResultType == TreasureResultType.SINGLE_PANEL) {
            int Skin = cybeZo.TSingleton<selneRo.DataManager.HeroSkins.HeroSkinsDataManager >.GetInstance().GetHeroDefaultSkinID(data.ItemID);
            selneRo.Project.Assets.Scripts.UIDataManager.HeroPictureManager.Instance.GetHeroSkinHalfBody(Skin, (tex) => {
                if (Icon){
                    Icon.mainTexture = tex;
                }
            });

            if (Intro){
                Intro.text = string.Format("{0}",Item.Name);
            }
        }
    }

    private void         _SetWeapon(TreasureResultItemData data)
    {
        if (data.ItemID < 0){
            return;
        }

        var Item = cybeZo.TSingleton<selneRo.Project.Assets.Scripts.Prop.GameProp.ConcreteProp.BattlePropManager>.GetInstance().GetData(data.ItemID);
        if (Item == null){
            return;
        }

        // Only the name is shown; Icon and Frame are not touched.
        if (Intro){
            Intro.text = string.Format("{0}",Item.Name);
        }
    }

    private void         _SetTalentStone(TreasureResultItemData data)
    {
        if (data.ItemID < 0){
            return;
        }

        var Item = cybeZo.TSingleton<selneRo.Project.Assets.Scripts.Prop.GameProp.ConcreteProp.BattlePropManager>.GetInstance().GetData(data.ItemID);
        if (Item == null){
            return;
        }

        // The icon is the head of the hero the stone belongs to (Item.UserHero), not an image for
        // the stone's own ID.
        selneRo.Project.Assets.Scripts.UIDataManager.HeroPictureManager.Instance.GetHeroHeadTexture2(Item.UserHero, (tex) => {
            if (Icon){
                Icon.mainTexture = tex;
            }
        });

        if (Intro){
            Intro.text = string.Format("{0}",Item.Name);
        }

        if (lbTalentNum)
        {
            // A count of 3 reads "x3".
            lbTalentNum.text = string.Format("x{0}", data.ItemCount);
        }
    }

    private void         _SetHeadFrame(TreasureResultItemData data)
    {
        if (data.ItemID < 0){
            return;
        }

        var Item = cybeZo.TSingleton<selneRo.Project.Assets.Scripts.Prop.GameProp.ConcreteProp.BattlePropManager>.GetInstance().GetData(data.ItemID);
        if (Item == null){
            return;
        }

        if (Icon){
            // The texture is looked up by the prop's own ID.
            Icon.mainTexture = selneRo.Project.Assets.Scripts.UIDataManager.TextureResMgr.Instance.GetShapeFrameTex(Item.ID);
        }

        if (Intro){
            Intro.text = string.Format("{0}",Item.Name);
        }
    }

    #endregion
}
