/*
 * Holds a float delayTime for one package award entry. Bound on Awake.
 */
using UnityEngine;

public class XDataStorePackageAwardItem : MonoBehaviour
{
    public float delayTime;

    private void Awake()
    {
        SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(GetType().Name, gameObject);
    }
}
