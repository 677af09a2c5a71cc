/*
 * One store package entry: award root objects, a price object, and time and title labels. Bound on
 * Awake.
 */
using UnityEngine;

public class XDataStorePackageItem : MonoBehaviour
{
    public GameObject[] awardRoots;
    public GameObject price;
    public UILabel time;
    public UILabel title;

    private void Awake()
    {
        SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(GetType().Name, gameObject);
    }
}
