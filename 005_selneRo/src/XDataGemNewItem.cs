/*
 * New-gem list row with frame, icon, name, attribute and count; bound to CodeUpdateManager in
 * Awake.
 */
using UnityEngine;

public class XDataGemNewItem : MonoBehaviour
{
    public UITexture frame;

    public UITexture icon;

    public UILabel name;

    public UILabel attr;

    public UILabel count;

	private void Awake() {
		SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(GetType().Name,gameObject);
	}
}
