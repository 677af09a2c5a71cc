using UnityEngine;

namespace selneRo.Project.UIScript
{
    /// <summary>
    /// 描述： 自动适配外边框资源
    /// </summary>
    public class XDataAutoFitFrame : MonoBehaviour
    {
        //内容替换实体
        public Transform variableContent;
        //外部widget
        public UIWidget outFrame;
        //宽--边框,自适配算法：本质是尺寸的相对偏移计算
        public float border_width;
        //高--边框
        public float border_height;
        /// <summary>
        /// Registers under the runtime type name. Renaming the class changes the key this object is
        /// bound under.
        /// </summary>
        void Awake()
        {
            // The CodeUpdateManager singleton must be available when this Awake runs.
            SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(this.GetType().Name, this.gameObject);
        }

        // Use this for initialization
        void Start()
        {

        }
    }
}
