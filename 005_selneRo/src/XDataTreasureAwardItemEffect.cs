using UnityEngine;

/// <summary>
/// Holds three quality effect objects and an icon root Transform, and binds to CodeUpdateManager by
/// type name on Awake.
/// </summary>
public class XDataTreasureAwardItemEffect : MonoBehaviour {
    public GameObject Quality5;
    public GameObject Quality4;
    public GameObject Quality3;

    //图标的位置
    public Transform AwardItemRoot;
    void Awake()
    {
        SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(this.GetType().Name, this.gameObject);
    }
}
