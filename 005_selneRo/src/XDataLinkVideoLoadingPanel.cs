/*
 * Holds the quit button and binds the GameObject to CodeUpdateManager under its type name on
 * Awake.
 */
using UnityEngine;

public class XDataLinkVideoLoadingPanel : MonoBehaviour
{
    public GameObject m_QuitButton;

    
    void Awake()
    {
        SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(GetType().Name, gameObject);
    }

}
