/*
 * Makes a group of tab-like options mutually exclusive. Clicking an option, or calling
 * SetSelected, broadcasts OnItemSelected with that option to every object under tagRoot, which
 * defaults to the parent. Each receiver compares the sender with itself and turns its selected
 * frame on or off. When disableAfterSelected is set, the chosen option's collider is disabled so
 * it cannot be clicked again, and the other options' colliders are re-enabled. Awake may load
 * settings from an XDataCommonTag_UI companion and falls back to this object's BoxCollider.
 */
using UnityEngine;

namespace selneRo.Project.UIScript
{
    /// <summary>
    /// 选项菜单
    /// </summary>
    public class CommonTag_UI : MonoBehaviour
    {
        /// <summary>
        /// 选项菜单的父节点
        /// </summary>
        public GameObject tagRoot;

        /// <summary>
        /// 选项选中时的外框
        /// </summary>
        public GameObject selectedBg;

        /// <summary>
        /// 选项碰撞体
        /// </summary>
        public BoxCollider boxCollider;


        /// <summary>
        /// 被选中是否取消按钮相应
        /// </summary>
        public bool disableAfterSelected = true;


        public void SetSelected()
        {
            _SetSelected();
        }

        void Awake()
        {
            XDataCommonTag_UI xData = GetComponent<XDataCommonTag_UI>();
            if (xData != null)
            {
                enabled = xData.enabled;
                tagRoot = xData.tagRoot;
                selectedBg = xData.selectedBg;
                boxCollider = xData.boxCollider;
                disableAfterSelected = xData.disableAfterSelected;
            }
            // Unity's implicit bool test also treats a destroyed collider as missing, so that case
            // uses the fallback too.
            if (!boxCollider)
            {
                boxCollider = GetComponent<BoxCollider>();
            }
        }

        void OnClick()
        {
            _SetSelected();
        }

        void _SetSelected()
        {
            if (tagRoot == null)
            {
                Transform parent_ = transform.parent;
                if (parent_ != null)
                {
                    tagRoot = parent_.gameObject;
                }
            }
            if (tagRoot != null)
            {
                // BroadcastMessage reaches tagRoot and all its descendants, including this option,
                // so the sender updates itself the same way as the others. DontRequireReceiver
                // ignores objects that have no handler.
                tagRoot.BroadcastMessage("OnItemSelected", this, SendMessageOptions.DontRequireReceiver);
            }
        }

        void OnItemSelected(CommonTag_UI selectedItem)
        {
            if (selectedItem == this)//我被选中
            {
                if (disableAfterSelected && boxCollider)
                {
                    boxCollider.enabled = false;
                }
                if (selectedBg != null)
                {
                    selectedBg.SetActive(true);
                }
            }
            else
            {
                if (disableAfterSelected && boxCollider)
                {
                    boxCollider.enabled = true;
                }
                if (selectedBg != null)
                {
                    selectedBg.SetActive(false);
                }
            }
        }

        /// <summary>
        /// Clears this option's selected look and restores its collider, without affecting the
        /// other options.
        /// </summary>
        void OnNotifyCancelSelect()
        {
            if (disableAfterSelected && boxCollider)
            {
                boxCollider.enabled = true;
            }
            if (selectedBg != null)
            {
                selectedBg.SetActive(false);
            }
        }
    }
}
