/*
 * Holds the description label, select flag and icon sprite for a step entry, and binds them to
 * CodeUpdateManager in Awake under the simple type name.
 */
using UnityEngine;

namespace selneRo.Project.UIScript.Observer
{
    public class XDataTourmentStepItem : MonoBehaviour
    {
        public UILabel Lab_TourmentStepDesc;

        public GameObject obj_SelectFlag;

        public UISprite labIcon;

        // Use this for initialization
        void Awake()
        {
            SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(GetType().Name, gameObject);
        }
    }
}
