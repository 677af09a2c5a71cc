/*
 * Gem level count display with a serialized includeEquip flag; Boolean here is the same type as
 * bool.
 */
using System;
using UnityEngine;

public class XDataGemLevelInfoDisplay : MonoBehaviour
{
    public GemLevelType level;

    public Boolean includeEquip;

    public UILabel count;


	private void Awake() {
		SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(GetType().Name,gameObject);
	}
}
