/*
 * Holds an Input reference described as the created character's name; its OnClick body is empty.
 */
using UnityEngine;
using selneRo;
using cybeZo;
using selneRo.Project.Assets.Scripts.LevelScript.LevelConfig;


namespace selneRo.Project.Assets.Scripts.CreatMasterScript
{
    public class CreatMaster : MonoBehaviour
    {
        /// <summary>
        /// 玩家创建角色的名称
        /// </summary>
      
        public Input nameInput;
        void OnClick()
        {
         
        }
    }
}
