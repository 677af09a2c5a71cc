/*
 * Holds an accept object, equipment item objects, a cost label and a timer sprite, and registers
 * its class name on Awake.
 */
using UnityEngine;
using selneRo.Project.Assets.Scripts.Utility;

public class XDataDeathFreeEquip : MonoBehaviour
{
    public GameObject acceptEquip;
    public GameObject [] equipItems;

    public UILabel costMoney;
    public UISprite getTimer;
    /// <summary>
    /// 监听广播
    /// </summary>
    private void Awake()
    {
        CodeUpdateManager.Instance.bind(this.GetType().Name, this.gameObject);
    }
}
