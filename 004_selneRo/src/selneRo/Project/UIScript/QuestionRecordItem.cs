/*
 * Renders one entry of the question record list as a DragPanelItem of type "QuestionRecordItem".
 * Awake takes the labels and spacing from XDataQuestionRecordItem. Each UpdateItemInfo call first
 * sets every label's width to the shared right background width minus totalEdgeSpace. It then
 * shows either the player label, with the current character name, or the service label, with
 * defaultServiceName, and finally sets the content text.
 */
using System;
using UnityEngine;
using cybeZo;
using selneRo.Project.Assets.Scripts.DataManager;
using selneRo.GameLogic.Others.UserSuggestSystem;
using PlayerUIManager;

namespace selneRo.Project.UIScript
{
    public class QuestionRecordItem : DragPanelItem
    {
        public UILabel lbPlayerName;
        public UILabel lbServiceName;
        public UILabel lbContent;
        public string defaultServiceName = string.Empty;
        public int totalEdgeSpace = 80; // item总的左右间距
        /// <summary>
        /// These are static, so the background found by the first item is shared by all items.
        /// intRightBg is set even when no panel is found, so the lookup is made only once and never
        /// retried.
        /// </summary>
        private static UISprite rightBg;
        private static bool intRightBg = false;
        
        public override string GetItemType()
        {
            // DragPanelManager.UpdateItems in QuestionRecordPage asks for items under this same
            // string, so the two must match.
            return "QuestionRecordItem";
        }
        
        public override void UpdateItemInfo(object data)
        {
            try
            {
                // Resizing happens before the cast, so widths are updated even if data turns out
                // to be the wrong type.
                AdjustLabelWidth();
                // A non-QuestionRecordParam argument throws here and is only printed by the catch
                // below. A recordType other than Player or Service leaves both name labels'
                // visibility unchanged.
                QuestionRecordParam param = (QuestionRecordParam)data;
                if(param.recordType == RecordType.Player)
                {
                    if(lbPlayerName)
                    {
                        lbPlayerName.cachedGameObject.SetActive(true);
                        lbPlayerName.text = TSingleton<UserData>.GetInstance().charName + "：";
                    }
                    if(lbServiceName)
                    {
                        lbServiceName.cachedGameObject.SetActive(false);
                    }
                }
                else if(param.recordType == RecordType.Service)
                {
                    if(lbPlayerName)
                    {
                        lbPlayerName.cachedGameObject.SetActive(false);
                    }
                    if(lbServiceName)
                    {
                        lbServiceName.cachedGameObject.SetActive(true);
                        lbServiceName.text = defaultServiceName;
                    }
                }
                if(lbContent)
                {
                    lbContent.text = param.recordContent;
                }
            }
            catch(Exception exception)
            {
                MonoBehaviour.print(exception);
            }
        }
        
        private void AdjustLabelWidth()
        {
            if(!intRightBg)
            {
                UserSuggestPanel panel = UIManager.Instance.GetPanelWithType<UserSuggestPanel>();
                if(panel)
                {
                    rightBg = panel.GetComponent<UISprite>("Background/RightBg");
                }
                intRightBg = true;
            }
            if(rightBg!=null)
            {
                // For example, a RightBg 600 wide with totalEdgeSpace 80 gives every label a width
                // of 520.
                int allowWidth = rightBg.width - totalEdgeSpace;
                if(lbPlayerName)
                {
                    lbPlayerName.width = allowWidth;
                }
                if(lbServiceName)
                {
                    lbServiceName.width = allowWidth;
                }
                if(lbContent)
                {
                    lbContent.width = allowWidth;
                }
            }
        }

        #region MonoBehaviour Event
        private void Awake()
        {
            XDataQuestionRecordItem config = GetComponent<XDataQuestionRecordItem>();
            if (config != null)
            {
                enabled = config.enabled;
                lbPlayerName = config.lbPlayerName;
                lbServiceName = config.lbServiceName;
                lbContent = config.lbContent;
                defaultServiceName = config.defaultServiceName;
                totalEdgeSpace = config.totalEdgeSpace;
            }
        }
        #endregion
    }
}
