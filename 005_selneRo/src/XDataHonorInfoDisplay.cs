/*
 * Honor display with a medal texture and a star root; bound in Awake.
 */
using UnityEngine;

public class XDataHonorInfoDisplay : MonoBehaviour
{
    public UITexture medal;
    public Transform starRoot;

	void Awake() {
		SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(GetType().Name,gameObject);
	}
}
