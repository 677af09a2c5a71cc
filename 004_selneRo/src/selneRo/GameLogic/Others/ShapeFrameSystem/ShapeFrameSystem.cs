using System;
using System.Collections.Generic;
using cybeZo;
using LitJson;
using selneRo.Project.Assets.Scripts.DataManager;
using selneRo.Project.Assets.Scripts.Prop.GameProp;

namespace selneRo.GameLogic.Others.ShapeFrameSystem
{
    /// <summary>
    /// Head frames: the server sends the frames the player owns and the one he shows; a pick is
    /// kept locally (UserData.ShapeFrameData.UsingHeadFrame) and saved when the frame panel
    /// closes. A save the server refuses puts the saved frame back.
    /// </summary>
    public class ShapeFrameSystem : TSingleton<ShapeFrameSystem>, IDisposable
    {
        public const int MSG_FRAME_SETTING = 9301;
        public const int MSG_SAVE_FRAME_SETTING = 9302;

        /// <summary>The head frame the server has saved.</summary>
        private int m_savedHeadFrame;

        public ShapeFrameSystem()
        {
            HallRequest.Listen(MSG_FRAME_SETTING, _OnFrameSetting);
            HallRequest.Listen(MSG_SAVE_FRAME_SETTING, _OnSaveResult);
        }

        /// <summary>Picks the frame of the sub class to show (0 takes the frame off).</summary>
        public void SetUsingFrame(PropSubClass_Decoration frameType, int frameID)
        {
            if (frameType == PropSubClass_Decoration.HeadFrame)
            {
                TSingleton<UserData>.GetInstance().ShapeFrameData.UsingHeadFrame.Value = frameID;
            }
        }

        /// <summary>Asks the server to save the picked frame; nothing is sent when it is unchanged.</summary>
        public void RequestSaveFrameSetting()
        {
            int using_ = TSingleton<UserData>.GetInstance().ShapeFrameData.UsingHeadFrame.Value;
            if (using_ == m_savedHeadFrame)
            {
                return;
            }
            JsonData body = HallRequest.NewBody();
            body["headFrame"] = using_;
            HallRequest.Send(MSG_SAVE_FRAME_SETTING, body);
        }

        /// <summary>{"headFrame":id,"frames":[{"type":1,"list":[ids]}…]}</summary>
        private void _OnFrameSetting(JsonData data)
        {
            UserData.ShapeFrameInfo info = TSingleton<UserData>.GetInstance().ShapeFrameData;
            foreach (JsonData e in HallRequest.GetList(data, "frames"))
            {
                List<JsonData> ids = HallRequest.GetList(e, "list");
                info.SetFrameList((PropSubClass_Decoration)HallRequest.GetInt(e, "type"), ids.ConvertAll(j => (int)j).ToArray());
            }
            m_savedHeadFrame = HallRequest.GetInt(data, "headFrame");
            info.UsingHeadFrame.Value = m_savedHeadFrame;
        }

        /// <summary>{"result":0,"headFrame":id}</summary>
        private void _OnSaveResult(JsonData data)
        {
            if (HallRequest.GetInt(data, "result") == 0)
            {
                m_savedHeadFrame = HallRequest.GetInt(data, "headFrame");
            }
            TSingleton<UserData>.GetInstance().ShapeFrameData.UsingHeadFrame.Value = m_savedHeadFrame;
        }

        public void Dispose()
        {
            HallRequest.Unlisten(MSG_FRAME_SETTING, _OnFrameSetting);
            HallRequest.Unlisten(MSG_SAVE_FRAME_SETTING, _OnSaveResult);
        }
    }
}
