/*
 * Binds under its class name XDataPcBattleDragonPanel, which is not the file's casing, and holds
 * left, right and center roots and a dragon prefab.
 */
using UnityEngine;

public class XDataPcBattleDragonPanel : MonoBehaviour {
    void Awake()
    {
        SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(this.GetType().Name, gameObject);   
    }
	//左边巨龙

	public Transform[] leftTeamRoot;

	//右边巨龙
	public Transform[] rightTeamRoot;

	//中间巨龙
	public Transform centerRoot;

	//巨龙UI
	public GameObject objDragonPrefab;

}
