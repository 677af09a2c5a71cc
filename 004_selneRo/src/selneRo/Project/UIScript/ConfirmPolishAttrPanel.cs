/*
 * Confirmation popup for choosing a gem polish attribute. Show records the server index and both
 * callbacks, and fills icon, frame, name and description from the BattleProp. OK sends
 * ChoosePolishGemAttribute and moves the many-polish state to Polishing. The panel stays open
 * until the polish manager's onChooseAttrResult reports success, which moves the state to Result,
 * hides the panel and runs the OK callback. Cancel hides and runs its callback at once.
 */
using UnityEngine;
using UnityEngine.Events;
using selneRo.GameLogic.Others.InscriptionSystem;
using selneRo.GameLogic.UILogic.UIStateManager;
using selneRo.Project.Assets.Scripts.Prop.GameProp.ConcreteProp;
using selneRo.Project.Helper;
using cybeZo;


namespace selneRo.Project.UIScript
{
    public class ConfirmPolishAttrPanel : NGUIBasePanel
    {
        private UITexture mFrameTex;
        private UITexture mIconTex;
        private UILabel mNameLb;
        private UILabel mAttrLb;

        private GameObject mOkBtn;
        private GameObject mCancelBtn;

        private UnityAction mOkCallback;
        private UnityAction mCancelCallback;

        /// <summary>
        /// Set by Show and sent as a byte, so the value must lie in 0–255 to reach the server
        /// unchanged.
        /// </summary>
        public int serverIndex
        {
            get;
            private set;
        }


        protected override void Initialize()
        {
            base.Initialize();

            InitXData();

            if (mOkBtn)
            {
                UIEventListener.Get(mOkBtn).onClick = OnClickOk;
            }

            if (mCancelBtn)
            {
                UIEventListener.Get(mCancelBtn).onClick = OnClickCancel;
            }

            AddListener();
        }


        protected override void OnDestroy()
        {
            // Unsubscribing before base teardown stops the polish manager's event from calling
            // into the destroyed panel.
            RemoveListener();

            base.OnDestroy();
        }


        private void InitXData()
        {
            XDataConfirmPolishAttrPanel data = GetComponent<XDataConfirmPolishAttrPanel>();
            if (data != null)
            {
                this.enabled = data.enabled;
                mFrameTex = data.frame;
                mIconTex = data.icon;
                mNameLb = data.name;
                mAttrLb = data.attr;
                mOkBtn = data.okBtn;
                mCancelBtn = data.cancelBtn;
            }
        }


        private void AddListener()
        {
            cybeZo.TSingleton<InscriptionSystem>.GetInstance().polishMgr.onChooseAttrResult += OnChooseAttr;
        }

        private void RemoveListener()
        {
            cybeZo.TSingleton<InscriptionSystem>.GetInstance().polishMgr.onChooseAttrResult -= OnChooseAttr;
        }


        private void OnClickOk(GameObject go)
        {
            //发送抉择请求
            RequestConfirmAttr();
        }

        private void OnClickCancel(GameObject go)
        {
            // The panel hides before the cancel callback runs, so the callback sees it already
            // closed.
            Hide();

            if (mCancelCallback != null)
            {
                mCancelCallback();
            }
        }



        public void Show(int serverIndex, int itemId, UnityAction okCallback, UnityAction cancelCallback)
        {
            base.Show();

            this.serverIndex = serverIndex;

            // With no item id the icon and frame are cleared, but name and attribute text keep
            // their old values.
            if (itemId > 0)
            {
                BattleProp prop = cybeZo.TSingleton<BattlePropManager>.GetInstance().GetData(itemId);

                if (prop != null)
                {
                    string icon = prop.Icon;
                    int level = prop.SpellLevel;

                    BaseAward.SetGemFrame(mFrameTex, icon, level);
                    BaseAward.SetGemIcon(mIconTex, icon);

                    if (mNameLb)
                    {
                        mNameLb.text = prop.Name;
                    }

                    if (mAttrLb)
                    {
                        mAttrLb.text = prop.Description;
                    }
                }
                else
                {
                    Debug.LogError("The Item.xml doesn't have The ItemID " + itemId);
                }
            }
            else
            {
                if (mFrameTex)
                {
                    mFrameTex.mainTexture = null;
                }

                if (mIconTex)
                {
                    mIconTex.mainTexture = null;
                }
            }

            // Both callbacks are replaced on every Show; a null callback is skipped when it would
            // run.
            mOkCallback = okCallback;
            mCancelCallback = cancelCallback;
        }


        void RequestConfirmAttr()
        {
            cybeZo.TSingleton<InscriptionSystem>.GetInstance().polishMgr.ChoosePolishGemAttribute((byte)serverIndex);
            cybeZo.TSingleton<UIStateManager>.GetInstance().manyPolishCtrl.SetCurrentState(ManyPolishStateController.StateType.State_Polishing);
        }


        void OnChooseAttr(bool bSuccess)
        {
            // The manager raises this event for every subscriber, so an inactive panel ignores
            // results that are not meant for it.
            if (!this.gameObject.activeSelf)
            {
                return;
            }

            // A failed result leaves the panel open and the polish state at Polishing.
            if (bSuccess)
            {
                cybeZo.TSingleton<UIStateManager>.GetInstance().manyPolishCtrl.SetCurrentState(ManyPolishStateController.StateType.State_Result);
                
                Hide();

                if (mOkCallback != null)
                {
                    mOkCallback();
                }
            }
        }
    }

}
