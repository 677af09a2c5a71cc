using UnityEngine;

/// <summary>
/// Holds Transform roots, a float array and an item prefab, and binds to CodeUpdateManager under
/// its type name on Awake.
/// </summary>
public class XDataHeroStarPanel : XDataNGUIBasePanel
{
    public Transform[] Roots;
	public float[] ItemLights;

	public GameObject HeroStarItemPrefab;

    void Awake()
    {
        SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(this.GetType().Name, this.gameObject);
    }
}
