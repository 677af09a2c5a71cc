/*
 * Holds a player entry's name label, icon, and ready and waiting state objects, and binds its
 * GameObject to CodeUpdateManager on Awake.
 */
using UnityEngine;
using selneRo;

public class XDataLocalPlayerItem_UI : MonoBehaviour
{
    public UILabel Name;
    public UITexture Icon;
    public GameObject ReadyState;
    public GameObject WaitState;
    private void Awake()
    {
        SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(GetType().Name, gameObject);
    }
    void Start()
    {

    }
}
