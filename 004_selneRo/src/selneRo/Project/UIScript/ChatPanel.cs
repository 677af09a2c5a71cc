/*
 * Runs the one-to-one chat screen. It sends the input line to the ChatSystem's current target, and
 * closing it by button or Escape clears that target. Show and Hide register and release this
 * panel's back-key check, and Update polls Escape only while that check is supported.
 */
namespace selneRo.Project.UIScript
{
    using UnityEngine;
    using selneRo.GameLogic.GameHallLogic.Chat;
    using selneRo.GameLogic.GameHallLogic.ChatSystem;
    using selneRo.Project.Assets.Scripts.DataManager.Friend;
    using selneRo.Project.Assets.Scripts.GameLogic.FriendSystem;

    /// <summary>
    /// Friend chat screen: one-line input, send button, return button, and Escape as back where
    /// the platform supports it. It talks to the friend ChatSystem's current target names.
    /// </summary>
    public class ChatPanel : NGUIBasePanel
    {
        public GameObject objReturnBtn;
        public GameObject objSendBtn;
        public UIInput msgInput;

        protected override void Awake()
        {
            // When XDataChatPanel is present, its references and enabled flag are taken over and
            // the input label is held to one line, all before base.Awake runs.
            var dataScript = this.GetComponent<XDataChatPanel>();
            if (null != dataScript)
            {
                this.enabled = dataScript.enabled;

                objReturnBtn = dataScript.objReturnBtn;
                objSendBtn = dataScript.objSendBtn;
                msgInput = dataScript.msgInput;
                if (msgInput != null && msgInput.label != null)
                    msgInput.label.maxLineCount = 1;
            }

            base.Awake();
        }

        protected override void Initialize()
        {
            base.Initialize();

            // onClick is assigned rather than added, so each button ends up with this panel's
            // handler alone.
            if (objSendBtn != null)
                UIEventListener.Get(objSendBtn).onClick = OnClickSend;
            if (objReturnBtn != null)
                UIEventListener.Get(objReturnBtn).onClick = OnClickReturn;
        }

        public override void Show()
        {
            // Keyed by this instance's ID and object name; Hide releases the same pair.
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

        /// <summary>Leaving the panel stops reading the friend's messages.</summary>
        public override bool Hide()
        {
            ThirdPtfMgr.Instance.ResetKeyCheck(this.GetInstanceID(), this.gameObject.name);

            // Target 0 is set on every hide, whether it comes from the button, Escape or a direct
            // call.
            cybeZo.TSingleton<ChatSystem>.GetInstance().SetCurrentTarget(ChatChannel.CC_ONETOONE, 0);
            return base.Hide();
        }

        void OnClickReturn(GameObject go)
        {
            Hide();
        }

        /// <summary>An empty input sends nothing; the field is cleared once the line is sent.</summary>
        void OnClickSend(GameObject go)
        {
            // Only null or empty input is skipped; a line of spaces is sent as typed.
            if (null == msgInput || string.IsNullOrEmpty(msgInput.value))
                return;
            int friendID = cybeZo.TSingleton<ChatSystem>.GetInstance().targetID.Value;
            FriendData friend = FriendSystem.Instance.GetFriendData(friendID);
            // A target not found among friends is sent with server ID 0.
            int serverID = friend == null ? 0 : friend.BelongServerID;
            cybeZo.TSingleton<ChatSystem>.GetInstance().RequestChat(ChatChannel.CC_ONETOONE, friendID, serverID, msgInput.value);
            msgInput.value = string.Empty;
        }
    }
}
