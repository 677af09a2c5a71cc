/*
 * Group invite type holding a GroupType and a serialized list of XDataGroupPlayerItem rows; bound
 * in Awake.
 */
using System.Collections.Generic;
using UnityEngine;

public class XDataGroupInviteType : MonoBehaviour
{
    public GroupType CurrentType;

    public List<XDataGroupPlayerItem> PlayerList;

	private void Awake() {
		SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(GetType().Name,gameObject);
	}
}
