/*
 * Scales a UIGrid's cell width to the screen's aspect ratio and re-lays out the grid. In the
 * editor it does this every frame; in play mode it does it once on Start and again on each
 * UICamera.onScreenResize event. It subscribes to that event in Awake and unsubscribes in
 * OnDestroy.
 */
using UnityEngine;

namespace selneRo.Project.UIScript
{
    [ExecuteInEditMode]
    public class StorePanelScreenAdapter : MonoBehaviour
    {
        private const float DefaultScreenSizeRatio = 1.5f;
        private const float DefaultGridWidth = 230;
        public UIGrid uiGrid;

        /// <summary>
        /// An XDataStorePanelScreenAdapter on the same object overrides the inspector values; the
        /// resize handler stays subscribed even while this component is disabled.
        /// </summary>
        void Awake()
        {
            var xData = GetComponent<XDataStorePanelScreenAdapter>();
            if(null != xData)
            {
                this.enabled = xData.enabled;
                uiGrid = xData.uiGrid;
            }

            UIHelper.CheckComponent(uiGrid);

            UICamera.onScreenResize += ScreenSizeChanged;
        }

        void OnDestroy()
        {
            UICamera.onScreenResize -= ScreenSizeChanged;
        }

        void ScreenSizeChanged()
        {
            AdjustScreenSize();
        }

        void Start()
        {
            AdjustScreenSize();
        }

        void Update()
        {
            // In play mode the first Update turns the component off, so per-frame adjusting only
            // happens in edit mode and runtime changes come through the resize event.
            if(Application.isPlaying)
            {
                this.enabled = false;
                return;
            }
            AdjustScreenSize();
        }

        void AdjustScreenSize()
        {
            if(null == uiGrid)
            {
                return;
            }

            var screenSizeRatio = (float)Screen.width/Screen.height;

            // Width is 230 at a 1.5 ratio and grows in proportion; for example, 1920x1080 gives
            // 1.777, so 230 * 1.777 / 1.5 ≈ 272.6.
            uiGrid.cellWidth = DefaultGridWidth*screenSizeRatio/DefaultScreenSizeRatio;

            uiGrid.Reposition();
        }
    }
}
