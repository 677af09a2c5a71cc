/*
 * Only binds its runtime type name and GameObject to CodeUpdateManager on Awake.
 */
using UnityEngine;


public class XDataReportPanel : XDataNGUIBasePanel 
{
    void Awake()
    {
        SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(this.GetType().Name, gameObject);   
    }

}
