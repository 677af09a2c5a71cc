/*
 * Holds hero, soldier and other GameObjects assigned in the inspector. In Awake, passes its
 * runtime type name and GameObject to CodeUpdateManager.Instance.bind.
 */
using UnityEngine;


[AddComponentMenu("NGUI/Examples/HP Root")]
public class XDataHPRoot : MonoBehaviour
{
    public GameObject heroGo;

    public GameObject soliderGo;

    public GameObject otherGo;

    void Awake()
    {
        string CodeClassName = this.GetType().Name;

        SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(CodeClassName, this.gameObject);
    }

    void Start()
    {

    }

}
