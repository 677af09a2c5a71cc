/*
 * In Awake, passes its runtime type name and GameObject to the CodeUpdateManager singleton's bind;
 * mMat holds a material set in the inspector.
 */
using UnityEngine;

public class XDataAddMaterial : MonoBehaviour
{
    void Awake()
    {
        string CodeClassName = this.GetType().Name;

        SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(CodeClassName, this.gameObject);
    }
    
    // Use this for initialization
    void Start()
    {


    }

    public Material mMat;
}
