/*
 * Holds a JoyPos transform reference and registers its class name with CodeUpdateManager on Awake.
 */
using UnityEngine;

public class XDataMiniMapJoyStick : MonoBehaviour {

    public Transform JoyPos;
    
    /// <summary>
    /// 监听广播
    /// </summary>
    private void Awake()
    {
        CodeUpdateManager.Instance.bind(this.GetType().Name, this.gameObject);
    }

    void Start()
    {
    }

}
