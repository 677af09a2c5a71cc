using UnityEngine;

/// <summary>
/// Holds a reward root Transform and binds to CodeUpdateManager by type name on Awake.
/// </summary>
public class XDataTeachFinishRewardPanel : XDataNGUIBasePanel
{
    public Transform RewardRoot;

    void Awake()
    {
        SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(this.GetType().Name, this.gameObject);
    }
}
