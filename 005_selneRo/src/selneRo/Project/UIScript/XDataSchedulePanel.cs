/*
 * Holds the playback schedule UI: current and total time labels, a speed label, a pause icon, and
 * buttons for speed up, speed down, rewind, fast forward and pause, plus a progress slider. It
 * binds its type name on Awake.
 */
using UnityEngine;

namespace selneRo.Project.UIScript
{
    public class XDataSchedulePanel : MonoBehaviour
    {
        void Awake()
        {
            SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(this.GetType().Name, gameObject);
        }
        public UILabel CurrentTime;
        public UILabel AllTime;
        public UILabel Speed;

        public UISprite m_pasueIcon;
        //speed up 按钮
        public GameObject AddSpeedButton;
        //speed down 按钮
        public GameObject SubSpeedButton;
        //快退按钮
        public GameObject Fastbackward;
        //快进按钮
        public GameObject ForgeAhead;
        //暂停按钮
        public GameObject PauseButton;

        /// <summary>
        /// A UISlider, unlike m_pasueIcon above, which is a UISprite.
        /// </summary>
        public UISlider m_progress;
    }
}
