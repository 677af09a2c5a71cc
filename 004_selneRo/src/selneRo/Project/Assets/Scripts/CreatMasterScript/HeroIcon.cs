/*
 * Selectable hero icon on the character-creation screen. Assigning charData sets the sprite name.
 * A click broadcasts ChangeSkin, with this icon's object, to every component under the object
 * named iconList, so the clicked icon becomes selected and writes its id to
 * CreateManager.iconIndex, and any other selected icon is deselected. setbg shows the light
 * background when selected and the normal one otherwise.
 */
using UnityEngine;
using selneRo;
using cybeZo;
using selneRo.Project.Assets.Scripts.DataManager.Char;

namespace selneRo.Project.Assets.Scripts.CreatMasterScript
{
    public class HeroIcon : MonoBehaviour
    {
        private CharData _charData;
        /// <summary>
        /// 头像数据字段
        /// </summary>
        public CharData charData
        {
            get { return _charData; }
            // The setter refreshes the sprite at once, so icon must already be assigned when
            // charData is set.
            set { _charData = value; initValue(); }
        }


        /// <summary>
        /// Icon
        /// </summary>
        public UISprite icon;
        /// <summary>
        /// normalbg
        /// </summary>
        public GameObject normalObject;
        /// <summary>
        /// lightbg
        /// </summary>
        public GameObject lightObject;
        /// <summary>
        /// 当前是否选中控制字段
        /// </summary>
        private bool isClick = false;

        void Awake()
        {
            XDataHeroIcon data = GetComponent<XDataHeroIcon>();
            if (data != null)
            {
                enabled = data.enabled;
                icon = data.icon;
                normalObject = data.normalObject;
                lightObject = data.lightObject;
            }
            // Awake shows the normal background, since every icon starts unselected.
            setbg();

        }


        private void initValue()
        {
            // A null charData leaves the sprite unchanged.
            if (_charData != null)
            {
                icon.spriteName = _charData.icon;
            }
        }

        /// <summary>
        /// 改变背景
        /// </summary>
        /// <param name="obj">正在改变的obj游戏对象</param>
        public void ChangeSkin(GameObject obj)
        {
            // State changes only on a transition: clicking the already selected icon, or
            // deselecting one that isn't selected, does nothing.
            if (obj == this.gameObject)
            {
                if (isClick == false)
                {
                    isClick = true;
                    // charData must be set by the time an icon is selected, since its id is read
                    // here.
                    CreateManager.iconIndex = charData.id;
                    setbg();
                   
                }
            }
            else
            {
                if (isClick == true)
                {
                    isClick = false;
                    setbg();
                    
                }
            }
            return;
        }

        /// <summary>
        /// 设置背景
        /// </summary>
        private void setbg()
        {
            lightObject.SetActive(isClick);
            normalObject.SetActive(!isClick);
        }
    
        /// <summary>
        ///  点击时触发
        /// </summary>
        void OnClick()
        {
            // Icons must be children of an object named iconList for the broadcast to reach them,
            // so InitHeroIconList has to sit on that object.
            GameObject.Find("iconList").BroadcastMessage("ChangeSkin", this.gameObject);
        }

    }
}
