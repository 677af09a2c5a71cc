/*
 * Offline hall state. Before entry it switches the remote manager to offline and ends OB
 * recording. When coming back from COMBAT_VIEW, it also compares the local clock against server
 * time. Entry shows OffLineMenuPanel; exit hides it, along with the offline PVE room panel when
 * that panel exists.
 */
namespace selneRo.Project.UIScript
{
    using PlayerUIManager;
    using System;
    using UnityEngine;
    using selneRo;
    using selneRo.GameLogic.GameStrategy;
    using selneRo.Project.Assets.Scripts.DataManager;
    using selneRo.Project.Assets.Scripts.GameStates;
    using selneRo.Project.Assets.Scripts.OB;
    using selneRo.Project.Assets.Scripts.RemoteScript;
    using cybeZo;

    public class OffLineHallView : GameBaseState
    {
        public override GameState StateType
        {
            get { return GameState.OFFLINE_HALLVIEW; }
        }

        public override void OnPreEnter(GameState lastState)
        {
            // The offline flag is set before the base pre-entry hook runs.
            TSingleton<RemoteManager>.GetInstance().OffLine = true;
            base.OnPreEnter(lastState);
            if (lastState == GameState.COMBAT_VIEW)
            {
                // Math.Abs makes the check work in both directions. With server time 12:00 and
                // local time 12:07 or 11:53, the gap is 7 minutes, which is above 5, so an error
                // is logged with both times.
                long t = Math.Abs(ServerTime.CurServerTime.Ticks - DateTime.Now.Ticks);
                if (TimeSpan.FromTicks(t).TotalMinutes > 5.0)
                {
                    UnityEngine.Debug.LogError(string.Format("{0}{1},  {2}", UIHelper.getString(0x106), ServerTime.CurServerTime.ToString("yyyy HH:mm:ss"), DateTime.Now.ToString("yyyy HH:mm:ss")));
                }
            }
            // This runs on every pre-entry, whatever the previous state was.
            TSingleton<OBRecordSystem>.GetInstance().End();
        }

        public override void OnEnter(GameState lastState)
        {
            PlayerUIManager.UIManager.Instance.GetPanel<OffLineMenuPanel>(UIPrefabManager.UIDefine["OffLineMenuPanel"], true).Show();
		}

        public override void OnExit(GameState nextState)
        {
            PlayerUIManager.UIManager.Instance.GetPanel<OffLineMenuPanel>(UIPrefabManager.UIDefine["OffLineMenuPanel"], true).Hide();
            if (PlayerUIManager.UIManager.Instance.GetPanelWithType<OffLinePVERoomPanel>() != null)
            {
                PlayerUIManager.UIManager.Instance.GetPanelWithType<OffLinePVERoomPanel>().Hide();
			}
        }
    }
}
