/*
 * Holds left and right roots and prefabs for PC hero entries, and binds its type name and
 * GameObject to CodeUpdateManager on Awake.
 */
using UnityEngine;

public class XDataPCBattleHeroPanel : XDataNGUIBasePanel
{
    void Awake()
    {
        SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(this.GetType().Name, gameObject);   
    }
    //Hero pannel record location.
    public Transform leftHeroRoot;
    public Transform rightHeroRoot;

    //Hero pannel prefab.
    public GameObject leftHeroPrefab;
    public GameObject rightHeroPrefab;
}
