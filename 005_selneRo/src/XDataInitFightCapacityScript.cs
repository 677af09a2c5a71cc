using UnityEngine;

/// <summary>
/// Scene values of a fight-capacity row: its four labels. It registers under its class name.
/// </summary>
public class XDataInitFightCapacityScript : MonoBehaviour {
    void Awake()
    {
        SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(this.GetType().Name, gameObject);
    }
    public UILabel TypeName;
    public UILabel WinRate;
    public UILabel WinTimes;
    public UILabel LoseTimes;
}
