/*
 * Runs the suggestion button: its red point follows UserSuggestSystem.HasNewNotice, and a click
 * switches to the Suggest state. Awake may show a settings warning to new players. On the first
 * LoginFinished after Awake, it unsubscribes and sends the current frame-lock and model-quality
 * settings to UserSettingManager.
 */
using UnityEngine;
using selneRo.GameLogic.Others.UserSuggestSystem;
using cybeZo;
using selneRo.Project.Assets.Scripts.DataManager;
using selneRo.Project.Assets.Scripts.GameStates;
using selneRo.GameLogic.UILogic;
using selneRo.GameLogic.Others;
using selneRo.GameLogic.UserSetting;

namespace selneRo.Project.UIScript
{
    public class UserSuggestBtn : MonoBehaviour
    {
        public GameObject objRedPoint;

        void Awake()
        {
            var xui = GetComponent<XDataUserSuggestBtn>();
            if (xui != null)
            {
                enabled = xui.enabled;
                objRedPoint = xui.objRedPoint;
            }

            TSingleton<UserSuggestSystem>.GetInstance().HasNewNotice.AddListener(OnNewNoticeRedPointChanged);

            TSingleton<UILogicManager>.GetInstance().AddEventListener(UILogicEventDefine.EUILogicEvent.LoginFinished, OnNotifyLoginFinished);

            //新用户设置档位警示
            WarnNewPlayerSetting();
        }

        void OnDestroy()
        {
            TSingleton<UserSuggestSystem>.GetInstance().HasNewNotice.RemoveListener(OnNewNoticeRedPointChanged);

            TSingleton<UILogicManager>.GetInstance().RemoveEventListener(UILogicEventDefine.EUILogicEvent.LoginFinished, OnNotifyLoginFinished);
        }

        void OnClick()
        {
            OnClickSuggest();
        }

        void OnClickSuggest()
        {
            TSingleton<GameStateManager>.GetInstance().ChangeState(GameState.Suggest);
        }

        void OnNewNoticeRedPointChanged(bool cur, bool last)
        {
            if (objRedPoint)
            {
                objRedPoint.SetActive(cur);
            }
        }

        void OnNotifyLoginFinished(object param)
        {
            TSingleton<UILogicManager>.GetInstance().RemoveEventListener(UILogicEventDefine.EUILogicEvent.LoginFinished, OnNotifyLoginFinished);

            RequestSetting();
        }

        void WarnNewPlayerSetting()
        {
            // The battle limit comes from UILuaManager, with 6 as the default. The warning needs
            // an exact match, so with 6 it appears at 6 battles but not at 5 or 7, and it appears
            // each time Awake runs then.
            var battleTimeLimit = TSingleton<UILuaManager>.GetInstance().GetParam(UILuaManager.Param_NewPlayerWarnSettingBattleTime, 6);
            if (TSingleton<UserData>.GetInstance().charBattleTimes == battleTimeLimit)
            {
                var panel = PlayerUIManager.UIManager.Instance.GetPanel<MessageOKPanel>(UIPrefabManager.UIDefine["MessageOKPanel"], true);
                panel.ShowMessage(UIStringHelper.GetUIStringInfo(4143), MessageTipType.Default);
            }
        }

        /// <summary>
        /// LockFrame is sent as 1 only when the setting equals 1; any other value becomes 0. Model
        /// quality is cast straight to byte. Both are stored through UpdateSetting before
        /// RequestSetting is called.
        /// </summary>
        void RequestSetting()
        {
            // 自动锁帧
            var lockFrame = (byte)(TSingleton<SystemSettingManager>.GetInstance().GetSettingValue(SettingDefine.LockFrame) != 1 ? 0 : 1);

            // 模型质量
            var modelQuality = (byte)TSingleton<SystemSettingManager>.GetInstance().GetSettingValue(SettingDefine.ModelQuality);

            TSingleton<UserSettingManager>.GetInstance().UpdateSetting(2, lockFrame, modelQuality);
            TSingleton<UserSettingManager>.GetInstance().RequestSetting();
        }
    }
}
