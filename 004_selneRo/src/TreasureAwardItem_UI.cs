/*
 * Shows one treasure reward by switching on one of several child slots, each a
 * TreasureAwardItemType registered under its award type. Show sets up lazily from an XData
 * component. A coroutine then hides every slot, restores the original scale, maps the item's prop
 * class to an award type, and activates and fills that slot. For a talent stone received in
 * exchange for a hero, the hero slot is shown and a transform animation with sound follows after
 * two seconds. The shown reward is kept in CurrentAwardItemData for other components to read.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using selneRo.GameLogic.Others.TreasureSystem;
using selneRo.Project.Assets.Scripts.Prop.GameProp.ConcreteProp;

public class TreasureAwardItem_UI : MonoBehaviour 
{
    private TreasureAwardItemType[]      AwardItems;
    /// <summary>
    /// Holds one slot per award type. If two configured slots share a type, the later one replaces
    /// the earlier.
    /// </summary>
    private Dictionary<TreasureAwardType, TreasureAwardItemType > mTreasureAwardItemDic = new Dictionary<TreasureAwardType, TreasureAwardItemType >();

    public TreasureResultItemData CurrentAwardItemData { get; private set; }
    public int currentItemID
    {
        get;
        private set;
    }
    Vector3 vTransInitScale = Vector3.one;
    private bool bInit;
    private int iHeroToTalentAudioID;
    private Animation mAnimation;
    private string strHeroToTalentStoneAnim = "HeroToTalentAnimation";


    public void Show(TreasureResultItemData item)
    {
        if (!bInit){
            _Init();
        }

        // A null item returns before anything is hidden or stored, so the previous reward stays on
        // screen and in both properties.
        if (item == null){
            return;
        }
        currentItemID = item.ItemID;
        StartCoroutine("_InitWhenShow", item);
    }
    
    private void _Init()
    {
        XDataTreasureAwardItem_UI data = GetComponent<XDataTreasureAwardItem_UI>();
        if(data != null)
        {
            this.enabled = data.enabled;
            int count = data.AwardItems.Length;
            AwardItems = new TreasureAwardItemType [count];
            for(int index = 0; index<count; index++)
            {
                // A configured object without the slot component gets one added, so every entry in
                // AwardItems is non-null.
                AwardItems[index] = data.AwardItems[index].gameObject.GetComponent<TreasureAwardItemType>();
                if(AwardItems[index] == null)
                {
                    AwardItems[index] = data.AwardItems[index].gameObject.AddComponent<TreasureAwardItemType>();
                }

                TreasureAwardType key = AwardItems[index].CurrentType;

                _InitAwardItemType(key, AwardItems[index]);
            }
            iHeroToTalentAudioID = data.HeroToTalentAudioID;
        }

        _InitComponent();
        bInit = true;
    }

    private void _InitComponent()
    {
        Transform trans = this.transform;
        // Baseline scale, restored by every reset.
        vTransInitScale = this.transform.localScale;
        mAnimation = trans.animation;
    }

    private void     _InitAwardItemType (TreasureAwardType type, TreasureAwardItemType Item)
    {
        if (mTreasureAwardItemDic.ContainsKey(type))
        {
            if (mTreasureAwardItemDic[type] != Item)
            {
                mTreasureAwardItemDic[type ]= Item;
            }
            return;
        }
        mTreasureAwardItemDic.Add(type, Item);
    }

    /// <summary>
    /// 初始化特效时在下一帧初始化
    /// </summary>
    /// <returns></returns>
    private IEnumerator      _InitWhenShow(TreasureResultItemData Item)
    {
        // Show calls _Init first, so bInit is already set and this coroutine normally resets and
        // fills within the StartCoroutine call itself.
        if (!bInit)
        {
               yield return new WaitForEndOfFrame();
        }
     
        _ResetAwardItems();

        _SetItemInfo(Item);


     
        // 保存当前奖励信息
        CurrentAwardItemData = Item;
    }

    #region 设置物品信息
    private void     _SetItemInfo(TreasureResultItemData Item)
    {
       
        if (Item == null){
            return;
        }
        var prop = cybeZo.TSingleton<selneRo.Project.Assets.Scripts.Prop.GameProp.ConcreteProp.BattlePropManager>.GetInstance().GetData(Item.ItemID);
        if (prop == null){
            return;
        }
        var Class = prop.ClassType;
        // Classes without a mapping keep TreasureAwardType_Max. Unless a slot registered under
        // that value, no slot is shown and every slot stays hidden after the reset.
        TreasureAwardType key = TreasureAwardType.TreasureAwardType_Max;
        if (Class == selneRo.Project.Assets.Scripts.Prop.GameProp.PropClassType.StuffHero)
        {
            key = TreasureAwardType.EN_TREASURE_HERO;
        }
        else if (Class == selneRo.Project.Assets.Scripts.Prop.GameProp.PropClassType.Spellstuff)
        {
            key = TreasureAwardType.EN_TREASURE_GEM;
        }
        else if (Class == selneRo.Project.Assets.Scripts.Prop.GameProp.PropClassType.Case)
        {
            key = TreasureAwardType.EN_TREASURE_PRECIOUSBOX;
        }
        else if (Class == selneRo.Project.Assets.Scripts.Prop.GameProp.PropClassType.FashtionEquip)
        {
            key = TreasureAwardType.EN_TREASURE_SKIN;
        }
        else if (Class == selneRo.Project.Assets.Scripts.Prop.GameProp.PropClassType.HeadFrameEquip)
        {
            key = TreasureAwardType.EN_TREASURE_HEAD_FRAME;
        }
        else if (Class == selneRo.Project.Assets.Scripts.Prop.GameProp.PropClassType.WeaponEquip)
        {
            key = TreasureAwardType.EN_TREASURE_WEAPON;
        }
        else if (Class == selneRo.Project.Assets.Scripts.Prop.GameProp.PropClassType.TalentStone)
        {
            key = TreasureAwardType.EN_TREASURE_TALENT;
        }

        if (mTreasureAwardItemDic.ContainsKey(key))
        {
            // In the exchange case the talent item is paired with a hero record built from the
            // prop's UserHero. The record keeps the same count, duration and quality, with the
            // exchange flag passed as 1.
            if (key == TreasureAwardType.EN_TREASURE_TALENT && Item.IsHeroExchange)
            {
                var Hero = cybeZo.TSingleton<selneRo.Project.Assets.Scripts.Prop.GameProp.ConcreteProp.BattlePropManager>.GetInstance().GetData(Item.ItemID);
                if (Hero != null)
                {
                    TreasureResultItemData newData = new TreasureResultItemData(Hero.UserHero, Item.ItemCount, Item.Duration, Item.IsHeroExchange ? (byte)1: (byte)0, Item.Quality);
                    if (mTreasureAwardItemDic.ContainsKey(TreasureAwardType.EN_TREASURE_HERO))
                    {
                        mTreasureAwardItemDic[TreasureAwardType.EN_TREASURE_HERO].gameObject.SetActive(true);
                        mTreasureAwardItemDic[TreasureAwardType.EN_TREASURE_HERO].SetTreasureAwardItem(newData);
                    }
                }

                // The talent slot is filled but not activated here, unlike the other branch, so it
                // stays hidden after the reset unless something else turns it on.
                mTreasureAwardItemDic[key].SetTreasureAwardItem(Item);

                if (gameObject.activeSelf)
                {
                    // Stopping by name first restarts the delay, so a second Show within two
                    // seconds does not queue a second playback.
                    StopCoroutine("_PlayHeroToTalentAnimation");
                    StartCoroutine("_PlayHeroToTalentAnimation");
                }

                
            

            }
            else
            {
                mTreasureAwardItemDic[key].gameObject.SetActive(true);
                mTreasureAwardItemDic[key].SetTreasureAwardItem(Item);
            }

         
        }
    }
    private IEnumerator     _PlayHeroToTalentAnimation()
    {
        // Without an Animation component, both the animation and its sound are skipped.
        if (mAnimation != null)
        {

            yield return new WaitForSeconds(2.0f);
    
            selneRo.Project.Helper.UIAnimationHelper.Instance.PlayAnimation(mAnimation, strHeroToTalentStoneAnim, true, 1.0f);

            cybeZo.TSingleton<galvaTra.Audio.AudioController>.GetInstance().PlayAudio(iHeroToTalentAudioID);
        }
    }
    #endregion

    private void     _ResetAwardItems()
    {
        this.transform.localScale = vTransInitScale;
        // AwardItems exists only when XData was found during _Init. This hides every configured
        // slot, including one displaced from the dictionary by a duplicate type.
        int length = AwardItems.Length;
        for (int index = 0; index < length; index++)
        {
            AwardItems[index].gameObject.SetActive(false);
        }
    }
    void OnDestroy()
    {
        mTreasureAwardItemDic.Clear();
    }


}
