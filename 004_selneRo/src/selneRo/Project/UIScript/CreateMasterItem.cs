/*
 * Shows one selectable head icon in a list and highlights it when it is chosen. Awake takes its
 * texture and highlight references from an XDataCreateMasterItem component and finds the
 * bk_Choose2 child. An UpdateItemInfo overload sets the icon ID and texture, either from a
 * CharData or from a given texture. The OnItemSelected overloads then compare a selected object or
 * ID with this item to show or hide the highlight.
 */
using UnityEngine;

namespace selneRo.Project.UIScript
{
    using selneRo.Project.Assets.Scripts.DataManager.Char;
    using selneRo.Project.Assets.Scripts.UIDataManager;

    public class CreateMasterItem : MonoBehaviour
    {
        /// <summary>
        /// Stays -1 until an icon is assigned, because both UpdateItemInfo overloads leave it
        /// untouched on invalid input.
        /// </summary>
        private int _headIconId = -1;

        public UITexture userTexture;
        public GameObject highLight;
        public UISprite bkChoose2;

        public int HeadIconID 
        { 
            get 
            {
                return _headIconId; 
            } 
        }

        private void Awake() 
        {
            var dataComponent = GetComponent<XDataCreateMasterItem>();
            if (null != dataComponent)
            {
                this.enabled = dataComponent.enabled;
                userTexture = dataComponent.userTexture;
                highLight = dataComponent.highLight;
                // The bk_Choose2 child has to exist; its position is where the highlight is placed
                // on selection.
                bkChoose2 = this.transform.Find("bk_Choose2").GetComponent<UISprite>();
            }

            UIHelper.CheckComponent(userTexture);
            UIHelper.CheckComponent(highLight);
        }

        private void UpdateItemInfo(object data)
        {
            // Any data that is not a CharData, including null, leaves the item unchanged;
            // otherwise the texture is the default master icon for the character's id.
            var charInfo = data as CharData;
            if (null == charInfo)
            {
                return;
            }

            _headIconId = charInfo.id;
            userTexture.gameObject.SetActive(true);
            userTexture.mainTexture = TextureResMgr.Instance.GetDefaultMasterIcon(_headIconId);
        }


        public void UpdateItemInfo(int headIconID, Texture2D headIcon)
        {
            // A negative ID or a missing texture is ignored, so the item keeps its previous icon.
            if (headIconID < 0 || null == headIcon)
            {
                return;
            }

            userTexture.gameObject.SetActive(true);
            _headIconId = headIconID;
            userTexture.mainTexture = headIcon;
        }
        private void OnItemSelected(GameObject selectedItem)
        {
            if (null == highLight)
            {
                return;
            }

            // Highlights only when the selected object is this item and turns the highlight off
            // for any other selection, so at most one item among its peers stays lit.
            if (selectedItem == this.gameObject)
            {
                if (!highLight.activeSelf)
                {
                    highLight.SetActive(true);
                    highLight.GetComponent<Transform>().position = bkChoose2.GetComponent<Transform>().position;
                }
            }				
            else
            {
                if (highLight.activeSelf)
                {
                    highLight.SetActive(false);
                }
            }
        }

        private void OnItemSelected(int headIconID)
        {
            if (null == highLight)
            {
                return;
            }

            // The same rule as the overload above, keyed by icon ID; an item still holding -1
            // lights up only if -1 is passed.
            if (headIconID == HeadIconID)
            {
                if (!highLight.activeSelf)
                {
                    highLight.SetActive(true);
                    highLight.GetComponent<Transform>().position = bkChoose2.GetComponent<Transform>().position;
                }
            }				
            else
            {
                if (highLight.activeSelf)
                {
                    highLight.SetActive(false);
                }
            }
        }
    }
}
