/*
 * Sends typed text to ChatSystem on the corps channel, and closes the panel on Escape when
 * back-key support is on. Awake binds the send button and input from XDataCorpsChatPanel and
 * limits the input label to one line. Initialize then wires the send click, so Awake's assignments
 * must come first. Hide resets back-key tracking and the channel's chat target before the base
 * hide.
 */
namespace selneRo.Project.UIScript
{
    using UnityEngine;
    using selneRo.GameLogic.GameHallLogic.Chat;
    using selneRo.GameLogic.GameHallLogic.ChatSystem;

    public class CorpsChatPanel : NGUIBasePanel
    {
        /// <summary>
        /// 返回按钮
        /// </summary>
        public GameObject objReturnBtn;

        /// <summary>
        /// 发送按钮
        /// </summary>
        public GameObject objSendBtn;

        /// <summary>
        /// 消息输入框
        /// </summary>
        public UIInput msgInput;

        protected override void Awake()
        {
            var dataScript = this.GetComponent<XDataCorpsChatPanel>();
            if (null != dataScript)
            {
                this.enabled = dataScript.enabled;

                objSendBtn = dataScript.objSendBtn;
                msgInput = dataScript.msgInput;
                // With maxLineCount 1 the input label keeps the message on one line.
                msgInput.label.maxLineCount = 1;
            }

            base.Awake();
        }

        protected override void Initialize()
        {
            base.Initialize();

            InitButtonEvent();
        }

        public override void Show()
        {
            // Registers back-key handling under this instance ID and name; Hide resets it with the
            // same pair.
            ThirdPtfMgr.Instance.SetCheckKeyBack(this.GetInstanceID(), this.gameObject.name);

            base.Show();
        }

        void Update()
        {
            if (ThirdPtfMgr.Instance.IsSupportKeyBack(GetInstanceID()))
            {
                if (Input.GetKeyUp(KeyCode.Escape))
                    OnClickReturn(null);
            }
        }

        public override bool Hide()
        {
            ThirdPtfMgr.Instance.ResetKeyCheck(this.GetInstanceID(), this.gameObject.name);

            // Sets the corps channel's current target to 0 as the panel closes.
            cybeZo.TSingleton<ChatSystem>.GetInstance().SetCurrentTarget(ChatChannel.CorpsChar, 0);
            return base.Hide();
        }

        void InitButtonEvent()
        {
            UIEventListener.Get(objSendBtn).onClick = OnClickSend;
        }

        void OnClickReturn(GameObject go)
        {
            Hide();
        }

        void OnClickSend(GameObject go)
        {
            // Null or empty input sends nothing; after a send the field is cleared so the same
            // text is not sent again.
            if (null != msgInput && !string.IsNullOrEmpty(msgInput.value))
            {
                cybeZo.TSingleton<ChatSystem>.GetInstance().RequestChat(ChatChannel.CorpsChar, 0, 0, msgInput.value);
                msgInput.value = string.Empty;
            }
        }
    } 
}
