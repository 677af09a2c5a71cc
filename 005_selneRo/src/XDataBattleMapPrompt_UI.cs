/*
 * Holds two integer audio fields, red and blue attack and defend widgets, an alarm object and
 * effect widgets, and registers its class name on Awake.
 */
using UnityEngine;

public class XDataBattleMapPrompt_UI : MonoBehaviour {
    public int attackAudio;
    public int defendAudio;

    public UIWidget redAttack;
    public UIWidget redDefend;

    public UIWidget blueAttack;
    public UIWidget blueDefend;
    public GameObject alarm;
    public UIWidget[] EffectObjs;
    /// <summary>
    /// 监听广播
    /// </summary>
    private void Awake()
    {
        CodeUpdateManager.Instance.bind(this.GetType().Name, this.gameObject);
    }
}
