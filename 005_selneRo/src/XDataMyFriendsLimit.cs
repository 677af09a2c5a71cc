/*
 * Holds a friend count label and an extend button; bound to CodeUpdateManager in Awake.
 */
using UnityEngine;

public class XDataMyFriendsLimit : MonoBehaviour
{
    //好友数量和上限
    public UILabel num;
    public GameObject extendBtn;
    void Awake()
    {
        SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(GetType().Name, gameObject);
    }
}
