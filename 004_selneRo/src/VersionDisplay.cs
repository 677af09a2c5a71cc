/*
 * Shows a version string on a label and records when the app's major version goes up. Awake copies
 * the enabled flag and the label from a sibling XDataVersionDisplay, and Start then writes "app
 * version.update-list version" to that label. UpdateBigVersion compares the version saved in
 * PlayerPrefs with the running one.
 */
using UnityEngine;

public class VersionDisplay : MonoBehaviour
{
    UILabel lbVersion = null;

    void Awake()
    {
        XDataVersionDisplay version = this.GetComponent<XDataVersionDisplay>();
        if (version != null)
        {
            // A disabled MonoBehaviour gets no Start call, so while the data component is off no
            // label text is written.
            this.enabled = version.enabled;
            this.lbVersion = version.lbVersion;
        }
    }

    void Start()
    {
        this.ShowVersionInfo();
    }

    //显示版本号
    public void ShowVersionInfo()
    {
        if (this.lbVersion != null)
        {
            this.lbVersion.text = string.Format("{0}.{1}", GetVersion(), GetResource());
        }
    }

    public static string GetVersion()
    {
        return Device.getVersion();
    }

    public int GetResource()
    {
        return Singleton<Assets.GameScripts.Others.GameUpdateSystem>.GetInstance().CurUpdateListVer;
    }

    public static void UpdateBigVersion()
    {
        string deviceVersion = UnityEngine.PlayerPrefs.GetString(selneRo.Project.Assets.Scripts.DataManager.GlobalDefine.GameDeviceVersion, string.Empty);
        int deviceBigVer = UIHelper.GetClientBigVersion(deviceVersion);
        int gameBigVer = UIHelper.GetClientBigVersion(GetVersion());

        // Only a strictly larger major version overwrites the stored value and opens the warning,
        // so the warning opens once for each rise.
        if (gameBigVer > deviceBigVer)
        {
            UnityEngine.PlayerPrefs.SetString(selneRo.Project.Assets.Scripts.DataManager.GlobalDefine.GameDeviceVersion, GetVersion());
            cybeZo.TSingleton<selneRo.GameLogic.Others.PackageSystem.PackageSystem>.GetInstance().operatorActivityMgr.OpenActiveProfileWarn();
        }
    }
}
