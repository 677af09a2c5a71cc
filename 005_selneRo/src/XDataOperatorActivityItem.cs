/*
 * Holds audio ids, a title label, award positions and got, can-get, go and root objects for an
 * operator activity entry. Awake registers the GameObject with CodeUpdateManager by type name.
 */
using UnityEngine;

public class XDataOperatorActivityItem : MonoBehaviour
{
    public int defaultAudio;
    public int jumpModeAudio;
    public int jumpFusionAudio;
    public int jumpStoreAudio;

    public UILabel title;

    public Transform[] awardsPos;

    public GameObject got;
    public GameObject canGet;
    public GameObject go;
    public GameObject root;

    // Use this for initialization
    void Awake()
    {
        SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(GetType().Name, gameObject);
    }
}
