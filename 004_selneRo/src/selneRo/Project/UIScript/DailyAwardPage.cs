/*
 * Shows the daily award tab. Awake pulls widgets from an exported data component, sets the time
 * and grey button texts, wires the get button to request the daily award and shows the configured
 * award item. The get button and the already-got marker are toggled by a listener on
 * DailyAwardCanGet, which is added in Awake and removed in OnDestroy.
 */
using UnityEngine;
using selneRo.GameLogic.Others;
using selneRo.DataManager.UIString;
using selneRo.DataManager.Others;
using selneRo.DataManager.RewardData;
using selneRo.Project.UIScript;
using cybeZo;

namespace selneRo.Project.UIScript
{
    public class DailyAwardPage : MonoBehaviour
    {
        public UILabel lbTime;
        public UILabel lbGreyButtonText;
        public GameObject objGetButton;
        public GameObject objHasGot;
        public ShowAwardContent awardItem;

        void Awake()
        {
            // 读取导出的数据
            XDataDailyAwardPage datapage = this.GetComponent<XDataDailyAwardPage>();
            if (datapage != null)
            {
                this.enabled = datapage.enabled;
                this.lbTime = datapage.lbTime;
                this.lbGreyButtonText = datapage.lbGreyButtonText;
                this.objGetButton = datapage.objGetButton;
                this.objHasGot = datapage.objHasGot;
                // Reuses a ShowAwardContent already on the exported object or adds one, so
                // awardItem is set whenever the exported reference exists.
                if (datapage.awardItem != null)
                {
                    awardItem = datapage.awardItem.gameObject.GetComponent<ShowAwardContent>();
                    if (awardItem == null)
                        awardItem = datapage.awardItem.gameObject.AddComponent<ShowAwardContent>();
                }
            }

            InitShowText();


            // objGetButton must be assigned by this point, either from the exported data or the
            // inspector.
            UIEventListener.Get(objGetButton).onClick = OnClickGet;

            TSingleton<PackageAwardSystem>.GetInstance().DailyAwardCanGet.AddListener(OnCanGetStateChanged);


            InitAwardContent();

        }

        void InitShowText()
        {
            if (lbTime)
            {
                lbTime.text = TSingleton<UIStringDataManager>.GetInstance().GetString(3002);//活动时间
            }

            bool bOpen = TSingleton<PackageAwardSystem>.GetInstance().DailyAwardOpen;
            if (lbGreyButtonText)
            {
                // The grey text depends on DailyAwardOpen as read once here; nothing in this class
                // refreshes it later.
                lbGreyButtonText.text = bOpen ? TSingleton<UIStringDataManager>.GetInstance().GetString(3003) : TSingleton<UIStringDataManager>.GetInstance().GetString(3004);
                //可领取或派发完毕
            }

        }


        void InitAwardContent()
        {


            // The filter rejects only null entries.
            EverydayAwardData everydayAwardData = TSingleton<XmlDataManager>.GetInstance().GetXmlDataByFunc<EverydayAwardData>(XmlFileName.EverydayAwardXml, DataFilter);

            if (everydayAwardData != null && awardItem)
            {
                // Only the item ID and count are filled; the other fields keep their default
                // values.
                AwardContentParam param = default(AwardContentParam);
                param.ItemID = everydayAwardData.ItemID;
                param.ItemCount = everydayAwardData.Num;

                awardItem.Show(param, false, true, false);
            }


        }

        bool DataFilter(EverydayAwardData everydayAwardData)
        {
            if (everydayAwardData == null)
                return false;

            return true;
        }

        void OnClickGet(GameObject go)
        {
            TSingleton<PackageAwardSystem>.GetInstance().RequestGetDailyAward();
        }

        void OnCanGetStateChanged(bool cur, bool last)
        {
            // True shows the get button and hides the got marker; false does the reverse.
            if (cur)
            {
                if (objGetButton)
                    objGetButton.SetActive(true);
                if (objHasGot)
                    objHasGot.SetActive(false);
            }
            else
            {
                if (objGetButton)
                    objGetButton.SetActive(false);
                if (objHasGot)
                    objHasGot.SetActive(true);
            }
        }

        void OnDestroy()
        {
            // Unsubscribes so the singleton no longer calls back into a destroyed page.
            TSingleton<PackageAwardSystem>.GetInstance().DailyAwardCanGet.RemoveListener(OnCanGetStateChanged);
        }
    }
}
