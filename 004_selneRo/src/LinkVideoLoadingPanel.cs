/*
 * Shows a panel with a quit button; pressing it, or Escape when the platform manager reports
 * back-key support for this instance, calls End on the record system and hides the panel.
 * ShowPanel registers back-key checking under this instance ID, and HidePanel resets it.
 */
using UnityEngine;
using selneRo.GameLogic.UILogic;
using selneRo.Project.Assets.Scripts.OB;
using selneRo.Project.Assets.Scripts.DataManager;
using cybeZo;

public class LinkVideoLoadingPanel : MonoBehaviour
{
    private GameObject m_quitButton;

    private void Awake()
    {
        XDataLinkVideoLoadingPanel xdata = transform.GetComponent<XDataLinkVideoLoadingPanel>();
        m_quitButton = xdata.m_QuitButton;

        UIEventListener.Get(m_quitButton).onClick = onclickQuit;
    }

    private void onclickQuit(GameObject go)
    {
        TSingleton<OBRecordSystem>.GetInstance().End();
        HidePanel();
    }

    public void ShowPanel()
    {
        gameObject.SetActive(true);
		ThirdPtfMgr.Instance.SetCheckKeyBack(GetInstanceID(), gameObject.name);
    }

    public void Update()
    {
        // The back-key check comes first, so Escape is ignored unless ShowPanel registered this
        // instance.
        if (ThirdPtfMgr.Instance.IsSupportKeyBack(GetInstanceID()) && Input.GetKeyUp(KeyCode.Escape))
        {
            // back
            onclickQuit(null);
        }
    }
    public void HidePanel()
    {
        gameObject.SetActive(false);
		ThirdPtfMgr.Instance.ResetKeyCheckOnly(GetInstanceID(), gameObject.name);
    }
}
