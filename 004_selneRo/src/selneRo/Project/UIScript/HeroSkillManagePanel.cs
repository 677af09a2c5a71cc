/*
 * Hero skill screen panel: Awake copies only the enabled flag from XDataHeroSkillManagePanel
 * before base.Awake, and the other overrides either pass straight to the base class or do nothing.
 */
using UnityEngine;
using galvaTra;
using ProtoTable;
using PlayerUIManager;
using cybeZo;
using selneRo.GameLogic.GameHallLogic.HeroManagePage;
using selneRo.DataManager.UI;
using selneRo.Project.Assets.Scripts.DataManager.Actor;
using selneRo.Project.Assets.Scripts.DataManager;
using selneRo.Project.Assets.Scripts.UIDataManager;
using selneRo.Project.Assets.Scripts.GameStates;
using UnityEngine.Events;
using galvaTra.Audio;

namespace selneRo.Project.UIScript
{
    public class HeroSkillManagePanel : NGUIBasePanel
    {
        public override void Show()
        {
            base.Show();
        }

        public override bool Hide()
        {
            return base.Hide();
        }

        protected override void Awake()
        {
            // 主菜单面板中的
            var script = GetComponent<XDataHeroSkillManagePanel>();
            if (script != null)
            {
                this.enabled = script.enabled;
            }

			base.Awake();
        }

        /// <summary>
        /// Overridden with an empty body and without calling base, so any setup in the base
        /// Initialize does not run for this panel.
        /// </summary>
        protected override void Initialize()
        {
        }

        private void InitComponent()
        {
        }
        
        protected override void OnDestroy()
        {
            base.OnDestroy();
        }
    }
}
