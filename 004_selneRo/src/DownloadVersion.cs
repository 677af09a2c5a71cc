/*
 * Shows up to two download buttons on the battle end screen and opens MessageDownPanel when either
 * is clicked. Awake takes both button objects from XDataDownloadVersion and binds one handler to
 * each. It then hides both and reveals each one only when BaseBattleEnd reports a download URL and
 * allows that version.
 */
using selneRo.Project.Assets.Scripts.DataManager;
using UnityEngine;

public class DownloadVersion : MonoBehaviour
{
    private GameObject mHD;
    private GameObject mSimple;

    void Awake()
    {
        XDataDownloadVersion datas = this.GetComponent<XDataDownloadVersion>();
        if (datas != null)
        {
            this.enabled = datas.enabled;
            mHD = datas.hd;
            mSimple = datas.simple;
        }

        Init();
    }

	void Init()
	{
        if (mHD)
            UIEventListener.Get(mHD).onClick = OnClickDown;
        if (mSimple)
            UIEventListener.Get(mSimple).onClick = OnClickDown;
        InitWhenShow();
	}

    void InitWhenShow()
    {
        NGUITools.SetActive(mHD, false);
        NGUITools.SetActive(mSimple, false);
        if (BaseBattleEnd.IsEmptyDownVersionUrl()) return;

        if (BaseBattleEnd.CouldDownHDVersion()) NGUITools.SetActive(mHD, true);
        if (BaseBattleEnd.CouldDownSimpleVersion()) NGUITools.SetActive(mSimple, true);
    }

    void OnClickDown(GameObject go)
    {
        ShowMessageDownPanel();
    }

    void ShowMessageDownPanel()
    {
        // An empty NormalVersionUrl makes a click do nothing.
        if (string.IsNullOrEmpty(cybeZo.TSingleton<ServerInfoManager>.GetInstance().NormalVersionUrl))
        {
            return;
        }
        PlayerUIManager.UIManager.Instance.GetPanel<MessageDownPanel>("UIPrefab/MessageDownPanel").Show();
    }
}
