/*
 * Represents one head-frame entry in a drag-panel list. It draws the frame for its ID, shows a
 * check mark when that ID is the frame in use, and toggles use on click. Awake builds the display
 * parameters and subscribes to changes of UserData's UsingHeadFrame, and OnDestroy unsubscribes.
 * While subscribed, the item re-evaluates its check mark whenever the frame in use changes.
 */
using UnityEngine;
using System;
using selneRo.Project.Assets.Scripts.UIDataManager;
using selneRo.Project.Assets.Scripts.DataManager;

using selneRo.Project.Assets.Scripts.Prop.GameProp;
using selneRo.Project.Assets.Scripts.DataManager.CharactorData;

namespace selneRo.Project.UIScript
{
    public class ShapeFrameItem : DragPanelItem
    {
        public GameObject objCheckMark;                         //勾选标记
        public UITexture texHeadFrame;                          //头像框
        public GameObject objFrameEffect;                       //特效挤压上去的节点

        private ShapeFrameDisplay.Param mShapeFrameParam;
        private int mCurFrameID;
        private PropSubClass_Decoration mCurFrameType = PropSubClass_Decoration.HeadFrame;

        void Awake()
        {
            XDataShapeFrameItem _data = GetComponent<XDataShapeFrameItem>();

            if (_data != null)
            {
                enabled = _data.enabled;
                objCheckMark = _data.objCheckMark;
                texHeadFrame = _data.texHeadFrame;
                objFrameEffect = _data.objFrameEffect;
            }

            mShapeFrameParam = new ShapeFrameDisplay.Param()
            {
                texHeadFrame = texHeadFrame,
                objEffectRoot = objFrameEffect
            };

            // Subscribing in Awake and removing in OnDestroy keeps the listener paired with this
            // object's lifetime.
            UserData.GetInstance().ShapeFrameData.UsingHeadFrame.AddListener(OnUsingHeadFrameChanged);
        }

        void OnDestroy()
        {
            UserData.GetInstance().ShapeFrameData.UsingHeadFrame.RemoveListener(OnUsingHeadFrameChanged);
        }

        void OnClick()
        {
            MonoBehaviour.print("OnClick  mCurFrameID = " + mCurFrameID + ", mCurFrameType = " + mCurFrameType);
            // Clicking the frame already in use sends 0 instead of its ID; clicking any other
            // frame sends that frame's ID.
            bool bChecked = mCurFrameID == UserData.GetInstance().ShapeFrameData.UsingHeadFrame.Value;
            selneRo.GameLogic.Others.ShapeFrameSystem.ShapeFrameSystem.GetInstance().SetUsingFrame(mCurFrameType, bChecked ? 0 : mCurFrameID);
        }

        public override string GetItemType()
        {
            return "ShapeFrameItem";
        }

        public override void UpdateItemInfo(object data)
        {
            int id;
            try
            {
                // The unboxing cast throws for anything but a boxed int; in that case the error is
                // logged and the item keeps its previous ID and display.
                id = (int)data;
            }
            catch (Exception e)
            {
                Debug.LogError("UpdateItemInfo error :" + e);
                return;
            }
            mCurFrameID = id;

            ShapeFrameDisplay.ShowFrameInfo(mShapeFrameParam, mCurFrameID);
            UpdateCheckMark();

            // The time display is optional; items without this component skip it.
            TimeLimitItemDisplay timeLimitItemDisplay = GetComponent<TimeLimitItemDisplay>();
            if (timeLimitItemDisplay)
            {
                timeLimitItemDisplay.ShowItemTime(Assets.Scripts.DataManager.Stroe.StoreItem.BelongingType.Frame, id);
            }
           
        }

        private void UpdateCheckMark()
        {
            // Compared against the stored value each time, so the mark follows the current
            // setting.
            bool isChecked = mCurFrameID == UserData.GetInstance().ShapeFrameData.UsingHeadFrame.Value;

            if (isChecked)
            {
                if (objCheckMark)
                {
                    objCheckMark.SetActive(true);
                }
            }
            else
            {
                if (objCheckMark)
                {
                    objCheckMark.SetActive(false);
                }
            }
        }

        void OnUsingHeadFrameChanged(int cur, int last)
        {
            // The cur and last arguments are not used; the check mark is recomputed from the
            // stored value.
            if (mCurFrameType != PropSubClass_Decoration.HeadFrame)
            {
                return;
            }
            UpdateCheckMark();
        }

    }
}
