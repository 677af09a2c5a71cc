/*
 * Head frame entry with a check mark, frame texture and an effect object; Awake binds its
 * GameObject to CodeUpdateManager by type name.
 */
using UnityEngine;
using selneRo;

namespace selneRo.Project.UIScript
{
    public class XDataShapeFrameItem : MonoBehaviour
    {
        public GameObject objCheckMark;
        public UITexture texHeadFrame;
        //头像框特效
        public GameObject objFrameEffect = null;

        void Awake()
        {
            SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(this.GetType().Name, gameObject);
        }
    }
}
