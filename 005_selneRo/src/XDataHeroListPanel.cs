using UnityEngine;

/// <summary>
/// Holds a root Transform and a hero prefab, and binds to CodeUpdateManager by type name on Awake.
/// </summary>
public class XDataHeroListPanel : MonoBehaviour {
    public Transform root;
    public GameObject heroPrefab;

    void Awake()
    {
        SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(this.GetType().Name, this.gameObject);
    }
}
