/*
 * Holds the texture and go button for one textures-activity entry, and binds them to
 * CodeUpdateManager in Awake.
 */
using UnityEngine;

public class XDataTexturesActivityItem : MonoBehaviour
{
    public UITexture texture;
    public GameObject goBtn;

    // Use this for initialization
    void Awake()
    {
        SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(GetType().Name, gameObject);
    }
}
