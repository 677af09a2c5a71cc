/*
 * Nearby-friend row with no fields; Awake binds it by class name.
 */
using UnityEngine;

public class XDataNearFriendItem : MonoBehaviour
{
	void Awake() {
		SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(GetType().Name,gameObject);
	}
	
	// Use this for initialization
	void Start ()
	{
	}
}
