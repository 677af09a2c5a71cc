/*
 * Honor medal display holding an array of honor objects; bound in Awake.
 */
using UnityEngine;

public class XDataHonorMedalDisplay : MonoBehaviour
{
    public GameObject[] honors;

	void Awake() {
		SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(GetType().Name,gameObject);
	}
}
