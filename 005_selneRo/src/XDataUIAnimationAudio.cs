/*
 * Stores eleven audio IDs, each defaulting to -1, and binds its game object to CodeUpdateManager
 * by class name in Awake. The AddComponentMenu attribute lists it under NGUI/Interaction in the
 * editor.
 */
using UnityEngine;

[AddComponentMenu ("NGUI/Interaction/Animation Audio")]
public class XDataUIAnimationAudio : MonoBehaviour
{
	public int AudioID = -1;
	public int AudioID1 = -1;
	public int AudioID2 = -1;
	public int AudioID3 = -1;
	public int AudioID4 = -1;
	public int AudioID5 = -1;
	public int AudioID6 = -1;
	public int AudioID7 = -1;
	public int AudioID8 = -1;
	public int AudioID9 = -1;
	public int AudioID10 = -1;

    void Awake ()
    {
        SingletonMonoBehavior<CodeUpdateManager>.Instance.bind (this.GetType ().Name, this.gameObject);
    }
    // Use this for initialization
    void Start()
	{
	}
}
