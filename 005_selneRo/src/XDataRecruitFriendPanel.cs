/*
 * Derives directly from MonoBehaviour, not XDataNGUIBasePanel. Awake only binds its GameObject by
 * type name.
 */
using UnityEngine;

public class XDataRecruitFriendPanel : MonoBehaviour
{
	private void Awake()
	{
		SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(GetType().Name, gameObject);
	}
}
