/*
 * Stores a label, three timing values and a roll style that defaults to SameTimeRollAndTurnStop.
 * In Awake it binds its game object to CodeUpdateManager under its runtime class name, here
 * "XDataNumberRollEffect".
 */
using UnityEngine;
using selneRo.Project.UIScript;

public class XDataNumberRollEffect : MonoBehaviour
{
    public UILabel LabelNum;
    public float StartTime = 0.6f;
    public float DigitDeltaTime = 0.3f;
    public float RollDeltaTime = 0.01f;

    public enum RollEffectType
    {
        UnitRoll,// 单位滚动
        SameTimeRollAndTurnStop, //同时开始滚动并逐步停留到终值
    }

    public RollEffectType RollType = RollEffectType.SameTimeRollAndTurnStop;

    void Awake ()
    {
        SingletonMonoBehavior<CodeUpdateManager>.Instance.bind (this.GetType ().Name, this.gameObject);
    }
    // Use this for initialization
    void Start()
    {
    }
}
