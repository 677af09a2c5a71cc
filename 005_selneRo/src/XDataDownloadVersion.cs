/*
 * Holds two GameObjects, hd and simple, and binds its type name and GameObject on Awake.
 */
using UnityEngine;

public class XDataDownloadVersion : MonoBehaviour {
    void Awake()
    {
        SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(this.GetType().Name, gameObject);   
    }
   public GameObject hd;
   public GameObject simple;   
}
