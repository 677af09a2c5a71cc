/*
 * Runs a notice panel whose single button, at "Animation/Content/BuyButton", only closes it. Awake
 * copies the enabled flag from a companion XDataCheckPowerPanel, wires the button once, guarded by
 * bInit, and then calls base.Awake. Show and Hide just pass through to the base panel.
 */
using UnityEngine;

using selneRo.GameLogic.UILogic;
using cybeZo;

using selneRo.GameLogic.Others.PowerSystem;
using selneRo.Project.Assets.Scripts.DataManager;
using selneRo.Project.Assets.Scripts.LevelScript.LevelConfig;

namespace selneRo.Project.UIScript
{
    //*检查体力不足的面板
    public class CheckPowerPanel : NGUIBasePanel
    {
        /// <summary>
        /// Set by _Init so that the button wiring is not repeated.
        /// </summary>
        bool bInit = false;

        protected override void Awake()
        {
            XDataCheckPowerPanel xDataPanel = this.GetComponent<XDataCheckPowerPanel>();
            if (xDataPanel != null)
            {
                enabled = xDataPanel.enabled;
            }
            if (!bInit)
            {
                _Init();
            }

            base.Awake();
        }

        public override void Show()
        {
            base.Show();
        }

        public override bool Hide()
        {
            return base.Hide();
        }

        void _Init()
        {
            _InitComponet();

            bInit = true;
        }

        void _InitComponet()
        {
            Transform rootTrans = transform;
            GameObject goOK = rootTrans.Find("Animation/Content/BuyButton").gameObject;
            if (goOK != null)
            {
                UIEventListener.Get(goOK).onClick = _OnClickOK;
            }
        }

        /// <summary>
        /// Closing is the button's only action; no purchase or other request is made here.
        /// </summary>
        void _OnClickOK(GameObject go)
        {
            Hide();
        }
    }
}
