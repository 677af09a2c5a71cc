/*
 * Keeps CreateManager.userName in step with the UIInput on this object. Start fills the field with
 * a random name and stores it, and each OnInput stores the current text again. NameText wraps the
 * input's value, logging an error and returning an empty string or skipping the write when no
 * input was found.
 */
using UnityEngine;
using selneRo;
using cybeZo;
using selneRo.Project.UIScript;

namespace selneRo.Project.Assets.Scripts.CreatMasterScript
{
    public class RoleNameInput : MonoBehaviour
    {
        /// <summary>
        /// 名字输入控件
        /// </summary>
        private UIInput nameInput;
        
        void Start()
        {
            // The input is looked up before NameText is used; a missing component makes Start
            // store an empty name.
            nameInput = this.gameObject.GetComponent<UIInput>();
            // 显示随机名字
            NameText = RandomNameManager.GetInstance().GetRandName();
            // 保存名字
            CreateManager.userName = NameText;
        }

        void OnInput()
        {
            // 保存名字
            CreateManager.userName = NameText;
        }

        /// <summary>
        /// get、set  名字字符串
        /// </summary>
        string NameText
        {
            get
            {
                if (nameInput == null)
                {
                    Debug.LogError("RoleNameInput: nameInput is undefined!");
                    return string.Empty;
                }
                return nameInput.value;
            }
            set
            {
                if (nameInput == null)
                {
                    Debug.LogError("RoleNameInput: nameInput is undefined!");
                    return;
                }
                nameInput.value = value;
            }
        }
        

    }
}
