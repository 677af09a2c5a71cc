/*
 * Holds an array of content labels and binds its GameObject to CodeUpdateManager in Awake under
 * its runtime type name.
 */
using UnityEngine;

namespace selneRo.Project.UIScript
{
    public class XDataInscriptionPageAttrTotal : MonoBehaviour
    {
        public UILabel[] UIContents;
        private void Awake()
        {
            SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(GetType().Name, gameObject);
        }
        void Start()
        {

        }
    }
}
