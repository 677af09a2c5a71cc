/*
 * Holds an icon and two count labels for a charge award entry, and registers them with
 * CodeUpdateManager by type name on Awake.
 */
using UnityEngine;

public class XDataChargeAwardItem : MonoBehaviour
{
    public UILabel ChargeNum;
    public UILabel TalentStoneNum;
    public UITexture TexIcon;

    // Use this for initialization
    void Awake()
    {
        SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(GetType().Name, gameObject);
    }
}
