/*
 * Holds the prefab and flag references for the battle video panel and registers its GameObject
 * with CodeUpdateManager by type name on Awake.
 */
using UnityEngine;

public class XDataObBattleVideoPanel : MonoBehaviour
{
    public GameObject obj_VideoItemPrefab;

    public GameObject obj_FenGeXiuanFlag;

    public GameObject obj_CurrentRecVideoFlag;

    public GameObject obj_SearchPanelPrefab;

    void Awake()
    {
        SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(GetType().Name, gameObject);
    }
}
