/*
 * Keeps an item content root, a top position Transform and a progress bar; Awake binds the
 * GameObject to CodeUpdateManager.
 */
using UnityEngine;

public class XDataItemPutTop : MonoBehaviour
{
    //内容根节点
    public Transform ItemRoot;
    public Transform TopPosition;
    //进程条
    public UIProgressBar Bar;
    void Awake()
    {
        SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(GetType().Name, gameObject);
    }

    void Start()
    {
        
    }
}
