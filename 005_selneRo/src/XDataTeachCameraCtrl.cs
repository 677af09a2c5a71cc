using UnityEngine;

/// <summary>
/// Holds two audio IDs and binds to CodeUpdateManager by type name on Awake.
/// </summary>
public class XDataTeachCameraCtrl : MonoBehaviour
{
    public int BaseAudioID;
    public int TowerAudioID;

    void Awake()
    {
        SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(this.GetType().Name, this.gameObject);
    }
}
