/*
 * Component with no fields that only registers its class name on Awake.
 */
using UnityEngine;

public class XDataBattleVoice : MonoBehaviour
{
    /// <summary>
    /// 监听广播
    /// </summary>
    private void Awake()
    {
        CodeUpdateManager.Instance.bind(this.GetType().Name, this.gameObject);
    }
}
