using UnityEngine;

namespace selneRo.Project.UIScript
{
    /// <summary>
    /// The treasure button's placeholder: it binds the button's logic (TreasureBtn, which opens the treasure page).
    /// </summary>
    public class XDataTreasureBtn : MonoBehaviour
    {
        void Awake()
        {
            SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(GetType().Name, gameObject);
        }
    }
}
