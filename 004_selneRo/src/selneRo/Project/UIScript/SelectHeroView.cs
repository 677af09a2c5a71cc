/*
 * Hero selection state for SELECT_HERO_VIEW. Entry requests the prepare-battle key list when it is
 * empty, hides the loading and login notice panels, and resets the first selected skin slot. It
 * then shows the panel that fits the combat map mode: BanSelHeroPanel for real 1v1 or 5v5, and
 * SelectHeroPanel otherwise. Update passes each frame on to SelectHeroSystem, and exit hides
 * whichever selection panels are showing.
 */
namespace selneRo.Project.UIScript
{
    using PlayerUIManager;
    using UnityEngine;
    using selneRo.GameLogic.GameHallLogic.SelectHero;
    using selneRo.Project.Assets.Scripts.DataManager;
    using selneRo.Project.Assets.Scripts.DataManager.Combat;
    using selneRo.Project.Assets.Scripts.GameStates;
    using selneRo.Project.Assets.Scripts.OB;
    using galvaTra.Audio;
    using cybeZo;

    public class SelectHeroView : GameBaseState
    {
        public override GameState StateType
        {
            get { return GameState.SELECT_HERO_VIEW; }
        }

        public override void OnPreEnter(GameState lastState)
        {
            base.OnPreEnter(lastState);
            if (lastState != GameState.CHOSE_MODE_VIEW && lastState == GameState.HALL_VIEW)
            {
            }
        }

        public override void OnEnter(GameState lastState)
        {
            // The request goes out only when the key list is null or empty, so a filled list is
            // not fetched again.
            if ((TSingleton<PrepareBattleManager>.GetInstance().GetKeyList() == null) || (TSingleton<PrepareBattleManager>.GetInstance().GetKeyList().Count == 0))
            {
                TSingleton<PrepareBattleManager>.GetInstance().ReqPrepareBattleEquitmentList();
            }
            if ((TSingleton<PrepareBattleManager>.GetInstance().GetKeyList() == null) || (TSingleton<PrepareBattleManager>.GetInstance().GetKeyList().Count == 0))
            {
                TSingleton<PrepareBattleManager>.GetInstance().ReqPrepareBattleEquitmentList();
            }
            PlayerUIManager.UIManager.Instance.GetPanel<LoadingPanel>(UIPrefabManager.UIDefine["LoadingPanel"], true).Hide();
            LoginNoticePanel panel = PlayerUIManager.UIManager.Instance.GetPanel<LoginNoticePanel>(UIPrefabManager.UIDefine["LoginNoticePrefab"], true);
            if (panel != null)
            {
                panel.Hide();
            }
            TSingleton<UserData>.GetInstance().selectedheroListskin[0] = 0;
            // Real 1v1 and real 5v5 both use BanSelHeroPanel, but each loads a different prefab
            // and plays a different background sound. Every other mode falls through to
            // SelectHeroPanel.
            if (TSingleton<CombatDataRemoteManager>.GetInstance().MapMode == CombatMapMode.Mode_1V1_Real)
            {
                PlayerUIManager.UIManager.Instance.GetPanel<BanSelHeroPanel>(UIPrefabManager.UIDefine["BanSelHeroPrefab"], true).Show();
                TSingleton<AudioController>.GetInstance().PlayBackSound(0x3f0);
            }
            else if (TSingleton<CombatDataRemoteManager>.GetInstance().MapMode == CombatMapMode.Mode_5V5_RealPe)
            {
                PlayerUIManager.UIManager.Instance.GetPanel<BanSelHeroPanel>(UIPrefabManager.UIDefine["BanSelHero5V5Prefab"], true).Show();
                TSingleton<AudioController>.GetInstance().PlayBackSound(0x3f4);
            }
            else
            {
                TSingleton<AudioController>.GetInstance().PlayBackSound(0x3ec);
                PlayerUIManager.UIManager.Instance.GetPanel<SelectHeroPanel>(UIPrefabManager.UIDefine["SelectHeroPanel"], true).Show();
                // In client playback, the recording system is told to seek to the battle right
                // after the panel is shown.
                if (TSingleton<OBRecordSystem>.GetInstance().CheckMode(OBRecordSystem.eRecordMode.clientPlayback))
                {
                    TSingleton<OBRecordSystem>.GetInstance().SeekToBattle();
                }
            }
            ThirdPtfMgr.Instance.HideToolBar();
        }

        public override void OnExit(GameState nextState)
        {
            base.OnExit(nextState);
            // When the next state is COMBAT_VIEW, the sound and toolbar are left as they are. Any
            // other next state plays the background sound again and shows the toolbar.
            if (nextState != GameState.COMBAT_VIEW)
            {
                TSingleton<AudioController>.GetInstance().PlayBackSound(0x3e9);
                ThirdPtfMgr.Instance.ShowToolBar(2, true);
            }
            // Each panel is hidden only if it exists and is showing, so panels that were never
            // opened are left alone.
            NGUIBasePanel panelWithType = PlayerUIManager.UIManager.Instance.GetPanelWithType<SelectHeroPanel>();
            if ((panelWithType != null) && panelWithType.IsShow)
            {
                panelWithType.Hide();
            }
            panelWithType = PlayerUIManager.UIManager.Instance.GetPanelWithType<BanSelHeroPanel>();
            if ((panelWithType != null) && panelWithType.IsShow)
            {
                panelWithType.Hide();
            }
            panelWithType = PlayerUIManager.UIManager.Instance.GetPanelWithType<BanHeroAvatarPanel>();
            if ((panelWithType != null) && panelWithType.IsShow)
            {
                panelWithType.Hide();
            }
        }

        public override void Update()
        {
            // The state's per-frame update is handed on to SelectHeroSystem.
            TSingleton<SelectHeroSystem>.GetInstance().Update();
        }
    }
}
