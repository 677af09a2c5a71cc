/*
 * Button that puts a random name from RandomNameManager into the name input and stores it in
 * CreateManager.userName; Awake copies enabled and the input reference from an attached data
 * component.
 */
using UnityEngine;
using selneRo;
using cybeZo;
using selneRo.Project.UIScript;

namespace selneRo.Project.Assets.Scripts.CreatMasterScript
{
    public class RandomName : MonoBehaviour
    {

        /// <summary>
        /// 名字输入控件
        /// </summary>
        public UIInput _nameInput;

        void OnClick()
        {
            // Without an input, the click only logs an error and the stored name stays as it was.
            if (_nameInput == null)
            {
                Debug.LogError("RandomName: _nameInput is undefined!");
                return;
            }
            // 随机生成一个名字
            _nameInput.value = RandomNameManager.GetInstance().GetRandName();
            // 保存名字
            CreateManager.userName = _nameInput.value;
         
           
        }

        void Awake()
        {
            XDataRandomName data = GetComponent<XDataRandomName>();
            if (data != null)
            {
                enabled = data.enabled;
                _nameInput = data._nameInput;
            }
        }
    }
}
