/*
 * Holds three integer audio fields for boss birth, show and hide, and registers its class name on
 * Awake.
 */
using UnityEngine;

public class XDataGodBossNoticePanel : MonoBehaviour
{
    public int godBossBirthAudio;
    public int showAudio;
    public int hideAudio;

    /// <summary>
    /// 初始化消息
    /// </summary>
    private void Awake()
    {
        CodeUpdateManager.Instance.bind(this.GetType().Name, this.gameObject);
    }
}
