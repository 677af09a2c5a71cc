using UnityEngine;

/// <summary>
/// Holds an award type, a result type, an icon, an intro label and a frame, and binds to
/// CodeUpdateManager on Awake.
/// </summary>
public class XDataTreasureAwardItemType : MonoBehaviour {
    /// <summary>
    /// The defaults are Other and ManyAward until the Inspector sets these fields.
    /// </summary>
    public TreasureAwardType CurrentType = TreasureAwardType.Other;
    public TreasureResultType CurrentResultType = TreasureResultType.ManyAward;
    
    public UIWidget Icon;
    public UILabel Intro;
    public UITexture Frame;

    void Awake()
    {
        SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(this.GetType().Name, this.gameObject);
    }
}
