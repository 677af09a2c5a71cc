/*
 * Stores a chat item's seat position and binds its GameObject to CodeUpdateManager on Awake.
 */
using UnityEngine;
using selneRo;

public class XDataChatMessageItem : MonoBehaviour
{
    public int seatPosition;

    private void Awake()
    {
        SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(GetType().Name, gameObject);
    }
}
