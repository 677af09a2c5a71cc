/*
 * Holds a label for one chat entry and records the entry's ID; UpdateTextInfo ignores null data
 * and leaves the label alone if none is assigned.
 */
using UnityEngine;
using selneRo.Project.Assets.Scripts.DataManager.ChatData;
using cybeZo;

namespace selneRo.Project.UIScript
{
    public class RoomPrepareTextItem : MonoBehaviour
    {
        public UILabel content;

        public int CurrentChatTextID { get; private set; }

        private void UpdateTextInfo(ChatData data)
        {
            if (data == null)
                return;

            CurrentChatTextID = data.ID;

            if (content != null)
            {
                content.text = data.Content;
            }
        }
    }
}
