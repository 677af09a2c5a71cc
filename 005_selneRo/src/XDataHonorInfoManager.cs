/*
 * Honor info holder with a title label, a medal texture and a stars root; bound in Awake.
 */
using UnityEngine;

public class XDataHonorInfoManager : MonoBehaviour
{
    public UILabel HonorTitle;
    public UITexture HonorMedal;
    public Transform StarsRoot;

	void Awake() {
		SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(GetType().Name,gameObject);
	}
}
