/*
 * Only binds its type name and GameObject to CodeUpdateManager on Awake.
 */
using UnityEngine;

public class XDataPcObKillNoticePanel : MonoBehaviour {
    void Awake()
    {
        SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(this.GetType().Name, gameObject);   
    }
}
