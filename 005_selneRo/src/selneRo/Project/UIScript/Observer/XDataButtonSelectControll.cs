/*
 * A plain holder for selected and unselected flag objects; it has no Awake and no binding.
 */
using UnityEngine;

namespace selneRo.Project.UIScript.Observer
{
    public class XDataButtonSelectControll : MonoBehaviour
    {
        public GameObject obj_ButtonSelectFlag;

        public GameObject obj_ButtonUnSelectFlag;
    }
}
