/*
 * Holds a tag's root, selected background, collider and a flag defaulting to true; Awake passes
 * its type name and object to CodeUpdateManager's bind.
 */
using UnityEngine;
namespace selneRo.Project.UIScript
{
    public class XDataCommonTag_UI : MonoBehaviour
    {
        public GameObject tagRoot; //标签的根节点
        public GameObject selectedBg;//标签选中时的背景图
        public BoxCollider boxCollider;//标签的碰撞盒
        public bool disableAfterSelected = true;

        void Awake()
        {
            SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(this.GetType().Name, this.gameObject);
        }

        // Use this for initialization
        void Start()
        {

        }
    }
}
