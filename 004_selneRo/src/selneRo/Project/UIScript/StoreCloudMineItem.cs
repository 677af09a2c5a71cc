/*
 * Shows one purchase-record row from a CloudMineItemInfo: bought count, period key, a status text,
 * the item's names and a small award icon. Awake copies widget references from the
 * XDataStoreCloudMineItem component, and UpdateItemInfo then reuses StoreCloudItem's static
 * SetTypeInfo and AddAwardItem to fill names, picture and award.
 */
using UnityEngine;
using PlayerUIManager;
using selneRo.Project.Assets.Scripts.Prop.GameProp;
using selneRo.Project.Assets.Scripts.Prop.GameProp.ConcreteProp;
using selneRo.Project.Assets.Scripts.UIDataManager;
using cybeZo;
using selneRo.GameLogic.Others.CloudSystem;

namespace selneRo.Project.UIScript
{
    public class StoreCloudMineItem : MonoBehaviour
    {
        UITexture mIcon = null;
        GameObject mRoot = null;
        UILabel mName1 = null;
        UILabel mName2 = null;
        UILabel mCenterName = null;
        UILabel mBuyNum = null;
        UILabel mPeriod = null;
        UILabel mStatus = null;

        void Awake()
        {
            XDataStoreCloudMineItem data = GetComponent<XDataStoreCloudMineItem>();
            if (null != data)
            {
                base.enabled = data.enabled;
                mIcon = data.Icon;
                mRoot = data.ItemRoot;
                mName1 = data.Name1;
                mName2 = data.Name2;
                mCenterName = data.CenterName;
                mBuyNum = data.BuyNum;
                mPeriod = data.Period;
                mStatus = data.Status;
                
            }
            
            Init();
        }

        void Init()
        {
            
        }

        /// <summary>
        /// buyStatus values 0, 1 and 2 each pick a status string; any other value leaves the
        /// previous text. Hero, skin and weapon rows show both name labels and the picture;
        /// decorate and inscription rows hide the picture's parent and show the centred name. Other
        /// class types change no name labels, but the award icon under mRoot is rebuilt in every
        /// case.
        /// </summary>
        public void UpdateItemInfo(object data)
        {
            CloudMineItemInfo item = data as CloudMineItemInfo;
            mBuyNum.text = item.buyNum + string.Empty;
            switch (item.buyStatus)
            {
                case 0:
                    mStatus.text = UIHelper.getString(3496);
                    break;
                case 1:
                    mStatus.text = UIHelper.getString(3497);
                    break;
                case 2:
                    mStatus.text = UIHelper.getString(3498);
                    break;
            }
            mPeriod.text = item.showKey + string.Empty;
            BattleProp bp = BattlePropManager.GetInstance().GetData(item.itemId);
            if (null != bp)
            {
                switch (bp.ClassType)
                {
                    case PropClassType.E_CLASSTYPE_HERO:
                    case PropClassType.E_CLASSTYPE_SKIN:
                    case PropClassType.E_CLASSTYPE_WEAPON:
                        {
                            mName1.gameObject.SetActive(true);
                            mName2.gameObject.SetActive(true);
                            mCenterName.gameObject.SetActive(false);
                            mIcon.transform.parent.gameObject.SetActive(true);
                            // No type label is passed, so no type text is set; size 1 requests
                            // head pictures.
                            StoreCloudItem.SetTypeInfo(item.itemId, mIcon, mName1, mName2, null, 1);
                        }
                        break;
                    case PropClassType.E_CLASSTYPE_DECORATE:
                    case PropClassType.E_CLASSTYPE_INSCRIPTION:
                        {
                            mName1.gameObject.SetActive(false);
                            mName2.gameObject.SetActive(false);
                            mCenterName.gameObject.SetActive(true);
                            mIcon.transform.parent.gameObject.SetActive(false);
                            // Passing mCenterName as the first label puts decorate and inscription
                            // names and their colours on the centred label.
                            StoreCloudItem.SetTypeInfo(item.itemId, mIcon, mCenterName, mName2, null, 1);
                        }
                        break;
                }
            }
            // Rebuilt for every row regardless of class type; AddAwardItem clears mRoot first.
            StoreCloudItem.AddAwardItem(mRoot, item.itemId, 1, AwardItemSize.E_SMALL);
        }
    }
}
