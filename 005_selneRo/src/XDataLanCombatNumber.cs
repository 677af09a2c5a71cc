/*
 * Holds an array of local player item views and binds its GameObject to CodeUpdateManager in
 * Awake, keyed by class name.
 */
using UnityEngine;
using selneRo;
using selneRo.Project.UIScript;

public class XDataLanCombatNumber : MonoBehaviour
{
    public XDataLocalPlayerItem_UI[] PlayItems;

    private void Awake()
    {
        SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(GetType().Name, gameObject);
    }
}
