/*
 * Honor item with a serialized extraHeight float (Single); bound in Awake.
 */
using System;
using UnityEngine;

public class XDataHonorItem : MonoBehaviour
{

    public Single extraHeight;
	void Awake() {
		SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(GetType().Name,gameObject);
	}
}
