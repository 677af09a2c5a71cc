/*
 * Lets the player join a room by its id. A click opens the shared InputPanel for a whole number.
 * On submit the panel is hidden, the text parsed, and a search sent to RoomSystem.RoomSearcher. If
 * the server asks for a password, the searcher's listener opens the same panel for an alphanumeric
 * entry, and that submit requests a join for the searcher's current room id. The listener is added
 * in Awake and removed in OnDestroy.
 */
using UnityEngine;
using selneRo.Project.Assets.Scripts.DataManager;
using selneRo.GameLogic.GameHallLogic.RoomSystem;
using selneRo.GameLogic.UILogic;
using cybeZo;

namespace selneRo.Project.UIScript
{
    // 查找房间
    public class Room_Search : MonoBehaviour
    {
        void Awake()
        {
            var xui = GetComponent<XDataRoom_Search>();
            if (xui != null)
            {
                enabled = xui.enabled;
            }

            InitEvent();
        }

        void OnDestroy()
        {
            RemoveEvent();
        }

        void InitEvent()
        {
            TSingleton<RoomSystem>.GetInstance().RoomSearcher.AddRequirePasswordListener(_OnServerRequirePassword);
        }

        void RemoveEvent()
        {
            TSingleton<RoomSystem>.GetInstance().RoomSearcher.RemoveRequirePasswordListener(_OnServerRequirePassword);
        }

        void OnClick()
        {
            ShowRoomIDInput();
        }

        /// <summary>
        /// Validation and keyboard type are set after Show through the static CurrentInput, and are
        /// skipped when it is null.
        /// </summary>
        void ShowRoomIDInput()
        {
            var panelParam = PlayerUIManager.UIManager.Instance.GetPanel<InputPanel>(UIPrefabManager.UIDefine["InputPanel"], true);
            panelParam.Show(
                UIStringHelper.GetUIStringInfo(507),
                UIStringHelper.GetUIStringInfo(536),
                0,
                OnSubmitRoomIDInput);
            if (InputPanel.CurrentInput != null)
            {
                InputPanel.CurrentInput.validation = UIInput.Validation.Integer;
                InputPanel.CurrentInput.keyboardType = UIInput.KeyboardType.NumberPad;
            }
        }

        void ShowPasswordInput()
        {
            var panelParam = PlayerUIManager.UIManager.Instance.GetPanel<InputPanel>(UIPrefabManager.UIDefine["InputPanel"], true);
            panelParam.Show(
                UIStringHelper.GetUIStringInfo(537),
                UIStringHelper.GetUIStringInfo(536),
                10,
                OnSubmitPasswordInput);
            if (InputPanel.CurrentInput != null)
            {
                InputPanel.CurrentInput.validation = UIInput.Validation.Alphanumeric;
                InputPanel.CurrentInput.keyboardType = UIInput.KeyboardType.Default;
            }
        }

        void OnSubmitRoomIDInput()
        {
            HideInput();

            int iRoomID = 0;
            // TryParse fails on empty text or on a number outside the int range, such as
            // 99999999999, and a message is shown instead of a search.
            if (int.TryParse(InputPanel.InputContent[0], out iRoomID))
            {
                TSingleton<RoomSystem>.GetInstance().RoomSearcher.SearchRoom(iRoomID);
            }
            else
            {
                TSingleton<UILogicManager>.GetInstance().ShowUIMessage(UIStringHelper.GetUIStringInfo(733));
            }
        }

        /// <summary>
        /// Reads the same InputContent slot as the room id input. The room id comes from the
        /// searcher, not from the earlier entry.
        /// </summary>
        void OnSubmitPasswordInput()
        {
            var strPassword = InputPanel.InputContent[0];

            var iRoomID = TSingleton<RoomSystem>.GetInstance().RoomSearcher.CurrentSearchRoomID;
            TSingleton<RoomSystem>.GetInstance().RequestJoinRoom(iRoomID, strPassword);
        }

        void HideInput()
        {
            var panel = PlayerUIManager.UIManager.Instance.GetPanelWithType<InputPanel>();
            if (panel != null)
            {
                panel.Hide();
            }
        }

        /// <summary>
        /// Raised by RoomSearcher when the searched room needs a password.
        /// </summary>
        void _OnServerRequirePassword()
        {
            ShowPasswordInput();
        }
    }
}
