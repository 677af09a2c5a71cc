/*
 * Carries a Speed setting that defaults to 1. Registers itself in Awake by handing its runtime
 * class name and GameObject to CodeUpdateManager.Instance.bind.
 */
using UnityEngine;
using selneRo.Project.Assets.Scripts;
using selneRo.Project.Assets.Scripts.DataManager;



public class XDataMoveToTarget : MonoBehaviour
{
    void Awake()
    {
        string CodeClassName = this.GetType().Name;

        SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(CodeClassName, this.gameObject);
    }

    public float Speed = 1f;
    // Use this for initialization
    void Start()
    {

    }
}
