/*
 * Holds two serialized animation name strings for the nearby-friends prompt; bound in Awake.
 */
using System;
using UnityEngine;

public class XDataNearFriendsPrompt : MonoBehaviour
{
    public String Prompt_Animation;
    public String Prompt_ChangeButton_Animation;

	void Awake() {
		SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(GetType().Name,gameObject);
	}
	
	// Use this for initialization
	void Start ()
	{
	}
}
