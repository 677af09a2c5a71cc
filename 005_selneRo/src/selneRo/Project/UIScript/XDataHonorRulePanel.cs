/*
 * Honor rule panel holding an icon texture and a name label; the constructor only chains to base,
 * and Awake registers the GameObject with CodeUpdateManager using the namespace-free class name.
 */
using UnityEngine;
namespace selneRo.Project.UIScript
{
    public class XDataHonorRulePanel : XDataNGUIBasePanel
    {
        ///<summary>
        ///头像
        ///</summary>
        public UITexture Icon;
        ///<summary>
        ///名字
        ///</summary>
        public UILabel Name;

        public XDataHonorRulePanel() : base()
        {
            
        }

        private void Awake()
        {
            SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(this.GetType().Name, gameObject);
        }

        // Use this for initialization
        void Start()
        {
        }
    }
}
