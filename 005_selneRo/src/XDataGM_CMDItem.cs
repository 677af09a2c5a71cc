using UnityEngine;

/// <summary>
/// Scene values of one GM command row: the command and its result. It registers under its class name.
/// </summary>
public class XDataGM_CMDItem : MonoBehaviour {
    void Awake()
    {
        SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(this.GetType().Name, gameObject);
    }
    public UILabel cmd;
    public UILabel result;
}
