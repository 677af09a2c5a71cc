/*
 * On Start, asks CreateManager to fill this object with icons built from prefabName, starting at
 * startPoint and stepping by intervelPoint.
 */
using UnityEngine;
using selneRo;
using cybeZo;

namespace selneRo.Project.Assets.Scripts.CreatMasterScript
{
    public class InitHeroIconList : MonoBehaviour
    {
        
        public GameObject prefabName;
        /// <summary>
        /// 开始坐标
        /// </summary>
        public Vector3 startPoint;
        /// <summary>
        /// 增量坐标（两个Icon之间的间隔坐标）
        /// </summary>
        public Vector3 intervelPoint;


        void Start()
        {
            CreateManager.GetInstance().InitHeroIconList(this.gameObject,prefabName,startPoint,intervelPoint);
        }

    }
}
