/*
 * Surrender button data; unusedAlpha is 80 divided by 255, about 0.31.
 */
using UnityEngine;

public class XDataCapitulateButton : MonoBehaviour {
	public GameObject CapitulateButtonCDTime;
	public float unusedAlpha = 80f / 0xff;


    void Awake()
    {
        CodeUpdateManager.Instance.bind(this.GetType().Name, gameObject);
    }
}
