/*
 * Alert dialog button: clicking reports to AlertManager whether this is the confirm button; Awake
 * copies enabled and isYes from an attached data component.
 */
using UnityEngine;
using selneRo;
using cybeZo;

namespace selneRo.Project.Assets.Scripts.AlertScript
{
    public class AlertBtnScript : MonoBehaviour
    {
        public bool isYes;
        void OnClick()
        {
            AlertManager.GetInstance().onClick(isYes);
        }


        void Awake()
        {
            XDataAlertBtnScript data = GetComponent<XDataAlertBtnScript>();
            if (data != null)
            {
                enabled = data.enabled;
                isYes = data.isYes;
            }
        }
    }
}
