/*
 * Holds an audio ID, a red-point object and a trail object, and in Awake passes its class name and
 * GameObject to CodeUpdateManager.bind.
 */
using UnityEngine;

public class XDataPackageAwardBtn : MonoBehaviour
{
    public int activeAudioID;
	public GameObject objPackageRedPoint;
	public GameObject trailObj;

	private void Awake()
	{
		SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(GetType().Name, this.gameObject);
	}
}
