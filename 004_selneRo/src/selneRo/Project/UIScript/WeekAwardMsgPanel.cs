/*
 * Shows a popup listing weekly-task award items through a DynamicScrollView that creates
 * WeekAwardMessageItem rows on demand. Initialize builds the scroll view, loads the row prefab and
 * subscribes to the initial-load event. Show(list, bGain) copies the list, hands it to the scroll
 * view with OnInitItem as the per-row callback, and titles the panel as either a gained list or a
 * preview. Once a list is set, LateUpdate lets the scroll view load rows every frame, and
 * WeekAwardMsgItem.ShowItemInfo fills each row. While shown, the panel holds a back-key
 * registration, and it points WeaponViewCamera at three child markers.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using selneRo.DataManager.Others;
using selneRo.GameLogic.UILogic;
using selneRo.GameLogic.Store;
using selneRo.Project.Assets.Scripts.DataManager.Stroe;
using selneRo.Project.Assets.Scripts.DataManager;
using PlayerUIManager;
using cybeZo;

namespace selneRo.Project.UIScript
{
    public class WeekAwardMsgPanel : NGUIBasePanel
    {
        private UIScrollView mSv;
        private GameObject mOKBtn;
        private Transform mTopLeft;
        private Transform mBottomRight;

        private UILabel mTitleLb;
        private UILabel mTipsLb;

        private bool mAddBuyListener = false;
        /// <summary>
        /// Set one end-of-frame after DelayInit starts; InitShow starts DelayInit again only while
        /// this is false.
        /// </summary>
        private bool mIsInitFinished = false;
        /// <summary>
        /// Turned on by ShowListInfo; from then on, LateUpdate calls DynamicLoad every frame.
        /// </summary>
        private bool mIsLateUpdate;

        private DynamicScrollView<WeekTaskAwardItemData> mDynamicSv;
        /// <summary>
        /// Panel-owned copy of the last list shown, so the caller can change its own list without
        /// affecting the rows.
        /// </summary>
        private List<WeekTaskAwardItemData> mPackageItemList = new List<WeekTaskAwardItemData>();
        /// <summary>
        /// Path of the row prefab, read from UIPrefabManager when the panel instance is created.
        /// </summary>
        public readonly string packageMsgItemPath = UIPrefabManager.UIDefine["WeekAwardMessageItem"];

        protected override void Awake()
        {
            XDataWeekAwardMsgPanel xData = base.GetComponent<XDataWeekAwardMsgPanel>();
            if (xData != null)
            {
                this.enabled = xData.enabled;
                mSv = xData.scrollView;
                mOKBtn = xData.okBtn;
                mTitleLb = xData.title;
                mTipsLb = xData.tips;
            }

            base.Awake();
        }

        void LateUpdate()
        {
            if(mIsLateUpdate && mDynamicSv != null)
            {
                mDynamicSv.DynamicLoad();
            }
        }

        void Start()
        {
            SetWeaponCamera(this.transform);
        }

        //重载（额外有是否为获得得参数，做显示区别）
        public void Show(List<WeekTaskAwardItemData> list, bool bGain)
        {
            // Unlike the parameterless Show, this overload also loads the list and sets the title.
            base.Show();
            ThirdPtfMgr.Instance.SetCheckKeyBack(GetInstanceID(), gameObject.name);

            InitShow(list, bGain);
        }

        public override void Show()
        {
            base.Show();
            ThirdPtfMgr.Instance.SetCheckKeyBack(GetInstanceID(), gameObject.name);
        }


        public override bool Hide()
        {
            ThirdPtfMgr.Instance.ResetKeyCheck(GetInstanceID(), gameObject.name);
            return base.Hide();
        }

        void Update()
        {
            if (ThirdPtfMgr.Instance.IsSupportKeyBack(GetInstanceID()))
            {
                if (Input.GetKeyUp(KeyCode.Escape))
                {
                    // Escape acts like the OK button only while back-key support is registered for
                    // this instance.
                    OnClickReturn(null);
                    return;
                }
            }
        }

        protected override void Initialize()
        {
            base.Initialize();

            InitComponent();
            InitData();
            AddListener();

            // DelayInit starts only on an active object; an inactive one gets it later from
            // InitShow.
            if (base.gameObject.activeSelf)
            {
                StartCoroutine("DelayInit");
            }
        }

        protected override void OnDestroy()
        {
            RemoveListener();

            base.OnDestroy();
        }

        private void InitComponent()
        {
            if (mOKBtn)
            {
                UIEventListener.Get(mOKBtn).onClick = OnClickReturn;
            }
        }

        private void InitData()
        {
            mDynamicSv = new DynamicScrollView<WeekTaskAwardItemData>();
            // If the prefab fails to load, or the scroll view or mSv is missing, Init is skipped
            // and no rows can be created.
            GameObject abc = (GameObject)cybeZo.FS.LoadUI(packageMsgItemPath, typeof(GameObject));
            if (mDynamicSv != null && mSv != null && abc != null)
            {
                mDynamicSv.Init(abc, mSv, null);
            }
        }

        private IEnumerator DelayInit()
        {
            yield return new WaitForEndOfFrame();

            mIsInitFinished = true;

            if (!mAddBuyListener)
            {
                mAddBuyListener = true;
            }
        }

        private void AddListener()
        {
            if (mDynamicSv != null)
            {
                // Unsubscribed again in OnDestroy through RemoveListener.
                mDynamicSv.OnInitLoadItem += OnInitLoadFinished;
            }
        }

        private void RemoveListener()
        {
            if (mDynamicSv != null)
            {
                mDynamicSv.OnInitLoadItem -= OnInitLoadFinished;
            }
        }

        private void InitShow(List<WeekTaskAwardItemData> list, bool bGain)
        {

            // A null list logs an error and leaves the previous rows and title unchanged.
            if (list == null)
            {
                Debug.LogError("The store is null!");
                return;
            }

            SetWeaponCamera(this.transform);

            if (!mIsInitFinished && base.gameObject.activeSelf)
            {
                StartCoroutine("DelayInit");
            }

            SetPackageList(list);

            if (mTitleLb != null)
            {
                if (bGain)
                {
                    // bGain true, as passed by WeekTaskItem after a claim, selects string 124;
                    // false, as used for a preview, selects 3279.
                    mTitleLb.text = UIStringHelper.GetUIStringInfo(124);
                }
                else
                {
                    mTitleLb.text = UIStringHelper.GetUIStringInfo(3279);
                }
            }
        }

        private void SetPackageList(List<WeekTaskAwardItemData> list)
        {
            if (list != null)
            {
                mPackageItemList.Clear();
                mPackageItemList.AddRange(list);
            }

            ShowListInfo(mPackageItemList);

            if (mDynamicSv != null)
            {
                // The scroll position is reset each time a new list is handed over.
                mDynamicSv.ResetPosition();
            }
        }

        private void ShowListInfo(List<WeekTaskAwardItemData> list)
        {
            if (list == null)
            {
                return;
            }

            // If Initialize has not created mDynamicSv, the list is still stored but no rows are
            // shown.
            if (mDynamicSv != null)
            {
                mDynamicSv.InitData(list, OnInitItem);
                mIsLateUpdate = true;
            }
        }

        private void OnInitItem(DynamicScrollItem item, WeekTaskAwardItemData info)
        {
            if (item != null)
            {
                // Names each row by its data index in four digits; index 7 becomes "0007".
                item.name = item.dataIndex.ToString("D4");
                WeekAwardMsgItem msgItem = item.GetComponent<WeekAwardMsgItem>();
                if (msgItem != null)
                {
                    msgItem.ShowItemInfo(info);
                }
            }
        }

        private void OnInitLoadFinished()
        {
            // Once the first rows are loaded, the content pivot is adjusted and the position is
            // reset again.
            UITools.SetScrollViewContentPivot(mSv, UIWidget.Pivot.Center, UIWidget.Pivot.TopLeft);

            if (mDynamicSv != null)
            {
                mDynamicSv.ResetPosition();
            }
        }

        private void OnClickReturn(GameObject go)
        {
            Hide();
        }


        private void SetWeaponCamera(Transform weaponRoot)
        {
            if (weaponRoot == null)
            {
                return;
            }

            // Transform.Find returns null for a missing child, and that null is passed on to
            // SetViewParam unchanged.
            Transform topLeft = weaponRoot.Find("ViewTopLeft");
            Transform bottomRight = weaponRoot.Find("ViewBottomRight");
            Transform cameraObj = weaponRoot.Find("CameraView");

            if (WeaponViewCamera.Instance != null)
            {
                WeaponViewCamera.Instance.SetViewParam(topLeft, bottomRight, cameraObj);
            }
        }
    }
}
