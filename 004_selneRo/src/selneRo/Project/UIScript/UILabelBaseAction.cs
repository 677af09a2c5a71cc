/*
 * Base for label behaviours. GetAction finds or adds the requested action on the label's
 * GameObject and binds that label as ContextLabel, the only way ContextLabel gets set.
 */
namespace selneRo.Project.UIScript
{
    using UnityEngine;

    public abstract class UILabelBaseAction : MonoBehaviour
    {
        //需要改变(自动播放不同文字效果)的文本
        private UILabel _contextLabel;

        public UILabel ContextLabel
        {
            get { return _contextLabel; }
        }

        private void SetContext(UILabel context)
        {
            _contextLabel = context;
        }

        public static T GetAction<T>(UILabel label) where T : UILabelBaseAction
        {
            T action = label.gameObject.GetComponent<T>();
            if (action == null)
            {
                action = label.gameObject.AddComponent<T>();
            }

            if (action != null)
            {
                action.SetContext(label);
            }
            return action;
        }
    }
}
